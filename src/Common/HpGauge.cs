using System.Collections;

namespace Common
{
  /// <summary>
  /// HP bar with a second damage bar that waits, then slides down to the new HP.
  /// </summary>
  public class HpGauge : UnityEngine.MonoBehaviour
  {
    /// <summary>
    /// Delay in seconds before the damage bar starts to follow.
    /// </summary>
    private const float cDAMAGE_GAUGE_MINUS_WAIT = 0.5f;

    /// <summary>
    /// HPゲージ画像
    /// </summary>
    /// <param name="_HpSlider"></param>
    [UnityEngine.SerializeField, UnityEngine.Header( "HpのSlider" )]
    private UnityEngine.UI.Image _HpSlider;

    /// <summary>
    /// ダメージ受けた部分画像
    /// </summary>
    /// <param name="_DamageSlider"></param>
    [UnityEngine.SerializeField, UnityEngine.Header( "ダメージのSlider" )]
    private UnityEngine.UI.Image _DamageSlider;

    private float HpMax_;
    public float getHpMax_ { get { return HpMax_; } }

    private float NowHp_;

    /// <summary>
    /// Truncated toward zero, so 0.5 HP reads as 0.
    /// </summary>
    public int getNowHp_ { get { return ( int )NowHp_; } }

    //ダメージ座標処理中用コルーチン
    private UnityEngine.Coroutine DamageCoroutine;

    /// <summary>
    /// パラメーターの初期化
    /// </summary>
    /// <param name="SetHpMax_">体力</param>
    public void Init( int SetHpMax_ )
    {
      // Init also shows the gauge and fills both bars, so it must run before SetHp, because HpMax_
      // is the divisor.
      gameObject.SetActive( true );
      // A damage-bar coroutine that deactivation stopped leaves its handle set, so a running one is
      // stopped and the handle cleared here; the next SetHp then starts one again.
      if ( DamageCoroutine != null )
      {
        StopCoroutine( DamageCoroutine );
        DamageCoroutine = null;
      }
      HpMax_ = SetHpMax_;
      NowHp_ = HpMax_;
      _HpSlider.fillAmount = 1.0f;
      _DamageSlider.fillAmount = 1.0f;
    }

    /// <summary>
    /// HPを更新、ダメーゲージ実行コールチン起動
    /// </summary>
    /// <param name="SetValue_"></param>
    public void SetHp( int SetValue_ )
    {
      // A value equal to the current HP does nothing, so the damage bar does not restart.
      if ( SetValue_ == NowHp_ )
      {
        return;
      }

      NowHp_ = SetValue_;

      if ( NowHp_ > 0 )
      {
        _HpSlider.fillAmount = ( NowHp_ / HpMax_ );
        // Only one follow coroutine runs at a time; hits during it lower the HP bar and the
        // running one keeps chasing it.
        if ( DamageCoroutine == null )
        {
          DamageCoroutine = StartCoroutine( DamageBarMove() );
        }
      }
      else
      {
        _HpSlider.fillAmount = 0;
        if ( DamageCoroutine == null )
        {
          DamageCoroutine = StartCoroutine( DamageBarMove() );
        }
      }
    }

    /// <summary>
    /// ダメージ部分のバーが移動するコルーチン
    /// </summary>
    /// <returns></returns>
    private IEnumerator DamageBarMove()
    {
      // The wait goes through PauseManager, which the pause handling is expected to hold back.
      yield return PauseManager._Instance.StartCoroutine( PauseManager._Instance.CoroutineWaitForSecond( cDAMAGE_GAUGE_MINUS_WAIT, null ) );
      while ( _DamageSlider.fillAmount > _HpSlider.fillAmount )
      {
        // 0.01 a frame, so the speed depends on frame rate: 100 frames to empty a full bar.
        _DamageSlider.fillAmount -= 0.01f;
        yield return null;
      }
      // Snaps to the HP bar, because the loop may go past it or leave it short.
      _DamageSlider.fillAmount = _HpSlider.fillAmount;
      DamageCoroutine = null;
    }
  } //public class HpGauge : MonoBehaviour
}
