/*
 * Runs a carousel of RankingParent panels in which index 1 is the visible centre and the first and
 * last panels hold the previous and next ranking ids, wrapping around. A button press, or a drag
 * released past a threshold, calls ScrollStart, which tweens the panels' parent. When the tween
 * completes, ChangeRankingContents refills the panels around the new centre and snaps the scroll
 * back to rest. ScrollFlag_ blocks overlapping moves, and GetTouchFlag_ keeps the GetTouch
 * coroutine polling.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Common;

namespace MainTitle
{
	/// <summary>
	/// ランキングを管理するクラス
	/// </summary>
	public class RankingManager : MonoBehaviour
	{

		/// <summary>
		/// Panel index shown at rest; panel 0 and the last panel are its left and right neighbours.
		/// </summary>
		private const int cLIST_CENTER_NUM = 1;

		#region SerializeField

		#region ランキングマスターデータ
		[SerializeField]
		[Header( "ランキングマスターデータ" )]
		private RankingMasterData _RankingMasterData;
		#endregion

		#region ランキングのメンバーBaseの親オブジェクト
		[SerializeField]
		[Header( "ランキングのメンバーBaseの親オブジェクト" )]
		private GameObject _RankingBaseParent;
		#endregion

		#region ScrollRect
		[SerializeField]
		[Header( "ScrollRect" )]
		private ScrollRect _ScrollRect;
		#endregion

		#region ScrollRectのRecttransform
		[SerializeField]
		[Header( "ScrollRectのRecttransform" )]
		private RectTransform _ScrollRectTransform;
		#endregion

		#region ランキングの親オブジェクトリスト
		[SerializeField]
		[Header( "ランキングの親オブジェクトリスト" )]
		private List<RankingParent> _RankingParentList;
		#endregion

		#region ランキングのToggle
		[SerializeField]
		[Header( "ランキングのToggle" )]
		private Toggle _ToggleBase;
		#endregion

		#region ランキングのToggleの親オブジェクト
		[SerializeField]
		[Header( "ランキングのToggleの親オブジェクト" )]
		private Transform _ToggleParent;
		#endregion

		#region スクロール速度
		[SerializeField]
		[Header( "スクロール速度" )]
		private float _ScrollSpeed;
		#endregion

		#region 順位画像リスト
		[SerializeField]
		[Header( "順位画像リスト" )]
		private List<Sprite> _RankSpriteList;
		#endregion

		#region スクロールボタンリスト
		[SerializeField]
		[Header( "スクロールボタンリスト" )]
		private List<ButtonBase> ScrollButtons_;
		#endregion

		#region ランキングBase画像リスト
		[SerializeField]
		[Header( "ランキングBase画像リスト" )]
		private List<Sprite> _RankingBaseSpriteList;
		#endregion

		#endregion

		/// <summary>
		/// ランキング画面のマスターデータゲッター
		/// </summary>
		public RankingMasterData getRankingMasterData_
		{
			get
			{
				return _RankingMasterData;
			}
		}

		/// <summary>
		/// 順位画像リストのゲッター
		/// </summary>
		public List<Sprite> getRankSpriteList
		{
			get
			{
				return _RankSpriteList;
			}
		}

		/// <summary>
		/// ランキング画面の背景画像リストのゲッター
		/// </summary>
		public List<Sprite> getRankingBaseSpriteList_
		{
			get
			{
				return _RankingBaseSpriteList;
			}
		}

		/// <summary>
		/// スクロール中かどうか
		/// </summary>
		public bool getScrollFlag_
		{
			get
			{
				return ScrollFlag_;
			}
		}

		/// <summary>
		/// Non-null once RankingInit has run, so later calls only reset the scroll.
		/// </summary>
		private StageMasterData StageMasterData_;

		/// <summary>
		/// Normalized position captured at first init; GetTouch measures drags against it, and
		/// completed side moves return to it.
		/// </summary>
		private float DefaultScrollPosition_;

		/// <summary>
		/// Direction of the pending move, which ChangeRankingContents reads after the tween
		/// finishes.
		/// </summary>
		private Common.CommonDefine.eDIR NowPosition_ = Common.CommonDefine.eDIR.CENTER;

		/// <summary>
		/// 1つのPageに要する移動幅
		/// </summary>
		private float hPerPage;

		/// <summary>
		/// スクロールフラグ
		/// </summary>
		private bool ScrollFlag_;

		private AchieveAndRanking AchieveAndRanking_;

		/// <summary>
		/// One page toggle per ranking id, so a ranking id indexes its toggle directly.
		/// </summary>
		private List<Toggle> CreateToggleList_ = new List<Toggle>();

		/// <summary>
		/// GetTouch開始
		/// </summary>
		public bool setGetTouchFlag_
		{
			set
			{
				GetTouchFlag_ = value;
			}
		}

		/// <summary>
		/// タッチしているかどうか
		/// </summary>
		private bool GetTouchFlag_;

		/// <summary>
		/// ランキング画面の初期化処理
		/// </summary>
		public void RankingInit( StageMasterData SetStageMasterData_ , AchieveAndRanking SetAchieveAndRanking_ )
		{
			//まだ初期化していなければ新規ロード
			if( StageMasterData_ == null )
			{
				AchieveAndRanking_	= SetAchieveAndRanking_;

				NowPosition_	= Common.CommonDefine.eDIR.CENTER;

				//ステージデータを保存
				StageMasterData_ = SetStageMasterData_;

				//ランキングのデータ設定
				int RankingCount		= Common.GameManager._Instance.GetUserDataManager.IsUserData._ScoreDataList.Count;

				for( int i = 0 ; i < _RankingParentList.Count ; i++ )
				{
					if( _RankingParentList[i] != null )
					{
						// Ids are offset by one and wrap, so panel 0 gets the last id, panel 1
						// gets id 0 and panel 2 gets id 1; e.g. with 4 rankings this gives 3, 0,
						// 1. A count of 0 throws DivideByZeroException here. The id also indexes
						// the master list, which needs at least as many entries as the saved score
						// list.
						int DataNum		= ( RankingCount - 1 + i ) % RankingCount;

						_RankingParentList[i].SetRankingBase( DataNum , _RankingMasterData._DataList[DataNum] , _RankSpriteList , _RankingBaseSpriteList );
					}
				}

				//ランキングの切り替え用のToggleを生成
				if( RankingCount > 1 )
				{
					// Toggles and horizontal scrolling exist only with more than one ranking; the
					// first toggle starts on, matching id 0 in the centre.
					for( int i = 0 ; i < RankingCount ; i++ )
					{
						CreateToggleList_.Add( Instantiate( _ToggleBase , _ToggleParent , false ) );
						CreateToggleList_[CreateToggleList_.Count - 1].isOn	= false;
						CreateToggleList_[CreateToggleList_.Count - 1].gameObject.SetActive( true );
					}

					DefaultScrollPosition_	= _ScrollRect.horizontalNormalizedPosition;
					_ScrollRect.horizontal	= true;

					if( CreateToggleList_.Count > 0 )
					{
						CreateToggleList_[0].isOn	= true;
					}
				}
				else
				{
					// With a single ranking, the scroll view, the arrow buttons and touch polling
					// are all switched off.
					_ScrollRect.enabled		= false;

					for( int i = 0 ; i < ScrollButtons_.Count ; i++ )
					{
						ScrollButtons_[i].gameObject.SetActive( false );
					}

					GetTouchFlag_		= false;
				}

				for( int i = 0 ; i < _RankingParentList.Count ; i++ )
				{
					if( _RankingParentList[i] != null )
					{
						_RankingParentList[i].GetTitleImage.sprite	= _RankingMasterData._DataList[_RankingParentList[i].getRankingId_].TitleImage_;
					}
				}

				//スクロールする幅調整
				hPerPage	= ( 1.0f / ( _RankingParentList.Count - 1 ) / _RankingParentList.Count ) / 2;
			}
			//初期化済みならスクロールを初期位置に設定
			else
			{
				// Re-entering the screen only puts the scroll back at rest; the panels keep
				// whatever rankings they last showed.
				_ScrollRect.horizontalNormalizedPosition	= DefaultScrollPosition_;
			}
		}

		/// <summary>
		/// スクロールの更新
		/// </summary>
		/// <param name="Position"></param>
		public void UpdateScroll( Vector3 Position )
		{
			// The tween calls this every frame with the interpolated position.
			_RankingBaseParent.transform.localPosition	= Position;
		}

		/// <summary>
		/// ランキングの内容を変更する
		/// </summary>
		public void ChangeRankingContents()
		{
			//向いている方向によって
			if( NowPosition_ != CommonDefine.eDIR.CENTER )
			{
				float AnimationPlayTime_	= -1.0f;
				int TargetNum				= 0;

				//左右の情報を移動させた場合、真ん中に持ってくる
				switch( NowPosition_ )
				{
					case CommonDefine.eDIR.LEFT:
						// A move to the left brings the last (right-hand) panel to the centre, and
						// a move to the right brings panel 0.
						TargetNum	= _RankingParentList.Count - 1;
						break;
					case CommonDefine.eDIR.RIGHT:
						TargetNum	= 0;
						break;
				}

				// The centre is refilled with the id of the panel that slid in, carrying over that
				// panel's new-record animation time (-1 when it has none).
				AnimationPlayTime_	= _RankingParentList[TargetNum].GetNewRecordAnimatorPlayTime();

				int ChangeRankingId_									= _RankingParentList[TargetNum].getRankingId_;

				_RankingParentList[cLIST_CENTER_NUM].SetRankingBase( ChangeRankingId_ , _RankingMasterData._DataList[ChangeRankingId_] , _RankSpriteList , _RankingBaseSpriteList , AnimationPlayTime_ );

				//それぞれの前後にあたるIDを計算しながらスクロールバーの付け替えを行う
				//左画像の新規設定
				int NewRankingId_				= 0;

				// The neighbours are rebuilt around the new centre with wraparound; e.g. with 4
				// rankings and centre 0, the left panel gets 3 and the right panel gets 1.
				NewRankingId_					= _RankingParentList[cLIST_CENTER_NUM].getRankingId_ - 1;
				if( NewRankingId_ < 0 )
				{
					NewRankingId_				= _RankingMasterData._DataList.Count - 1;
				}

				_RankingParentList[0].SetRankingBase( NewRankingId_ , _RankingMasterData._DataList[NewRankingId_] , _RankSpriteList , _RankingBaseSpriteList );

				//右画像の新規設定
				NewRankingId_					= _RankingParentList[cLIST_CENTER_NUM].getRankingId_ + 1;
				if( NewRankingId_ >= _RankingMasterData._DataList.Count )
				{
					NewRankingId_				= 0;
				}

				_RankingParentList[_RankingParentList.Count - 1].SetRankingBase( NewRankingId_ , _RankingMasterData._DataList[NewRankingId_] , _RankSpriteList , _RankingBaseSpriteList );

				//元に戻す処理
				NowPosition_					= CommonDefine.eDIR.CENTER;
				// This reset comes after the panels are refilled, so the centre panel is left
				// showing the ranking that was slid in.
				_ScrollRect.horizontalNormalizedPosition			= DefaultScrollPosition_;

				//タイトル画像の設定
				for( int i = 0 ; i < _RankingParentList.Count ; i++ )
				{
					_RankingParentList[i].GetTitleImage.sprite	= _RankingMasterData._DataList[_RankingParentList[i].getRankingId_].TitleImage_;
				}

				//トグルを切り替える
				CreateToggleList_[_RankingParentList[cLIST_CENTER_NUM].getRankingId_].isOn = true;
			}

			//スクロールを可能状態に戻す
			_ScrollRect.horizontal	= true;
			// This runs for side moves and for a centre return alike: scrolling comes back,
			// ScrollFlag_ clears so the next move can start, and the achievement tab and arrow
			// buttons unlock.
			_ScrollRect.enabled		= true;
			ScrollFlag_				= false;

			//ボタンのロック解除
			AchieveAndRanking_.getAchieveTabButton.GetButton.interactable	= true;

			for( int i = 0 ; i < ScrollButtons_.Count ; i++ )
			{
				ScrollButtons_[i].ButtonUnLock();
			}

		}

		/// <summary>
		/// スクロールの制御
		/// </summary>
		private void ScrollStart( Common.CommonDefine.eDIR Dir_ )
		{
			// While a move is running, or while touch polling is off, this call does nothing.
			if( ScrollFlag_ == false && GetTouchFlag_ == true )
			{
				ScrollFlag_						= true;
				_ScrollRect.horizontal			= false;
				// The ScrollRect is disabled for the tween so that drags aren't handled while the
				// panels move.
				_ScrollRect.enabled				= false;
				Vector3 TargetPosition			= Vector3.zero;

				//実績ボタンのロック
				AchieveAndRanking_.getAchieveTabButton.GetButton.interactable	= false;

				// The target x is one scroll-view width to the left or right, or 0 for a return to
				// centre; y and z keep their current values.
				switch( Dir_ )
				{
					case CommonDefine.eDIR.LEFT:
						TargetPosition		= new Vector3( -_ScrollRectTransform.sizeDelta.x , _RankingBaseParent.transform.localPosition.y , _RankingBaseParent.transform.localPosition.z );
							break;
					case CommonDefine.eDIR.CENTER:
						TargetPosition		= new Vector3( 0 , _RankingBaseParent.transform.localPosition.y , _RankingBaseParent.transform.localPosition.z );
							break;
					case CommonDefine.eDIR.RIGHT:
						TargetPosition		= new Vector3( _ScrollRectTransform.sizeDelta.x , _RankingBaseParent.transform.localPosition.y , _RankingBaseParent.transform.localPosition.z );
							break;

				}

				//ランキングベースを動かす処理ここから
				Hashtable ChangeRankingHash_		= new Hashtable();
				// iTween interpolates from the current local position to the target over
				// _ScrollSpeed seconds with ease-out. It calls UpdateScroll on this object each
				// frame and ChangeRankingContents when it finishes.
				ChangeRankingHash_.Add( "from" , _RankingBaseParent.gameObject.transform.localPosition );
				ChangeRankingHash_.Add( "to" , TargetPosition );
				ChangeRankingHash_.Add( "time" , _ScrollSpeed );
				ChangeRankingHash_.Add( "easetype" , "easeOutQuad" );
				ChangeRankingHash_.Add( "onupdatetarget" , gameObject );
				ChangeRankingHash_.Add( "onupdate" , "UpdateScroll" );
				ChangeRankingHash_.Add( "oncompletetarget" , gameObject );
				ChangeRankingHash_.Add( "oncomplete" , "ChangeRankingContents" );

				iTween.ValueTo( _RankingBaseParent.gameObject , ChangeRankingHash_ );
			}
		}

		/// <summary>
		/// ランキングベースを左に移動（次のランキングを表示）
		/// </summary>
		public void OnButtonScrollNext()
		{
			// NowPosition_ is set first because ChangeRankingContents reads it once the tween
			// completes.
			NowPosition_	= Common.CommonDefine.eDIR.LEFT;

			ScrollStart( Common.CommonDefine.eDIR.LEFT );
		}

		/// <summary>
		/// ランキングベースを右に移動（前のランキングを表示）
		/// </summary>
		public void OnButtonScrollBack()
		{
			NowPosition_	= Common.CommonDefine.eDIR.RIGHT;

			ScrollStart( Common.CommonDefine.eDIR.RIGHT );
		}

		/// <summary>
		/// スクロール可能か調べて可能であるならスクロール
		/// </summary>
		/// <returns></returns>
		public IEnumerator GetTouch()
		{
			// Polls once per frame; setting GetTouchFlag_ false, as Uninitialize does, ends the
			// coroutine at the next check.
			while( GetTouchFlag_ == true )
			{
				// Any drift from the rest position counts as a drag, so the buttons lock and the
				// loop waits until the first touch reports Ended.
				if( _ScrollRect.horizontalNormalizedPosition != DefaultScrollPosition_ )
				{
					//ボタンのロック
					AchieveAndRanking_.getAchieveTabButton.GetButton.interactable	= false;

					for( int i = 0 ; i < ScrollButtons_.Count ; i++ )
					{
						ScrollButtons_[i].ButtonLock();
					}

					while( TouchManager.Instance.getTouchInfo[0].TouchInfo_ != TouchManager.TouchInfo.Ended )
					{
						yield return null;
					}

					// After release, a tween that is already running is left alone.
					if( ScrollFlag_ == false )
					{
						// A release below rest by at least hPerPage reveals the left panel and
						// maps to RIGHT (previous ranking); a release above rest by that much maps
						// to LEFT (next ranking); anything in between tweens back to centre.
						// hPerPage is (1/(n-1)/n)/2 for n panels, so 3 panels give about 0.083.
						if( _ScrollRect.horizontalNormalizedPosition <= ( DefaultScrollPosition_ - hPerPage ) )
						{
							NowPosition_	= CommonDefine.eDIR.RIGHT;
						}
						else if( _ScrollRect.horizontalNormalizedPosition >= ( DefaultScrollPosition_ + hPerPage ) )
						{
							NowPosition_	= CommonDefine.eDIR.LEFT;
						}
						else
						{
							NowPosition_	= CommonDefine.eDIR.CENTER;
						}

						// A CENTER result still tweens and calls ChangeRankingContents, which then
						// skips the refill and only restores scrolling and unlocks the buttons.
						ScrollStart( NowPosition_ );
					}
				}
				yield return null;
			}
		}

		/// <summary>
		/// ランキング画面の終了処理
		/// </summary>
		public void Uninitialize()
		{
			// Clearing both flags stops the GetTouch loop; the panels and toggles built by
			// RankingInit are kept.
			ScrollFlag_						= false;
			GetTouchFlag_					= false;

			_ScrollRect.horizontalNormalizedPosition	= DefaultScrollPosition_;
		}

	}
}
