/*
 * Fills one row of a ranking list: the rank and background images, the centre and trailing labels,
 * the player name, the score and the new-record animation. The ranking type from the master row
 * decides whether the score prints as a plain number or as minutes:seconds:hundredths.
 */
using UnityEngine;

using UnityEngine.UI;
using Common;

namespace MainTitle
{
	/// <summary>
	/// ランキングの一要素の管理クラス
	/// </summary>
	public class RankingBase : MonoBehaviour
	{
		/// <summary>
		/// 表示できる最大時間を超えた場合のテキスト
		/// </summary>
		private const string cSCORE_MAX_TEXT = "99:99:99";

		#region SerializeField

		#region 順位数画像
		[SerializeField]
		[Header( "順位数画像" )]
		private Image _RankValueImage;
		#endregion
		#region プレイヤー名テキスト
		[SerializeField]
		[Header( "プレイヤー名テキスト" )]
		private Text _PlayerNameText;
		#endregion
		#region 中央テキスト
		[SerializeField]
		[Header( "中央テキスト" )]
		private Text _CentorText;
		#endregion
		#region スコアテキスト
		[SerializeField]
		[Header( "スコアテキスト" )]
		private Text _ScoreText;
		#endregion
		#region 末尾テキスト
		[SerializeField]
		[Header( "末尾テキスト" )]
		private Text _EndText;
		#endregion
		#region ランキングBase画像
		[SerializeField]
		[Header( "ランキングBase画像" )]
		private Image _RankingBaseImage;
		#endregion
		#region NewRecord Animator
		[SerializeField]
		[Header( "NewRecord Animator" )]
		private Animator _NewRecordAnimator;
		#endregion

		#endregion

		/// <summary>
		/// NewRecordアニメーター取得
		/// </summary>
		public Animator getNewRecordAnimator { get { return _NewRecordAnimator; } }

		/// <summary>
		/// Rankingのベース初期設定
		/// </summary>
		/// <param name="RankingBaseId_">Rankingベースの番号</param>
		/// <param name="scoreData">Rankingのスコアの情報</param>
		/// <param name="RankSprite_">ランキングをタブに表示する画像</param>
		/// <param name="RankingParam_">Rankingの設定情報</param>
		public void Init( int RankingBaseId_ , ScoreData scoreData , Sprite RankSprite_ , RankingMasterData.RankignDataParam RankingParam_ , Sprite RankingBaseSprite_, bool NewRecordFlag_ , float NewRecordAnimationTime_ )
		{
			//Rank画像の設定
			_RankValueImage.sprite			= RankSprite_;
			_RankValueImage.SetNativeSize();

			//ベース画像の設定
			_RankingBaseImage.sprite		= RankingBaseSprite_;

			//中央テキストの設定
			_CentorText.text				= RankingParam_.CenterText_;
			//プレイヤー名の設定
			_PlayerNameText.text			= scoreData._PlayerName;

			// An empty EndText_ hides the trailing label rather than showing a blank one.
			if( RankingParam_.EndText_ != string.Empty )
			{
					//末尾テキストを入れる
					_EndText.text			= RankingParam_.EndText_;
					_EndText.gameObject.SetActive( true );
			}
			else
			{
					//末尾テキストを削除
					_EndText.gameObject.SetActive( false );
			}


			//ランキングのタイプによって表示を変える
			switch( RankingParam_._RankingType )
			{
					//単純記録時のテキストを設定
				case global::RankingMasterData.eRANKING_TYPE.POINT_HIGHTOP:
				case global::RankingMasterData.eRANKING_TYPE.POINT_LOWTOP:
					_ScoreText.text			= scoreData._Score.ToString();
					break;

					//時間計測時のテキストを設定
				case global::RankingMasterData.eRANKING_TYPE.TIME_HIGHTOP:
				case global::RankingMasterData.eRANKING_TYPE.TIME_LOWTOP:
					//時間データを分と秒とミリ秒に分割処理
					int Min			= 0;
					int Sec			= 0;
					int Mili		= 0;

					// A zero score skips the split, so the row prints "00:00:00".
					if( scoreData._Score != 0 )
					{
						// The score is treated as seconds; e.g. 125.37 gives Min 2, Sec 5 and
						// hundredths 37, which prints "02:05:37".
						Min			= Mathf.FloorToInt( scoreData._Score / 60.0f );
						if( Min > 99 )
						{
							// More than 99 minutes won't fit in two digits, so the fixed cap text
							// is shown and the break leaves the switch before the time string is
							// built.
							_ScoreText.text	= cSCORE_MAX_TEXT;
							break;
						}
						Sec			= Mathf.FloorToInt( scoreData._Score - Min * 60 );
						// The hundredths are read from the score as it prints, as Window_RankIn does.
						Mili		= (int)( (decimal)scoreData._Score * 100 ) % 100;
					}

					//スコアに時間計算したものをはめ込んでテキスト初期化
					_ScoreText.text			= Min.ToString( "00" ) + ":" + Sec.ToString( "00" ) + ":" + Mili.ToString( "00" );
					break;
			}

			// Only the new-record row shows its animator object.
			_NewRecordAnimator.gameObject.SetActive( NewRecordFlag_ );

			// RankingManager passes the play position of the row that slid into view, so the
			// animation goes on from there; -1 skips forcing a time and leaves the animator as
			// activation left it.
			if( NewRecordFlag_ == true && NewRecordAnimationTime_ != -1 )
			{
				_NewRecordAnimator.ForceStateNormalizedTime( NewRecordAnimationTime_ );
			}

		}
	}
}
