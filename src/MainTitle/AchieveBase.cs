/*
 * Fills one achievement row with its achievement text and score text, then swaps the first N rank
 * images to the "on" sprite, where N is the rank the caller passes in.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;

namespace MainTitle
{
	/// <summary>
	/// 実績の一要素を表示し、達成ランクに合わせて画像を切り替えるクラス
	/// </summary>
	public class AchieveBase : MonoBehaviour
	{
		#region SerializeField

		#region 実績テキスト
		[SerializeField]
		[Header( "実績テキスト" )]
		private Text _AchieveText;
		#endregion
		#region スコア表示テキスト
		[SerializeField]
		[Header( "スコア表示テキスト" )]
		private Text _ScoreText;
		#endregion
		#region ランクImageリスト
		[SerializeField]
		[Header( "ランクImageリスト" )]
		private List<Image> _AchieveRankImageList;
		#endregion
		#region 現在のランクを表す画像
		[SerializeField]
		[Header( "現在のランクを表す画像" )]
		private Sprite _AchiveRankOnImage;
		#endregion

		#endregion

		/// <summary>
		/// 初期化処理
		/// </summary>
		/// <param name="AchieveText_">実績文</param>
		/// <param name="ScoreText_">スコア文</param>
		/// <param name="AchieveRank_">達成程度</param>
		public void Init( string AchieveText_ , string ScoreText_ , int AchieveRank_ )
		{
			_AchieveText.text	= AchieveText_;
			_ScoreText.text		= ScoreText_;

			//現在の達成状況に合わせて表示するImageを変更
			if( _AchieveRankImageList.Count < AchieveRank_ )
			{
				// The texts are already set when this returns, so a rank above the image count
				// lights no images at all; e.g. rank 5 with 4 images leaves every image as it was.
				return;
			}

			// Images at index rank and above keep the prefab's sprite, and a rank of 0 or less
			// lights none.
			for( int i = 0 ; i < AchieveRank_ ; i++ )
			{
				_AchieveRankImageList[i].sprite	= _AchiveRankOnImage;
				_AchieveRankImageList[i].SetNativeSize();
			}
		}
	}
}
