/*
 * Fills one ranking panel: for a ranking id it reads each saved score entry and passes it, along
 * with the rank and background sprites at the same index, to the RankingBase row with that index.
 * The panel remembers the id and stage it shows, and it reports its new-record animation position
 * so RankingManager can carry that position over to another panel.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;
using Common;

namespace MainTitle
{
	/// <summary>
	/// ランキングのベースを切り替えたりするクラス
	/// </summary>
	public class RankingParent : MonoBehaviour
	{
		#region SerializeField

		#region RankingBaseList
		[SerializeField]
		[Header( "RankingBaseList" )]
		private List<RankingBase> _RankingBaseList;
		#endregion
		#region タイトル画像
		[SerializeField]
		[Header( "タイトル画像" )]
		private Image _TitleImage;
		#endregion

		#endregion

		/// <summary>
		/// ランキングのベースの設定
		/// </summary>
		/// <param name="SetRankingId_">何番目の設定か</param>
		/// <param name="RankSpriteList_">ランキングをタブに表示する画像リスト</param>
		/// <param name="RankingParam_">Rankingの設定情報</param>
		public void SetRankingBase( int SetRankingId_ , RankingMasterData.RankignDataParam RankingParam_ , List<Sprite> RankSpriteList_ , List<Sprite> RankingBaseSpriteList_ , float NewRecordAnimationTime_ = 0.0f )
		{
			// Any negative id becomes the last saved ranking, and an id at or past the count
			// becomes 0.
			if( SetRankingId_ < 0 )
			{
				SetRankingId_				= GameManager._Instance.GetUserDataManager.IsUserData._ScoreDataList.Count - 1;
			}

			if( SetRankingId_ >= GameManager._Instance.GetUserDataManager.IsUserData._ScoreDataList.Count )
			{
				SetRankingId_				= 0;
			}

			RankingId_						= SetRankingId_;
			StageId_						= RankingParam_._StageId;
			int RankingConst				= UserData.cSCORE_SAVE_COUNT;

			// Rows are filled for UserData.cSCORE_SAVE_COUNT entries, so the row list, the rank
			// sprite list and the base sprite list each need at least that many items.
			for( int i = 0 ; i < RankingConst ; i++ )
			{
				ScoreData RankScoreData_	= GameManager._Instance.GetUserDataManager.IsUserData._ScoreDataList[RankingId_][i];

				//ゲーム終了後に更新された順位かどうか
				bool NewRecordFlag_			= false;
				// The saved new-record index for this ranking marks the row that plays the
				// animation; -1 matches no row.
				if( GameManager._Instance.GetUserDataManager.IsUserData._NewRecordNumList[RankingId_] == i )
				{
					NewRecordFlag_			= true;
				}

				_RankingBaseList[i].Init( i , RankScoreData_ , RankSpriteList_[i] , RankingParam_ , RankingBaseSpriteList_[i] , NewRecordFlag_ , NewRecordAnimationTime_ ) ;
			}

		}

		/// <summary>
		/// タイトル画像のゲッター
		/// </summary>
		public Image GetTitleImage
		{
			get
			{
				return _TitleImage;
			}
		}

		/// <summary>
		/// 何番目のランキングのIDかをゲッター
		/// </summary>
		public int getRankingId_
		{
			get
			{
				return RankingId_;
			}
		}

		/// <summary>
		/// どのステージのランキングかをゲッター
		/// </summary>
		public int getStageId_
		{
			get
			{
				return StageId_;
			}
		}

		/// <summary>
		/// 現在表示しているランキングのId
		/// </summary>
		private int RankingId_;

		/// <summary>
		/// 現在セットされているGameStage
		/// </summary>
		private int StageId_;

		/// <summary>
		/// ニューレコードのアニメーターの秒数を返す
		/// </summary>
		/// <returns></returns>
		public float GetNewRecordAnimatorPlayTime()
		{
			int NewRecordNum				= GameManager._Instance.GetUserDataManager.IsUserData._NewRecordNumList[RankingId_];

			// Returns the normalized time of layer 0 on that row's animator, or -1 when there is
			// no new-record row in range.
			if( ( NewRecordNum != -1 ) && ( _RankingBaseList.Count > NewRecordNum ) )
			{
				return _RankingBaseList[NewRecordNum].getNewRecordAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
			}
			return -1;
		}
	}
}
