/*
 * Sets up one stage-select window. Each button is bound to the next stage in the master list whose
 * type is in this window's type list, and the window hides itself when nothing matched. StageLock,
 * ButtonOnOff, StageOpenEvent and StageButtonActive then switch the buttons between locked,
 * pressable, unlock-animation and normal display.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MainTitle
{
	/// <summary>
	/// ステージ選択ウィンドウのベースクラス
	/// </summary>
	public class StageModeWindowBase : MonoBehaviour
	{
		#region SerializeField

		#region ステージボタンのリスト
		[SerializeField]
		[Header( "ステージボタンのリスト" )]
		private List<StageButtonBase> _StageButtonList;
		#endregion
		#region 開放演出用のステージボタンリスト
		[SerializeField]
		[Header( "開放演出用のステージボタンリスト" )]
		private List<GameObject> _OpenStageButtonList;
		#endregion
		#region 設定するステージの種類
		[SerializeField]
		[Header( "設定するステージの種類" )]
		private List<StageParam.eSTAGE_TYPE> _StageTypeList;
		#endregion

		#endregion

		/// <summary>
		/// 設定されたステージデータ
		/// </summary>
		private StageMasterData StageMasterData_;

		/// <summary>
		/// ステージボタンの設定用関数
		/// </summary>
		/// <param name="setStageMasterData_"></param>
		public void StageButtonInit( StageMasterData setStageMasterData_ )
		{
			StageMasterData_	= setStageMasterData_;
			bool ActiveFlag		= false;
			int StageId_Num		= 0;

			for( int i = 0 ; i < _StageButtonList.Count ; i++ )
			{
				// StageId_Num carries on from where the previous button stopped, so each button
				// takes the next matching stage; e.g. with types {A} and stages A, B, A, buttons 0
				// and 1 get ids 0 and 2. A button that finds no match keeps its previous id.
				for( int j = StageId_Num ; j < StageMasterData_._StageList.Count ; j++ )
				{
					StageId_Num++;
					for( int k = 0 ; k < _StageTypeList.Count ; k++ )
					{
						//_StageTypeListに入っているタイプのステージだったらステージボタンにステージのデータを登録
						if( StageMasterData_._StageList[j]._StageType == _StageTypeList[k] )
						{
							_StageButtonList[i].isStageId_	= j;
							// Pushing j and k to their limits ends both inner loops after the
							// first match.
							j								= StageMasterData_._StageList.Count;
							k								= _StageTypeList.Count;
							ActiveFlag						= true;
						}
					}
				}
			}

			//_StageTypeListに入っているタイプのステージがステージリストになかったら非表示に
			StageButtonActive();
			// The window is shown only if at least one button got a stage.
			gameObject.SetActive( ActiveFlag );
		}

		/// <summary>
		/// ステージボタンのロック設定
		/// </summary>
		public void StageLock()
		{
			//開放されていないステージのボタンをロック
			for( int i = 0 ; i < _StageButtonList.Count ; i++ )
			{
				// A button locks when its stage isn't open from the start and the clear list has
				// no key equal to the button's index minus one.
				if( ( StageMasterData_._StageList[_StageButtonList[i].isStageId_]._FirstOpen == false ) && ( Common.GameManager._Instance.GetUserDataManager.IsUserData._ClearStageList.ContainsKey( i - 1 ) == false ) )
				{
						_StageButtonList[i].ButtonLock();
				}
			}
		}

		/// <summary>
		/// ステージボタンのオンオフ設定
		/// </summary>
		public void ButtonOnOff( bool isFlag )
		{
				//ステージボタンの押下可否を切り替え
				for( int i = 0 ; i < _StageButtonList.Count ; i++ )
				{
						_StageButtonList[i].GetButton.interactable = isFlag;

						_StageButtonList[i].enabled= isFlag;

				}
		}
		/// <summary>
		/// ステージボタンのActiveオフ設定
		/// </summary>
		public void StageButtonActive()
		{
				for( int i = 0 ; i < _OpenStageButtonList.Count ; i++ )
				{
						_OpenStageButtonList[i].SetActive( false );
				}

				for( int i = 0 ; i < _StageButtonList.Count ; i++ )
				{
					_StageButtonList[i].gameObject.SetActive( true );
				}
		}

		/// <summary>
		/// ステージ開放時の演出に使用するボタンをセット
		/// </summary>
		public void StageOpenEvent( int openStageId_ )
		{
			// A negative id, or a window with no unlock-animation buttons, changes nothing.
			// Otherwise button openStageId_ shows its unlock-animation object in place of the
			// normal button, and every other button shows normally.
			if( openStageId_ >= 0 && _OpenStageButtonList.Count > 0 )
			{
				for( int i = 0 ; i < _OpenStageButtonList.Count ; i++ )
				{
					if( i == openStageId_ )
					{
						_OpenStageButtonList[i].SetActive( true );
					}
					else
					{
						_OpenStageButtonList[i].SetActive( false );
					}
				}

				for( int i = 0 ; i < _StageButtonList.Count ; i++ )
				{
					if( i == openStageId_ )
					{
						_StageButtonList[i].gameObject.SetActive( false );
					}
					else
					{
						_StageButtonList[i].gameObject.SetActive( true );
					}
				}
			}
		}
	}
}
