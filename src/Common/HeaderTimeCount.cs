/*
 * Shows a time as six digit images in minutes, seconds and hundredths, taking each picture from a
 * sprite list indexed by digit value. SetTimeCount splits whole seconds into minutes and seconds
 * and takes the hundredths from a separate count. InitImage sets every digit to the zero sprite.
 * SettingCountImage swaps the label image and moves the digits, but only when a label image is
 * assigned.
 */
namespace Common
{
  public class HeaderTimeCount : UnityEngine.MonoBehaviour
  {
    /// <summary>
    /// テキスト画像
    /// </summary>
    /// <param name="_TextImage"></param>
    [UnityEngine.SerializeField, UnityEngine.Header( "テキスト画像" )]
    private UnityEngine.UI.Image _TextImage;

    /// <summary>
    /// 時間表示Imageの親
    /// </summary>
    /// <param name="_CountImageParentRect"></param>
    [UnityEngine.SerializeField, UnityEngine.Header( "時間表示Imageの親RectTransform" )]
    private UnityEngine.RectTransform _CountImageParentRect;

    /// <summary>
    /// 時間数値Imageリスト
    /// </summary>
    /// <param name="TimeImageList_"></param>
    [UnityEngine.SerializeField, UnityEngine.Header( "時間表示Imageリスト" )]
    private System.Collections.Generic.List<UnityEngine.UI.Image> TimeImageList_ = new System.Collections.Generic.List<UnityEngine.UI.Image>();

    /// <summary>
    /// 時間画像リスト
    /// </summary>
    /// <param name="TimeSpriteList_"></param>
    [UnityEngine.SerializeField, UnityEngine.Header( "時間表示画像リスト" )]
    private System.Collections.Generic.List<UnityEngine.Sprite> TimeSpriteList_ = new System.Collections.Generic.List<UnityEngine.Sprite>();

    /// <summary>
    /// 画像初期化処理
    /// </summary>
    public void InitImage()
    {
      // Sprite 0 is the zero picture, matching the digit-value indexing used by SetTimeCount.
      for ( int i = 0; i < TimeImageList_.Count; i++ )
      {
        TimeImageList_[ i ].sprite = TimeSpriteList_[ 0 ];
      }
    }

    public void SettingCountImage( UnityEngine.Sprite SetSprite_, float ParentLeftPosition_ )
    {
      // Without a label image the whole call is skipped, including the parent move.
      if ( _TextImage != null )
      {
        _TextImage.sprite = SetSprite_;
        _TextImage.SetNativeSize();
        _CountImageParentRect.anchoredPosition = new UnityEngine.Vector2( ParentLeftPosition_, _CountImageParentRect.anchoredPosition.y );
      }
    }

    /// <summary>
    /// 時間スコア設定処理
    /// </summary>
    /// <param name="Time_">タイム</param>
    /// <param name="MillCount_">ミリ数値</param>
    public void SetTimeCount( float Time_, float MillCount_ )
    {
      float Minutes_ = 0;
      float Seconds_ = 0;
      // Entries line up with the image list: 0 and 1 hold the hundredths (set below from
      // MillCount_), 2 and 3 the seconds ones and tens, 4 and 5 the minutes ones and tens.
      System.Collections.Generic.List<int> TimeNumber_ = new System.Collections.Generic.List<int>() { 0, 0, 0, 0, 0, 0 };
      // Zero or negative time leaves all minute and second digits at 0.
      if ( Time_ > 0 )
      {
        //mm
        Minutes_ = UnityEngine.Mathf.Floor( Time_ / 60 );
        Minutes_ = UnityEngine.Mathf.Clamp( Minutes_, 0, 99 );
        //ss 10の位 1の位
        Seconds_ = UnityEngine.Mathf.Floor( Time_ - ( Minutes_ * 60 ) );
        // Example: 125.7 gives minutes 2 and seconds floor(125.7 - 120) = 5, so entries 2 to 5
        // become 5, 0, 2, 0. At 6000 or more, minutes clamp to 99 and seconds (60) clamp to 59.
        Seconds_ = UnityEngine.Mathf.Clamp( Seconds_, 0, 59 );
        TimeNumber_[ 2 ] = UnityEngine.Mathf.FloorToInt( Seconds_ % 10 );
        TimeNumber_[ 3 ] = UnityEngine.Mathf.FloorToInt( Seconds_ / 10 );
        //mm 10の位 1の位
        TimeNumber_[ 4 ] = UnityEngine.Mathf.FloorToInt( Minutes_ % 10 );
        TimeNumber_[ 5 ] = UnityEngine.Mathf.FloorToInt( Minutes_ / 10 );
      }

      // Starts at 2 because the first two images are the hundredths, which are set below.
      for ( int i = 2; i < TimeImageList_.Count; i++ )
      {
        TimeImageList_[ i ].sprite = TimeSpriteList_[ TimeNumber_[ i ] ];
      }
      // A count up to 99 maps to two digits through the int cast: 47.3 picks sprite 7 for image 0
      // and sprite 4 for image 1.
      TimeImageList_[ 0 ].sprite = TimeSpriteList_[ ( int )( MillCount_ % 10 ) ];
      TimeImageList_[ 1 ].sprite = TimeSpriteList_[ ( int )( MillCount_ / 10 ) ];
    }
  }
}
