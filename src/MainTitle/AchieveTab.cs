/*
 * Builds the display text for each achievement row from the first master sheet and the player's
 * saved progress, then passes it to the AchieveBase at the same index. Rows follow master order,
 * and the saved list is grown to at least the master length.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MainTitle
{
	/// <summary>
	/// 実績タブに実績データを設定するクラス
	/// </summary>
	public class AchieveTab : MonoBehaviour
	{
		#region SerializeField

		#region 実績表示Baseリスト
		[SerializeField]
		[Header( "実績表示Baseリスト" )]
		private List<AchieveBase> _AchieveList;
		#endregion

		#endregion

		/// <summary>
		/// 達成データの受け渡し
		/// </summary>
		public void SetAchieveData()
		{
			//現在セットしているデータを所得
			var UserAchieveList				= Common.GameManager._Instance.GetUserDataManager.IsUserData._AchieveSaveList;
			//マスターデータを所得
			var MasterDataParam				= Common.GameManager._Instance.getAchieveManager_.getAchieveData_.sheets[0].list;

			//マスターデータの要素分繰り返す
			for( int i = 0 ; i < MasterDataParam.Count ; i++ )
			{
				//要素が足りなければ追加
				if( UserAchieveList.Count <= i )
				{
					// Adding here writes a default entry into the user data held by GameManager,
					// so indexing the saved list by i stays in range.
					UserAchieveList.Add( new AchieveScoreData() );
				}

				//目標の値を設定する
				string[] _TargetTexts	= MasterDataParam[i].TargetText_.Split( new char[] { ',' } );

				//ランクを範囲内に丸め込み
				int Rank				= (int)Mathf.Clamp( (float)UserAchieveList[i]._AchieveRank , 0 , 4 );
				//対象の文字を設定
				string _TargetText_		= _TargetTexts[Rank];

				//実績文を設定
				string AchieveText_				= MasterDataParam[i].AchieveText_.Replace( "<Target>" , _TargetText_ );
				// The saved rank, clamped to 0..4, picks which comma-separated target fills
				// <Target>; e.g. rank 2 with targets "10,20,30,40,50" uses "30", so the target
				// text needs five entries. <br> then becomes a newline.
				AchieveText_					= AchieveText_.Replace( "<br>" , "\n" );

				//スコア文を設定
				string ScoreText_				= MasterDataParam[i].ScoreText_.Replace( "<Target>" , _TargetText_ );
				// The score is formatted with the row's TextFormat_ string; Init still receives
				// the unclamped saved rank.
				ScoreText_						= ScoreText_.Replace( "<Score>" , UserAchieveList[i]._AchieveScore.ToString( MasterDataParam[i].TextFormat_ ) );

				//初期化処理
				_AchieveList[i].Init( AchieveText_ , ScoreText_ , UserAchieveList[i]._AchieveRank );
			}
		}
	}
}
