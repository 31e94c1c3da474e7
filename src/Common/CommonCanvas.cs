/*
 * A single persistent canvas that holds the shared UI: header, sub-header, ad area, pause screen,
 * sound settings window, start and end effects, and a full-screen flash. The first instance
 * registers itself in _Instance and survives scene loads, and later copies destroy themselves.
 * CommonCanvasSetting configures the header, sub-header and ads from a parameter object, and the
 * pause and sound buttons toggle panels against PauseManager's _Pausing flag. GameStartEfect and
 * FlashInOutStart run timed coroutines whose progress other code reads through getShowEfect_ and
 * getNowFlashFlag_.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Common
{
    /// <summary>
    /// 共通のキャンバス
    /// </summary>
    public class CommonCanvas : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance in Awake; other code reaches the canvas through it.
        /// </summary>
        public static CommonCanvas _Instance = null;     // Instance

        /// <summary>
        /// ゲーム開始演出で再生するアニメーション名
        /// </summary>
        public const string cGAMESTART_ANIMATION_NAME = "GameStart";

        /// <summary>
        /// ゲーム終了演出で再生するアニメーション名
        /// </summary>
        public const string cGAMEEND_ANIMATION_NAME = "GameEnd";

        /// <summary>
        /// 敵を全部倒した時の演出で再生するアニメーション名
        /// </summary>
        public const string cENEMYKILL_ANIMATION_NAME = "EnemyKill";

        /// <summary>
        /// 全ステージクリア時の演出で再生するアニメーション名
        /// </summary>
        public const string cALLSTAGE_CLEAR_NAME = "AllStageClear";

        /// <summary>
        /// フラッシュイン時間の非表示だった場合のデフォルト時間
        /// </summary>
        public const float cFLASHIN_TIME_DEFAULT = 0.01f;

        /// <summary>
        /// フラッシュアウト時間の非表示だった場合のデフォルト時間
        /// </summary>
        public const float cFLASHOUT_TIME_DEFAULT = 0.1f;

        /// <summary>
        /// ヘッダーコンポーネント
        /// </summary>
        [Header("ヘッダー")]
        [SerializeField]
        private Header _Header;

        /// <summary>
        /// サブヘッダーコンポーネント
        /// </summary>
        [Header("サブヘッダー")]
        [SerializeField]
        private SubHeader _SubHeader;

        /// <summary>
        /// ヘッダースペース
        /// </summary>
        [Header("ヘッダースペース")]
        [SerializeField]
        private GameObject _HeaderSpace;

        /// <summary>
        /// 広告エリア
        /// </summary>
        [Header("広告エリア")]
        [SerializeField]
        private AdArea _AdArea;

        /// <summary>
        /// 広告スペース
        /// </summary>
        [Header("広告スペース")]
        [SerializeField]
        private GameObject _AdSpace;

        /// <summary>
        /// ポーズ画面
        /// </summary>
        [Header("ポーズ画面")]
        [SerializeField]
        private GameObject _Pouse;

        /// <summary>
        /// ゲーム開始演出
        /// </summary>
        [Header("ゲーム開始終了演出")]
        [SerializeField]
        private Animator _GameStartEndEfect;

        /// <summary>
        /// 音声ウィンドウ
        /// </summary>
        [Header("音声設定画面")]
        [SerializeField]
        private Window_Sound _SoundWindow;

        /// <summary>
        /// 各Canvasの背景
        /// </summary>
        [Header("背景")]
        [SerializeField]
        private Animator _Background;

        /// <summary>
        /// 画面フェードクラス
        /// </summary>
        [Header("ゲームウィンドウのフェード")]
        [SerializeField]
        private FadeInOut _GameWindowFlash;

        /// <summary>
        /// 終了演出の画像
        /// </summary>
        [Header("終了演出の画像")]
        [SerializeField]
        private Image _GameEndEfectImage;

        /// <summary>
        /// 音声ウィンドウを開いているか
        /// </summary>
        private bool OpenSoundWindow_;       

        /// <summary>
        /// カットインが表示中か判定する
        /// </summary>
        private bool ShowEfect_;

        /// <summary>
        /// フェードイン・フェードアウト
        /// </summary>
        private Coroutine FlashCoroutine_;

        /// <summary>
        /// フェード処理再生中か
        /// </summary>
        private bool NowFlashFlag_;

        /// <summary>
        /// 編集前の終了演出スプライト
        /// </summary>
        private Sprite DefaultEndEfectSprite_;

        /// <summary>
        /// 起動時初期化処理
        /// </summary>
        void Awake()
        {
            if (_Instance != null)
            {
                // Any later copy destroys its whole GameObject, so _Instance keeps referring to
                // the first one.
                Destroy(this.gameObject);
            }
            else
            {
                _Instance = this;
                // DontDestroyOnLoad is given the component, and Unity then keeps its root
                // GameObject across scene loads.
                DontDestroyOnLoad(this);
            }
        }

        public Header GetHeader
        {
            get
            {
                return _Header;
            }
        }

        public SubHeader GetSubHeader_
        {
            get
            {
                return _SubHeader;
            }
        }

        public GameObject GetAdSpace
        {
            get
            {
                return _AdSpace;
            }
        }

        /// <summary>
        /// カットインが再生中か取得する
        /// </summary>
        public bool getShowEfect_
        {
            get
            {
                return ShowEfect_;
            }
        }

        /// <summary>
        /// 画面フェードが再生中か取得する
        /// </summary>
        public bool getNowFlashFlag_
        {
            get
            {
                return NowFlashFlag_;
            }
        }

        void Start()
        {
            // Start registers the effect animator with PauseManager's stop list. It also saves the
            // end-effect sprite that SetGameEndEfectSprite restores when given null, so that
            // method needs Start to have run first.
            gameObject.SetActive(true);

            //ポーズ時アニメーター取得
            PauseManager._Instance.getStopAnimatorList_.Add(_GameStartEndEfect);

            //終了演出のスプライト保持
            DefaultEndEfectSprite_ = _GameEndEfectImage.sprite;
        }

        /// <summary>
        /// 共通キャンバスの初期化
        /// </summary>
        /// <param name="parameter">描画するコンポーネント</param>
        /// <returns></returns>
        public IEnumerator CommonCanvasSetting(CommonSettingParameter parameter)
        {
            //ヘッダーのセットアップ
            _Header.HeaderSetting(parameter._MainHeader, parameter._BackButton, parameter._PauseButton);

            //サブヘッダーのセットアップ
            _SubHeader.SubHeaderSetting(parameter._SubScore, parameter._SubTime, parameter._StageName, parameter._SubTimeGauge);

            //アドエリアのセットアップ
            StartCoroutine(_AdArea.AdSetting(parameter._Ad));

            //ポーズ画面オフ
            _Pouse.SetActive(false);

            //背景非アクティブ
            _Background.gameObject.SetActive(false);

            // The ad area setup runs as its own coroutine and is not awaited, so this method
            // finishes after one frame while downloads may still be running; the pause screen and
            // background are hidden either way.
            yield return null;
        }

        /// <summary>
        /// ポーズを押したときの処理
        /// </summary>
        public void OnClickPouseStart()
        {
            // Pausing shows the pause panel over the shared background; OnClickPouseEnd clears the
            // flag and hides both.
            PauseManager._Instance._Pausing = true;
            _Pouse.SetActive(true);
            _Background.gameObject.SetActive(true);
        }

        /// <summary>
        /// ポーズ画面の続けるを押したときの処理
        /// </summary>
        public void OnClickPouseEnd()
        {
            PauseManager._Instance._Pausing = false;
            _Background.gameObject.SetActive(false);
            _Pouse.SetActive(false);
        }

        /// <summary>
        /// やり直すを押したときの処理
        /// </summary>
        public void OnClickReStartGame()
        {
            // The header's right button stops taking clicks before the reset starts;
            // GameStartEfect re-enables it when its effect ends.
            _Header.getRightButton.GetButton.interactable = false;
            StartCoroutine(GameManager._Instance.GameReset());
        }

        /// <summary>
        /// 音声設定を開く
        /// </summary>
        public void OnClickSoundWindow()
        {
            // OpenSoundWindow_ blocks a second open while the window is up; CloseSoundWindow
            // clears it.
            if (!OpenSoundWindow_)
            {
                // When the window is opened from the pause screen the background is already shown;
                // otherwise it is turned on here.
                if (!_Background.gameObject.activeSelf)
                {
                    _Background.gameObject.SetActive(true);
                }
                OpenSoundWindow_ = true;
                _Pouse.SetActive(false);
                _SoundWindow.gameObject.SetActive(true);
                StartCoroutine(_SoundWindow.Show());
            }
        }

        /// <summary>
        /// 音声設定ウィンドウ閉じた時に呼び出される
        /// </summary>
        public void CloseSoundWindow()
        {
            OpenSoundWindow_ = false;
            // Closing returns to the pause panel when the game is paused; otherwise it hides the
            // background this window turned on.
            if (PauseManager._Instance._Pausing)
            {
                _Pouse.SetActive(true);
            }
            else
            {
                _Background.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// ゲーム終わる
        /// タイトルへ戻る
        /// </summary>
        public void OnClickReturnTitle()
        {
            // The right header button stops taking clicks before the content switches to the title
            // screen.
            _Header.getRightButton.GetButton.interactable = false;
            ContentsManager._Instance.ChangeContent(ContentsManager.eContent.Title);
        }

        /// <summary>
        /// ゲーム演出
        /// </summary>
        /// <param name="AnimationName_">再生するアニメーション名</param>
        /// <returns></returns>
        public IEnumerator GameStartEfect(string AnimationName_)
        {
            // ShowEfect_ stays true, and the right header button stays disabled, until the
            // animation finishes.
            ShowEfect_ = true;
            _Header.getRightButton.GetButton.interactable = false;
            _GameStartEndEfect.gameObject.SetActive(true);
            _GameStartEndEfect.Play(AnimationName_);

            // One frame is waited so that the Animator has switched to the new state before its
            // normalizedTime is read.
            yield return null;

            // The wait ends when the clip reaches its end, or when the effect object is
            // deactivated elsewhere, which cuts the effect short.
            while (_GameStartEndEfect.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f
                && _GameStartEndEfect.gameObject.activeSelf)
            {
                yield return null;
            }

            ShowEfect_ = false;
            _Header.getRightButton.GetButton.interactable = true;
            _GameStartEndEfect.gameObject.SetActive(false);
        }

        /// <summary>
        /// 終了演出のスプライト受け渡し用
        /// </summary>
        /// <param name="SetSprite_">受け取るスプライト</param>
        public void SetGameEndEfectSprite(Sprite SetSprite_)
        {
            // Null restores the sprite saved in Start, so one effect image can be reused with or
            // without a custom sprite.
            if(SetSprite_ == null)
            {
                _GameEndEfectImage.sprite = DefaultEndEfectSprite_;
            }
            else
            {
                _GameEndEfectImage.sprite = SetSprite_;
            }
        }

        /// <summary>
        /// フェードイン・フェードアウト開始
        /// </summary>
        /// <param name="SetColor_">フェードさせる色</param>
        /// <param name="InTime_">フェードインの時間</param>
        /// <param name="OutTime_">フェードアウトの時間</param>
        public void FlashInOutStart(Color SetColor_, float InTime_ = cFLASHIN_TIME_DEFAULT, float OutTime_ = cFLASHOUT_TIME_DEFAULT)
        {
            // A new flash starts from the beginning: the one in progress is stopped before the new
            // coroutine is stored.
            if (FlashCoroutine_ != null)
            {
                StopCoroutine(FlashCoroutine_);
                FlashCoroutine_ = null;
            }

            // The flag is set here and cleared only at the end of FlashInOut, so it stays true
            // across a restart.
            NowFlashFlag_ = true;
            FlashCoroutine_ = StartCoroutine(FlashInOut(SetColor_, InTime_, OutTime_));
        }

        /// <summary>
        /// フェードイン・フェードアウト処理
        /// </summary>
        /// <param name="SetColor_">フェードさせる色</param>
        /// <param name="InTime_">フェードインの時間</param>
        /// <param name="OutTime_">フェードアウトの時間</param>
        public IEnumerator FlashInOut(Color SetColor_, float InTime_ = cFLASHIN_TIME_DEFAULT, float OutTime_ = cFLASHOUT_TIME_DEFAULT)
        {
            // The fade-in runs to completion before the fade-out begins, both on the same
            // FadeInOut; the defaults give 0.01 s in and 0.1 s out.
            yield return StartCoroutine(SetFlash(SetColor_, InTime_));
            yield return StartCoroutine(FlashOut(SetColor_, OutTime_));

            //コルーチンの終了
            FlashCoroutine_ = null;
            NowFlashFlag_ = false;
        }

        /// <summary>
        /// フラッシュセット
        /// </summary>
        /// <param name="SetColor_">色</param>
        public IEnumerator SetFlash(Color SetColor_, float Time_)
        {
            // The fade object is activated before each half, so the flash works even if the object
            // was left inactive.
            _GameWindowFlash.gameObject.SetActive(true);
            _GameWindowFlash.FadeSetting(false, SetColor_, Time_);
            yield return StartCoroutine(_GameWindowFlash.FadeIn());
        }

        /// <summary>
        /// フラッシュを消していく
        /// </summary>
        /// <param name="SetColor_">色</param>
        /// <param name="Time_">時間</param>
        public IEnumerator FlashOut(Color SetColor_, float Time_)
        {
            _GameWindowFlash.gameObject.SetActive(true);
            // Both halves call FadeSetting with the same color and their own duration; only the
            // choice of FadeIn or FadeOut differs.
            _GameWindowFlash.FadeSetting(false, SetColor_, Time_);
            yield return StartCoroutine(_GameWindowFlash.FadeOut());
        }

    }
}
