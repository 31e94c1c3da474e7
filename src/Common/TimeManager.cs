namespace Common
{
  /// <summary>
  /// Runs the game clock as a coroutine, counting up from zero or down from a limit, and feeds the
  /// header timer each frame.
  /// </summary>
  public class TimeManager : UnityEngine.MonoBehaviour
  {

    public enum eCheckTimeType
    {
      TIME_LIMIT_COUNT,
      TIME_ATACK_COUNT,
      NONE = -1,
    }

    /// <summary>
    /// cTIME_MAX is the most hundredths, 99, before rolling into the next whole second.
    /// </summary>
    public const int cTIME_MAX = 99;
    public const int cTIME_DIVIDED = 60;

    //フラグ
    private bool CheckTimeFlag_ = false;
    public bool isCheckTimeFlag_ { get { return CheckTimeFlag_; } set { CheckTimeFlag_ = value; } }

    private eCheckTimeType CheckTimeType_ = eCheckTimeType.NONE;

    private float TimeDifference_;
    public float getTimeDifference_ { get { return TimeDifference_; } }

    private float MillCount_;

    private float AddTimeVal_;

    //計測ループの番号（新しいループが始まると古いループは抜ける）
    private int CheckTimeNum_;


    //-------
    // 関数
    //-------

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="SetCheckType_">カウントタイプ</param>
    /// <param name="TimeMax_">最大時間</param>
    /// <param name="TimeSpeed_">カウントスピード</param>
    public void Init( eCheckTimeType SetCheckType_, float TimeMax_ = 0.0f, float TimeSpeed_ = 0.0f )
    {
      // Clears the flag so a new CheckTime coroutine can start. An already running one stops at
      // its next loop check.
      CheckTimeFlag_ = false;

      CheckTimeType_ = SetCheckType_;
      TimeDifference_ = 0.0f;
      MillCount_ = 0.0f;

      // This runs before the switch, so on first Init AddTimeVal_ is set from the old
      // CheckTimeType_; a time-attack setup then overwrites it with 1.
      SettingMinusSpeed_( TimeSpeed_ );

      switch ( CheckTimeType_ )
      {
        // タイム測定
        // 0秒からカウントアップしていくモード
        case eCheckTimeType.TIME_ATACK_COUNT:
          // In time-attack mode the speed passed in is ignored and the count always goes up at 1.
          AddTimeVal_ = 1.0f;
          Common.CommonCanvas._Instance.GetSubHeader_.getHeaderTimeCount.InitImage();
          break;

        // 制限時間アイテム
        // 動画見た時に加算される用の制限時間モード
        case eCheckTimeType.TIME_LIMIT_COUNT:
          // In limit mode the count starts at TimeMax_ whole seconds and is shown at once.
          TimeDifference_ = TimeMax_;
          Common.CommonCanvas._Instance.GetSubHeader_.getHeaderTimeCount.SetTimeCount( TimeDifference_, 0.0f );
          break;

        default:
          break;
      }

    }/* void Init() */

    /// <summary>
    /// 時間計測コルーチン
    /// </summary>
    /// <returns></returns>
    public System.Collections.IEnumerator CheckTime()
    {
      //既に起動しているならスルー
      if ( CheckTimeFlag_ == true )
      {
        // Only one loop may run; a second call returns right away while the flag is set.
        yield break;
      }

      CheckTimeFlag_ = true;
      // A CheckTime started after the flag was cleared (Init), while this loop still waits for its
      // next check, takes over, and this loop then leaves.
      int LoopNum_ = ++CheckTimeNum_;

      // 繰り返し計測
      do
      {
        // Hundredths advance 100 per second times AddTimeVal_, which is negative in limit mode and
        // counts down.
        MillCount_ += ( 1.0f * 100.0f ) * AddTimeVal_ * UnityEngine.Time.deltaTime;

        //99を超えると足しこんで0に
        if ( MillCount_ > cTIME_MAX )
        {
          // Rolling over to 0 drops the hundredths already past 99.
          MillCount_ = 0.0f;
          ++TimeDifference_;
        }

        if ( MillCount_ < 0 )
        {
          // The countdown stops when the next borrow would leave zero seconds, so the last second
          // is never counted down.
          if ( ( TimeDifference_ - 1.0f ) <= 0 )
          {
            MillCount_ = 0.0f;
            CheckTimeFlag_ = false;
          }
          else
          {
            MillCount_ = cTIME_MAX;
            --TimeDifference_;
          }
        }

        switch ( CheckTimeType_ )
        {
          case eCheckTimeType.TIME_ATACK_COUNT:
            Common.CommonCanvas._Instance.GetSubHeader_.getHeaderTimeCount.SetTimeCount( TimeDifference_, MillCount_ );
            break;

          case eCheckTimeType.TIME_LIMIT_COUNT:
            Common.CommonCanvas._Instance.GetSubHeader_.getHeaderTimeCount.SetTimeCount( TimeDifference_, MillCount_ );
            break;

          default:
            break;
        }
        // Keeps the fraction in TimeDifference_, for example 12 seconds and 45 hundredths gives
        // 12.45, so readers get fractional seconds.
        TimeDifference_ = UnityEngine.Mathf.FloorToInt( TimeDifference_ ) + ( MillCount_ / 100 );
        yield return null;
      }
      while ( CheckTimeFlag_ && LoopNum_ == CheckTimeNum_ );

      // Also reached when TimeGauge clears the flag from outside. A loop that a newer one
      // replaced leaves the flag to it.
      if ( LoopNum_ == CheckTimeNum_ )
      {
        CheckTimeFlag_ = false;
      }
    } //System.Collections.IEnumerator CheckTime()

    /// <summary>
    /// 減る速度、増える速度のマイナス値を設定する
    /// </summary>
    /// <param name="SetMinusSpeed_"></param>
    public void SettingMinusSpeed_( float SetMinusSpeed_ )
    {
      switch ( CheckTimeType_ )
      {
        // タイム測定
        // 0秒からカウントアップしていくモード
        case eCheckTimeType.TIME_ATACK_COUNT:
          // Speed 0, the Init default, freezes the count in either mode.
          AddTimeVal_ = SetMinusSpeed_;
          break;
        // 制限時間アイテム
        // 動画見た時に加算される用の制限時間モード
        case eCheckTimeType.TIME_LIMIT_COUNT:
          // Flipped negative so the same addition in CheckTime counts down in limit mode.
          AddTimeVal_ = SetMinusSpeed_ * -1.0f;
          break;

        default:
          break;
      }
      return;
    }

    /// <summary>
    /// 加算処理
    /// </summary>
    /// <param name="AddTime_"></param>
    public void AddNowTime( int AddTime_, int TimeMax_ )
    {
      // The cap uses the TimeMax_ passed to this call, not the one given to Init.
      TimeDifference_ += AddTime_;
      if ( TimeDifference_ > TimeMax_  )
      {
        TimeDifference_ = TimeMax_;
      }
    }
  }
}/* namespace Common */
