/*
 * Keeps one persistent manager that moves the game between contents, each of which belongs to one
 * of two scenes. A change runs as one coroutine. It waits for GameManager's initialization and for
 * a scene-side manager to appear in _currentManager. It then plays the current content's out
 * animation, and may fade and uninitialize it. If the target belongs to another scene it loads
 * that scene, then lets the scene manager switch content, unpauses, fades out and initializes the
 * new content. _IsContentChange marks a change in progress; a request that arrives meanwhile is
 * dropped, not queued.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Common;

using GarroRen;

using SelraRia;

using UnityEngine;
using UnityEngine.SceneManagement;

using Debug = UnityEngine.Debug;
using Object = System.Object;

public class ContentsManager : MonoBehaviour
{
    /// シングルトンはここに入れる。
    public static ContentsManager _Instance = null;

    /// <summary>
    /// These values double as scene build indices: GetSceneIdToContent casts them to int for
    /// LoadScene, so Main is index 0 and Game is index 1.
    /// </summary>
    public enum eScene
    {
        Main, // メインゲームシーン
        Game, // 対戦シーン

        None = 999,
    }

    // コンテンツの種類
    public enum eContent
    {
        // メインシーン
        Title,                  // 0
        SubMenu,                // 1
        StageSelect,            // 2
        AchieveAndRanking,            // 3

        // ゲームシーン
        GameStage = 50,        // 対戦ゲーム画面

        None = 999,             // NULL           
    }

    /// <summary>
    /// Content that Start opens with no fade.
    /// </summary>
    [SerializeField]
    private eContent _FirstContets;

    // 現在のコンテンツ
    [HideInInspector]
    public SceneContentBase _currentManager;

    // 変更後のコンテンツ
    [HideInInspector]
    public eContent _nextContents = eContent.None;

    // 初期化処理が終わっているかどうか
    private bool _InitEnd = false;
    // コンテンツ変更中かどうか
    private bool _IsContentChange = false;

    // リソースとして持っているコンテンツ
    private readonly string Main = "Test01";

    /// <summary>
    /// 初期化処理が終わっているか
    /// </summary>
    public bool GetInitEnd
    {
        get { return _InitEnd; }
    }
    /// <summary>
    /// 現在コンテンツ変更中かどうか
    /// </summary>
    public bool GetIsContentChange
    {
        get { return _IsContentChange; }
    }

    //==========================================
    /// <summary>
    /// 始めに実行する処理なのでここでシングルトンを設定する
    /// </summary>
    //==========================================
    private void Awake()
    {
        // A second instance destroys its whole GameObject, so any other components on that object
        // go with it.
        if (_Instance != null)
        {
            // すでに一つできているのなら後から作られた重複防止用
            Destroy(gameObject);
        }
        else
        {
            _Instance = this;

            // シーン遷移してもDestroyしない
            DontDestroyOnLoad(this);
        }
    }

    //==========================================
    /// <summary>
    /// 初回実行
    /// 事前に必要なデータのもろもろを読み込む
    /// </summary>
    //==========================================
    private void Start()
    {
        _IsContentChange = false;

        // _InitEnd is set before the first change starts; the coroutine still waits for
        // GameManager's own flag.
        _InitEnd = true;

        Debug.Log("初期化終了");

        // The first content uses fade type None, so there is no fade and no Uninitialize of the
        // content before it.
        StartCoroutine(ChangeContentCoroutine(_FirstContets, FadeSystem.eFadeType.None));
    }
    //==========================================

    #region // コンテンツの遷移関連

    /// <summary>
    /// 指定したコンテンツに遷移する(これが大本のコルーチン開始処理)
    /// </summary>
    /// <param name="content"></param>
    public void ChangeContent(eContent content)
    {
        // Every change requested from outside fades with TestFade. The coroutine is not returned,
        // so callers poll GetIsContentChange to learn when it ends.
        StartCoroutine(ChangeContentCoroutine(content, FadeSystem.eFadeType.TestFade));
    }

    /// <summary>
    /// 指定したコンテンツに遷移する
    /// </summary>
    private IEnumerator ChangeContentCoroutine(eContent content, FadeSystem.eFadeType fadeType = FadeSystem.eFadeType.None)
    {
        // 初期化終了も行われていないのであれば、ロード待ちを行い何もしない
        while (!GameManager._Instance.GetInitEnd)
        {
            yield return null;
        }

        // カレントコンテンツが設定されていないのなら、マネージャーの設定完了までロード待ちを行う(カレントはコンテンツから設定する)
        while (_currentManager == null)
        {
            yield return null;
        }

        // The flag is checked only after the waits, so two requests made while waiting both get
        // here. The first to arrive runs, and the other ends with no effect.
        if (!_IsContentChange)
        {
            // コンテンツ変更中にする
            _IsContentChange = true;

            // 現在のコンテンツのアウトアニメーション再生
            if (_currentManager != null && _currentManager.GetCurrentContent != null)
            {
                yield return StartCoroutine(_currentManager.GetCurrentContent.ContentsOutAnimation());
            }

            // Noneの場合はエフェクトなしで遷移処理
            if (fadeType != FadeSystem.eFadeType.None)
            {
                // Uninitialize runs only on faded changes, after FadeIn completes; a change with
                // fade type None never calls it.
                yield return FadeSystem.Instance.FadeIn(fadeType, null);

                // コンテンツの終了処理
                if (_currentManager != null && _currentManager.GetCurrentContent != null)
                {
                    yield return StartCoroutine(_currentManager.GetCurrentContent.Uninitialize());
                }
            }

            // 現在のシーンと次に遷移するコンテンツのシーンが違うのであれば、シーンの遷移を行う
            if (_currentManager != null && GetSceneToContent(content) != _currentManager._ThisScene)
            {
                Debug.Log("シーンの遷移を行います。");

                // The target is stored before the load so it is there while the new scene starts
                // up.
                _nextContents = content;
                // Clearing the reference lets the loop below notice when the new scene's manager
                // has set itself.
                _currentManager = null;
                GC.Collect(); // nullに代入しても ManagedHeapは変わらないように見えるので明示的にGC.Collectを呼ぶ

                // Single mode unloads the current scene; this object survives through the
                // DontDestroyOnLoad call in Awake.
                SceneManager.LoadScene(GetSceneIdToContent(content), LoadSceneMode.Single);

                Resources.UnloadUnusedAssets();

                while (_currentManager == null)
                {
                    yield return null;
                }

                // The IEnumerator is yielded directly, without StartCoroutine; Unity runs a
                // yielded enumerator as a nested coroutine and resumes here when it ends.
                yield return _currentManager.Initialize();

                GC.Collect();

                Debug.Log("シーンの遷移完了");
            }
            else
            {
                Debug.Log("コンテンツの変更を行います。");

                // Within the same scene the old content is only hidden here; it was uninitialized
                // earlier only if the change faded.
                if (_currentManager.GetCurrentContent != null)
                {
                    _currentManager.GetCurrentContent.gameObject.SetActive(false);
                }
            }

            // The new content's Initialize below uses whatever GetCurrentContent returns after
            // this call.
            yield return _currentManager.ContentChange(content);

            // ポーズの解除
            PauseManager._Instance._Pausing = false;

            // FadeOut completes before the new content's Initialize starts, so its in animation
            // does not overlap the fade.
            if (fadeType != FadeSystem.eFadeType.None)
            {
                // フェードアウト
                yield return FadeSystem.Instance.FadeOut(fadeType, null);
            }
            yield return _currentManager.GetCurrentContent.Initialize();

            // The flag is cleared only at the end, so if any awaited step never finishes, later
            // requests stay blocked.
            _IsContentChange = false;
        }
    }

    /// <summary>
    /// 引数で指定したコンテンツが、どのシーンに属しているか取得
    /// </summary>
    public eScene GetSceneToContent(eContent content)
    {
        // Unknown contents give eScene.None, so unless a manager reports None as its scene they
        // take the scene-load branch, where GetSceneIdToContent loads Main.
        switch (content)
        {
            case eContent.Title:
            case eContent.SubMenu:
            case eContent.StageSelect:
            case eContent.AchieveAndRanking:
                return eScene.Main;
            case eContent.GameStage:
                return eScene.Game;
            default:
                Debug.Log("指定のコンテンツが見つかりません。");
                return eScene.None;
        }
    }

    /// <summary>
    /// 指定したコンテンツのシーンIDを取得
    /// </summary>
    public int GetSceneIdToContent(eContent content)
    {
        switch (content)
        {
            case eContent.Title:
            case eContent.SubMenu:
            case eContent.StageSelect:
            case eContent.AchieveAndRanking:
                return (int)eScene.Main;
            case eContent.GameStage:
                return (int)eScene.Game;
            // Unlike GetSceneToContent, this falls back to the Main scene's index for unknown
            // contents.
            default:
                Debug.Log("指定のコンテンツが見つかりません。");
                return (int)eScene.Main;
        }
    }

    #endregion //コンテンツの遷移関連

    #region // アニメーション関連

    /// <summary>
    /// Plays a state on layer 0 from its start. With waitEnd it also waits, once per frame, until
    /// the first pass of that state ends.
    /// </summary>
    public IEnumerator AnimationPlay(Animator animator, string animationName, bool waitEnd)
    {
        animator.Play(animationName, 0, 0f);
        if (waitEnd)
        {
            // Play takes effect at the animator's next update; until then the state info is the
            // previous state's, which may have ended already.
            yield return null;
            //アニメーションが再生中かを判定
            while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
            {
                yield return null;
            }
        }
    }

    #endregion //アニメーション関連
}
