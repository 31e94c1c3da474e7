/*
 * Groups the parts below the common header: a time display, a knockout count, a time gauge and a
 * title image. SubHeaderSetting shows or hides each part and resets both digit displays.
 * SetTitleNameImage changes the title picture. The getters let other code reach each part
 * directly.
 */
namespace Common
{
  /// <summary>
  /// 共通ヘッダー下管理用
  /// </summary>
  public class SubHeader : UnityEngine.MonoBehaviour
  {
    /// <summary>
    /// 時間
    /// </summary>
    /// <param name="_HeaderTimeCount"></param>
    [UnityEngine.SerializeField, UnityEngine.Header( "時間スコア" )]
    private HeaderTimeCount _HeaderTimeCount;
    public HeaderTimeCount getHeaderTimeCount { get { return _HeaderTimeCount; } }

    /// <summary>
    /// 壊した数
    /// </summary>
    /// <param name="_HeaderKnockoutCount"></param>
    [UnityEngine.SerializeField, UnityEngine.Header( "倒した数スコア" )]
    private HeaderKnockoutCount _HeaderKnockoutCount;
    public HeaderKnockoutCount getHeaderKnockoutCount { get { return _HeaderKnockoutCount; } }

    //ゲージ
    [UnityEngine.SerializeField, UnityEngine.Header( "制限時間ゲージ" )]
    private Common.TimeGauge _TimeGauge;
    public Common.TimeGauge getTimeGauge_ { get { return _TimeGauge; } }

    //タイトル画像
    [UnityEngine.SerializeField, UnityEngine.Header( "タイトル名イメージ" )]
    private UnityEngine.UI.Image _TitleNameImage;

    /// <summary>
    /// サブヘッダー設定
    /// </summary>
    /// <param name="Score_"></param>
    /// <param name="Time_"></param>
    public void SubHeaderSetting( bool Score_, bool Time_, bool TitleName_, bool Gauge_ )
    {
      _HeaderTimeCount.gameObject.SetActive( Time_ );
      // InitImage runs whether or not a display is shown, so each setting call resets both
      // displays, and the knockout count's stored value goes back to 0.
      _HeaderTimeCount.InitImage();

      _HeaderKnockoutCount.gameObject.SetActive( Score_ );
      _HeaderKnockoutCount.InitImage();

      _TitleNameImage.gameObject.SetActive( TitleName_ );
      _TimeGauge.gameObject.SetActive( Gauge_ );
    }

    public void SetTitleNameImage( UnityEngine.Sprite SetSprite_ )
    {
      // A null sprite keeps the previous title image instead of clearing it.
      if ( SetSprite_ != null )
      {
        _TitleNameImage.sprite = SetSprite_;
      }
    }
  }
}
