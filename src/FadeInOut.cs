using System.Collections;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画面フェードクラス
/// FadeIn covers the screen with the image (alpha up to 1, clicks blocked), FadeOut uncovers it
/// (alpha down to 0, then the image is hidden). The alpha moves 1 per _FadeTime seconds from
/// where it is, and a newer fade stops an older one.
/// </summary>
public class FadeInOut : MonoBehaviour
{
    /// <summary>
    /// フェードに使う画像
    /// </summary>
    [SerializeField]
    [Header("フェード画像")]
    private Image _FadeImage;

    /// <summary>
    /// フェードの色
    /// </summary>
    [SerializeField]
    [Header("フェードの色")]
    private Color _FadeColor = Color.black;

    /// <summary>
    /// フェードにかかる秒数
    /// </summary>
    [SerializeField]
    [Header("フェード時間")]
    private float _FadeTime = Common.CommonDefine.cGAME_WINDOW_FADE_TIME;

    /// <summary>
    /// 実時間でフェードするか (true: goes on while paused at timeScale 0; false: game time)
    /// </summary>
    [SerializeField]
    [Header("実時間でフェード")]
    private bool _RealTime = true;

    /// <summary>
    /// 開始したフェードの数 (a fade stops when a newer one starts)
    /// </summary>
    private int FadeCount_ = 0;

    /// <summary>
    /// フェードの設定
    /// </summary>
    /// <param name="RealTime_">実時間でフェードするか</param>
    /// <param name="Color_">色</param>
    /// <param name="Time_">秒数</param>
    public void FadeSetting(bool RealTime_, Color Color_, float Time_)
    {
        _RealTime = RealTime_;
        _FadeColor = Color_;
        _FadeTime = Time_;
    }

    /// <summary>
    /// 画面を覆う
    /// </summary>
    public IEnumerator FadeIn()
    {
        return Fade(1.0f);
    }

    /// <summary>
    /// 画面を表示する
    /// </summary>
    public IEnumerator FadeOut()
    {
        return Fade(0.0f);
    }

    private IEnumerator Fade(float Target_)
    {
        int Count_ = ++FadeCount_;

        // A hidden image counts as fully clear.
        float Alpha_ = _FadeImage.enabled ? _FadeImage.color.a : 0.0f;
        _FadeImage.enabled = true;
        _FadeImage.raycastTarget = true;
        SetAlpha(Alpha_);

        while (Alpha_ != Target_)
        {
            yield return null;
            if (Count_ != FadeCount_)
            {
                yield break;
            }

            float Step_ = (_RealTime ? Time.unscaledDeltaTime : Time.deltaTime) / _FadeTime;
            Alpha_ = (_FadeTime <= 0.0f) ? Target_
                : (Alpha_ < Target_) ? System.Math.Min(Target_, Alpha_ + Step_) : System.Math.Max(Target_, Alpha_ - Step_);
            SetAlpha(Alpha_);
        }

        if (Target_ <= 0.0f)
        {
            _FadeImage.enabled = false;
        }
    }

    private void SetAlpha(float Alpha_)
    {
        _FadeImage.color = new Color(_FadeColor.r, _FadeColor.g, _FadeColor.b, Alpha_);
    }
}
