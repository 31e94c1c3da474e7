/*
 * Runs a draining time bar. Init fills it to a maximum, each UpdateGauge call subtracts frame time
 * multiplied by a speed factor, and AddNowTime adds time back up to the maximum. When the time
 * drops below zero, the bar empties and TimeManager's timing flag is cleared.
 */
namespace Common
{
  public class TimeGauge : UnityEngine.MonoBehaviour
  {
    /// <summary>
    /// 経過時間ゲージ画像
    /// </summary>
    /// <param name="_GaugeSlider"></param>
    [UnityEngine.SerializeField, UnityEngine.Header( "ゲージのSlider" )]
    private UnityEngine.UI.Image _GaugeSlider;

    /// <summary>
    /// MinusSpeed_ scales the drain; 1 takes off one second per real second.
    /// </summary>
    private float StartTime_,
                  TimeMax_,
                  NowTime_,
                  MinusSpeed_ = 1.0f;

    public int getNowTime_ { get { return ( int )NowTime_; } }

    /// <summary>
    /// パラメーターの初期化
    /// </summary>
    /// <param name="SetMaxTime_">制限時間</param>
    public void Init( float SetMaxTime_ )
    {
      TimeMax_ = SetMaxTime_;
      StartTime_ = TimeMax_;
      NowTime_ = TimeMax_;
      _GaugeSlider.fillAmount = 1.0f;
    }

    public void SettingMinusSpeed_( float SetMinusSpeed_ ) { MinusSpeed_ = SetMinusSpeed_; }
    /// <summary>
    /// The cap is the maximum set by Init; negative additions have no lower bound here.
    /// </summary>
    public void AddNowTime( int AddTime_ )
    {
      NowTime_ += AddTime_;
      if ( NowTime_ > TimeMax_ )
      {
        NowTime_ = TimeMax_;
      }
    }

    //参照して更新していく
    public void UpdateGauge()
    {
      // Example: with max 60 and speed 2, 0.5 s of frames drains 1 second, which leaves a fill of
      // 59/60.
      NowTime_ -= UnityEngine.Time.deltaTime * MinusSpeed_;
      _GaugeSlider.fillAmount = NowTime_ / TimeMax_;
      if ( NowTime_ < 0 )
      {
        _GaugeSlider.fillAmount = 0;
        // Clearing this flag ends TimeManager's CheckTime loop at its next check.
        GameManager._Instance.getTimeManager_.isCheckTimeFlag_ = false;
      }
    }

  }
}
