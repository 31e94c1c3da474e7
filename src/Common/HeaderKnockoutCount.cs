/*
 * Shows a count from 0 to 999 as three digit images, taking each digit's picture from a sprite
 * list indexed by digit value. InitImage sets the count to 0 and shows only the ones digit.
 * SettingCountImage swaps the label image and moves the digit group sideways. AddScore changes the
 * count, splits it into digits and hides leading zeros.
 */
namespace Common
{
  public class HeaderKnockoutCount : UnityEngine.MonoBehaviour
  {
    /// <summary>
    /// Cap for the stored count, since three digit images can show at most 999.
    /// </summary>
    private const int cVIEW_SCORE_MAX = 999;

    /// <summary>
    /// テキスト画像
    /// </summary>
    /// <param name="_TextImage"></param>
    [UnityEngine.SerializeField, UnityEngine.Header( "テキスト画像" )]
    private UnityEngine.UI.Image _TextImage;

    /// <summary>
    /// カウント数値Imageの親
    /// </summary>
    /// <param name="_CountImageParentRect"></param>
    [UnityEngine.SerializeField, UnityEngine.Header( "カウント数値Imageの親RectTransform" )]
    private UnityEngine.RectTransform _CountImageParentRect;

    /// <summary>
    /// 倒した個数数値Imageリスト
    /// </summary>
    /// <param name="_CountImageList"></param>
    [UnityEngine.SerializeField, UnityEngine.Header( "カウント数値Imageリスト" )]
    private System.Collections.Generic.List<UnityEngine.UI.Image> _CountImageList;

    /// <summary>
    /// 倒した個数画像リスト
    /// </summary>
    /// <param name="_CountSpriteList"></param>
    [UnityEngine.SerializeField, UnityEngine.Header( "カウント数値画像リスト" )]
    private System.Collections.Generic.List<UnityEngine.Sprite> _CountSpriteList;

    /// <summary>
    /// Current count, reset to 0 by InitImage and kept within 0..999 by AddScore.
    /// </summary>
    private int ScoreCount_;
    public int getScoreCount_ { get { return ScoreCount_; } }

    /// <summary>
    /// 画像初期化処理
    /// </summary>
    public void InitImage()
    {
      ScoreCount_ = 0;
      for ( int i = 0; i < _CountImageList.Count; i++ )
      {
        // Sprite index 0 is treated as the zero picture, because AddScore picks sprites by digit
        // value.
        _CountImageList[ i ].sprite = _CountSpriteList[ 0 ];

        //0番目以外なら数値のオブジェクトを非表示に設定
        if ( i != 0 )
        {
          _CountImageList[ i ].gameObject.SetActive( false );
        }
      }
    }

    public void SettingCountImage( UnityEngine.Sprite SetSprite_, float ParentLeftPosition_ )
    {
      _TextImage.sprite = SetSprite_;
      _TextImage.SetNativeSize();
      _CountImageParentRect.anchoredPosition = new UnityEngine.Vector2( ParentLeftPosition_, _CountImageParentRect.anchoredPosition.y );
    }

    /// <summary>
    /// 倒した個数を加算処理
    /// </summary>
    /// <param name="AddScore_">加算する数値</param>
    public void AddScore( int AddScore_ )
    {
      // Once the count reaches 999, every call returns early, negative ones included, so the count
      // stays at 999.
      if ( ScoreCount_ >= cVIEW_SCORE_MAX )
      {
        return;
      }
      // A change that would go below zero is ignored rather than clamped: a count of 3 with -5
      // stays 3.
      if ( ( ScoreCount_ + AddScore_ ) < 0 )
      {
        return;
      }
      ScoreCount_ += AddScore_;
      ScoreCount_ = UnityEngine.Mathf.Clamp( ScoreCount_, 0, cVIEW_SCORE_MAX );
      int HundredPlace_ = 0;
      int TenPlace_ = 0;
      int OnePlace_ = 0;

      OnePlace_ = ScoreCount_ % 10;
      HundredPlace_ = ScoreCount_ / 100;
      // Example: 407 gives ones 7, hundreds 4, and tens (407 - 7 - 400) / 10 = 0.
      TenPlace_ = ( ScoreCount_ - OnePlace_ - ( HundredPlace_ * 100 ) ) / 10;
      // Ordered to match the image list: entry 0 is ones, entry 1 tens, entry 2 hundreds.
      int[] Count_ = new int[] { OnePlace_, TenPlace_, HundredPlace_ };

      // Stays true while only leading zeros have been seen from the top place down. The first
      // nonzero digit clears it, so inner zeros stay visible: 407 hides nothing, 7 hides hundreds
      // and tens, and 0 shows only the ones image.
      bool CheckActiveFlag_ = true;
      // Unitimage処理はリストの配列0が1の位、1が10の位、2が100の位なのでIndexをループして征服していく
      for ( int i = _CountImageList.Count - 1; i >= 0; i-- )
      {
        _CountImageList[ i ].sprite = _CountSpriteList[ Count_[ i ] ];

        //10の位、100の位　が０の時は非表示にしていく処理
        if ( i != 0 && Count_[ i ] == 0 && CheckActiveFlag_ )
        {
          _CountImageList[ i ].gameObject.SetActive( false );
        }
        else
        {
          CheckActiveFlag_ = false;
          _CountImageList[ i ].gameObject.SetActive( true );
        }
      }
    }
  }
}
