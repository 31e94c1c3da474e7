/*
 * Wraps a UI Button with an optional Animator and background Image. ButtonSetting stores a
 * UnityEvent, and OnButton plays the chosen sound effect and then invokes that event. ButtonLock
 * and ButtonUnLock switch the animator state and the Button component together, so the look and
 * the clickability stay in step.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using SelraRia;

/// <summary>
/// ボタンのベース
/// </summary>
public class ButtonBase : MonoBehaviour
{
    /// <summary>
    /// ボタンが押された時に再生するSEの種類
    /// </summary>
    public enum BUTTON_SE
    {
        OK_BUTTON = 0,
        CANCEL_BUTTON = 1,
        /// <summary>
        /// NONE matches no case in OnButton's switch, so a button left at this default plays no
        /// sound but still runs its event.
        /// </summary>
        NONE = -1
    }

    /// <summary>
    /// ボタンコンポーネント
    /// </summary>
    [Header("Button")]
    [SerializeField]
    protected Button _Button;

    /// <summary>
    /// ボタンアニメーター
    /// </summary>
    [Header("ボタンAnimator")]
    [SerializeField]
    protected Animator _Aniamtor;

    /// <summary>
    /// 背景画像
    /// </summary>
    [Header("背景画像")]
    [SerializeField]
    protected Image _BackgroundImage;

    /// <summary>
    /// 処理
    /// </summary>
    UnityEvent ButtonEvent;

    /// <summary>
    /// ボタンが押された時に再生するSEの種類
    /// </summary>
    [Header("ボタンのSE")]
    [SerializeField]
    protected BUTTON_SE _ButtonSe = BUTTON_SE.NONE;

    /// <summary>
    /// ボタンコンポーネントを取得する
    /// </summary>
    public Button GetButton
    {
        get
        {
            return _Button;
        }
    }

    /// <summary>
    /// アニメーターをプロパティ化したもの
    /// </summary>
    public Animator getAnimator
    {
        get
        {
            return _Aniamtor;
        }
    }

    /// <summary>
    /// 背景画像を取得する
    /// </summary>
    public Image getBackgroundImage
    {
        get
        {
            return _BackgroundImage;
        }
    }

    /// <summary>
    /// 開始時処理
    /// </summary>
    void Start()
    {
        if (_Aniamtor != null)
        {
            // Unscaled time keeps the button animations running while Time.timeScale is 0, such as
            // during a pause.
            _Aniamtor.updateMode = AnimatorUpdateMode.UnscaledTime;
        }
    }

    /// <summary>
    /// ボタンの処理設定
    /// </summary>
    /// <param name="setButtonEvent_"></param>
    public void ButtonSetting(UnityEvent setButtonEvent_)
    {
        // Replaces any earlier event; only the reference is stored, so later changes to the passed
        // event take effect on the next press.
        ButtonEvent = setButtonEvent_;
    }

    /// <summary>
    /// ボタンを押せないように設定
    /// ボタン静止
    /// </summary>
    public virtual void ButtonLock()
    {
        if (_Aniamtor != null)
        {
            _Aniamtor.Play("Disabled");
        }
        // Disabling the Button component stops it taking clicks; the animator, if present, only
        // changes the look.
        _Button.enabled = false;
    }

    /// <summary>
    /// ボタンを押せるように設定
    /// </summary>
    public virtual void ButtonUnLock()
    {
        if (_Aniamtor != null)
        {
            _Aniamtor.Play("Normal");
        }
        _Button.enabled = true;
    }

    /// <summary>
    /// ボタンが押されたときの処理
    /// </summary>
    public void OnButton()
    {
        switch (_ButtonSe)
        {
            case BUTTON_SE.OK_BUTTON:
                OBVIVEXSoundManager.Instance.PlaySe("ok_button");
                break;
            case BUTTON_SE.CANCEL_BUTTON:
                OBVIVEXSoundManager.Instance.PlaySe("cancel_button");
                break;
        }

        // ButtonEvent stays null until ButtonSetting is called, so a button that was never set up
        // only plays its sound.
        if (null != ButtonEvent)
        {
            ButtonEvent.Invoke();
        }
    }

}
