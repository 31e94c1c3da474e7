/*
 * Drives the stage-select content. ContentsSetting starts music, locks the header back button,
 * reads any data stored for this screen and prepares each window with its buttons locked and
 * unpressable. Initialize then awaits the all-clear effect if that is flagged, restores the normal
 * button display, makes the buttons pressable and unlocks the back button. The stored data also
 * decides whether the entry animation end time gets set.
 */
using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using SelraRia;
	using Common;

	namespace MainTitle
	{

		/// <summary>
		/// ステージ選択画面の管理クラス
		/// </summary>
		public class StageSelect : ContentsBase
		{
			#region SerializeField

			#region ステージデータ(ScriptableObject)
			[SerializeField]
			[Header( "ステージデータ(ScriptableObject)" )]
			private StageMasterData _StageMasterData;
			#endregion
			#region スクロールContents
			[SerializeField]
			[Header( "スクロールContents" )]
			private GameObject _ScrollContent;
			#endregion
			#region ステージ選択ウィンドウのリスト
			[SerializeField]
			[Header( "ステージ選択ウィンドウのリスト" )]
			private List<StageModeWindowBase> _StageSelectWindowList;
			#endregion

			#endregion

			/// <summary>
			/// Null when nothing was stored under GAME_TO_STAGESELECT_DATA; every read below checks
			/// for null first.
			/// </summary>
			private GameToStageSelectData gameToStageSelectData_;

			#region 初期設定
			/// <summary>
			/// ゲーム用の初期設定
			/// </summary>
			/// <returns></returns>
			public override IEnumerator ContentsSetting()
			{
				//※自分の前にSuper呼び出しをする
				yield return base.ContentsSetting();

				//音楽の再生を開始
				OBVIVEXSoundManager.Instance.PlayBgm( "common_bgm" );
				//音楽のボリューム設定
				OBVIVEXSoundManager.Instance.SettingBgmVolume( 0.3f );

				//ボタンのロック
				CommonCanvas._Instance.GetHeader.getBackButton.ButtonLock();

				//シーン間のデータを管理
				gameToStageSelectData_	= StorageDataSystem._Instance.DataRetrieve( StorageDataSystem.eDataType.GAME_TO_STAGESELECT_DATA ) as GameToStageSelectData;

				//ステージ選択のボタンの設定
				for( int i = 0 ; i < _StageSelectWindowList.Count ; i++ )
				{
					if( _StageSelectWindowList[i] != null )
					{

						// The window is activated before StageButtonInit, which deactivates it
						// again if none of its stage types are present.
						_StageSelectWindowList[i].gameObject.SetActive( true );

						//ステージボタンをセットして、データを設定
						_StageSelectWindowList[i].StageButtonInit( _StageMasterData );
						//ステージボタンをロックして
						_StageSelectWindowList[i].StageLock();

						//ステージボタンを押下不可に
						_StageSelectWindowList[i].ButtonOnOff( false );

						// When data is present, the window swaps in its unlock-animation button
						// for _OpenStageId; Initialize restores the normal display later.
						if( gameToStageSelectData_ != null )
						{
							//ステージ開放時演出セット
							_StageSelectWindowList[i].StageOpenEvent( gameToStageSelectData_._OpenStageId );
						}
					}
				}

				//ヘッダーの情報を設定
				CommonCanvas._Instance.GetHeader.setBackContents_	= ContentsManager.eContent.Title;
				CommonCanvas._Instance.GetHeader.setTitleText		= "メニュー";
				//ボタンのロック
				CommonCanvas._Instance.GetHeader.getBackButton.ButtonLock();
			}

			/// <summary>
			/// ゲームの初期化処理
			/// </summary>
			/// <returns></returns>
			public override IEnumerator Initialize()
			{
				//※自分の前にSuper呼び出しをする
				yield return base.Initialize();

				//ステージ開放の演出
				if( gameToStageSelectData_ != null && gameToStageSelectData_._IsAllStageClear == true )
				{
					// The all-clear effect finishes before the buttons go back to normal and
					// become pressable.
					yield return StartCoroutine( CommonCanvas._Instance.GameStartEfect( "AllStageClear" ) );
				}

				//演出が終わったら通常表示にする
				if( gameToStageSelectData_ != null )
				{
					for( int i = 0 ; i < _StageSelectWindowList.Count ; i++ )
					{
						if( _StageSelectWindowList[i] != null )
						{
							//ボタンを通常表示に
							_StageSelectWindowList[i].StageButtonActive();
						}
						
					}
				}

				//ステージ選択のボタンを押下可能に
				for( int i = 0 ; i < _StageSelectWindowList.Count ; i++ )
				{
					if( _StageSelectWindowList[i] != null )
					{
						//ステージボタンを押下可能に
						_StageSelectWindowList[i].ButtonOnOff( true );
					}
				}
				
				//ボタンのロック解除
				CommonCanvas._Instance.GetHeader.getBackButton.ButtonUnLock();
			}

			/// <summary>
			/// 終了処理
			/// </summary>
			/// <returns></returns>
			public override IEnumerator Uninitialize()
			{
				//※自分の後にSuper呼び出しをする
				yield return base.Uninitialize();
			}
		#endregion

			/// <summary>
			/// アニメーション終了時間の設定（ステージ開放演出中は行わない）
			/// </summary>
			public override void SetPlayAnimEndTime()
			{
				if( gameToStageSelectData_ != null )
				{
					// With data present, the base call runs only when no stage is being unlocked
					// (negative id) or when all stages are cleared; without data it always runs.
					if( gameToStageSelectData_._OpenStageId < 0 || gameToStageSelectData_._IsAllStageClear == true )
					{
						base.SetPlayAnimEndTime();
					}
				}
				else
				{
					base.SetPlayAnimEndTime();
				}
			}

			#region UI系関数
			/// <summary>
			/// 戻るボタンを押した際の処理
			/// </summary>
			public void OnClickReturnButton()
			{
				//タイトルへ移動
				ContentsManager._Instance.ChangeContent( ContentsManager.eContent.Title );
			}
			#endregion
		}
	}
