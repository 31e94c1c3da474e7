/*
 * Drives the common top header: it holds scene references to the main part, the back and right
 * buttons, the title text and two sprites. HeaderSetting shows or hides the three parts.
 * OnClickBackButton moves to whatever content was last stored through setBackContents_.
 * SettingRightButton and SettingLeftButton set a button's image and click action.
 */
namespace Common
{
  public class Header : UnityEngine.MonoBehaviour
  {
    [UnityEngine.SerializeField, UnityEngine.Header( "メインメニュー部分" )]
    private UnityEngine.GameObject _Main;

    [UnityEngine.SerializeField, UnityEngine.Header( "戻るボタン" )]
    private ButtonBase _BackButton;
    public ButtonBase getBackButton { get { return _BackButton; } }

    [UnityEngine.SerializeField, UnityEngine.Header( "右ボタン" )]
    private ButtonBase _RightButton;
    public ButtonBase getRightButton { get { return _RightButton; } }
    [UnityEngine.SerializeField, UnityEngine.Header( "タイトルテキスト" )]
    private UnityEngine.UI.Text _TitleText;
    public string setTitleText { set { _TitleText.text = value; } }
    [UnityEngine.SerializeField, UnityEngine.Header( "ポーズボタン画像" )]
    private UnityEngine.Sprite _PauseSprite;
    public UnityEngine.Sprite getPauseSprite { get { return _PauseSprite; } }

    [UnityEngine.SerializeField, UnityEngine.Header( "戻るボタン画像" )]
    private UnityEngine.Sprite _BackSprite;
    public UnityEngine.Sprite getBackSprite { get { return _BackSprite; } }

    // 共通ヘッダー設定
    /// <summary>
    /// 共通ヘッダー設定
    /// </summary>
    /// <param name="MainHeaderFlag_"></param>
    /// <param name="BackButtonFlag_"></param>
    /// <param name="RightButtonFlag_"></param>
    public void HeaderSetting( bool MainHeaderFlag_, bool BackButtonFlag_, bool RightButtonFlag_ )
    {
      _Main.SetActive( MainHeaderFlag_ );
      _BackButton.gameObject.SetActive( BackButtonFlag_ );
      _RightButton.gameObject.SetActive( RightButtonFlag_ );
      // Each call leaves the right button non-interactable even when it is shown, so enabling it
      // has to come after this call.
      _RightButton.GetButton.interactable = false;
    }

    /// <summary>
    /// 戻るボタンの押した時の処理先を設定
    /// </summary>
    private ContentsManager.eContent BackContents_ = ContentsManager.eContent.None;
    /// <summary>
    /// Stays None until a caller sets it; OnClickBackButton passes the stored value, None included,
    /// straight to ContentsManager.
    /// </summary>
    public ContentsManager.eContent setBackContents_ { set { BackContents_ = value; } }

    /// <summary>
    /// 設定しているコンテンツに遷移する
    /// </summary>
    public void OnClickBackButton()
    {
      global::ContentsManager._Instance.ChangeContent( BackContents_ );
    }

    /// <summary>
    /// Works on the header exposed by CommonCanvas, not on this instance. Each call builds a new
    /// click event holding only the given action and passes it to ButtonSetting.
    /// </summary>
    public void SettingRightButton( UnityEngine.Sprite SetSprite_, UnityEngine.Events.UnityAction OnButtonEvent_ )
    {
      CommonCanvas._Instance.GetHeader.getRightButton.getBackgroundImage.sprite = SetSprite_;
      UnityEngine.UI.Button.ButtonClickedEvent ButtonClickEvent_ = new UnityEngine.UI.Button.ButtonClickedEvent();
      ButtonClickEvent_.AddListener( OnButtonEvent_ );
      CommonCanvas._Instance.GetHeader.getRightButton.ButtonSetting( ButtonClickEvent_ );
    }
    /// <summary>
    /// Same steps as SettingRightButton, but on the back button, so this changes the back button's
    /// image and passes it a new event with the given action.
    /// </summary>
    public void SettingLeftButton( UnityEngine.Sprite SetSprite_, UnityEngine.Events.UnityAction OnButtonEvent_ )
    {
      CommonCanvas._Instance.GetHeader.getBackButton.getBackgroundImage.sprite = SetSprite_;
      UnityEngine.UI.Button.ButtonClickedEvent ButtonClickEvent_ = new UnityEngine.UI.Button.ButtonClickedEvent();
      ButtonClickEvent_.AddListener( OnButtonEvent_ );
      CommonCanvas._Instance.GetHeader.getBackButton.ButtonSetting( ButtonClickEvent_ );
    }
  }
}
