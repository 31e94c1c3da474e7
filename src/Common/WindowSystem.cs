/*
 * Shows one pop-up window at a time. Show looks up the window instance by ID in WindowBaseList's
 * dictionary, activates it, runs its WindowSetting and Show sequence, and then hides it again.
 * While a window is open the shared background image catches raycasts, and _WindowShow turns away
 * any further Show calls until the current one finishes. The class also keeps a single persistent
 * instance and records the last window ID shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SelraRia;
using System;

namespace Common
{
    /// <summary>
    /// ウィンドウのシステムクラス
    /// </summary>
    public class WindowSystem : MonoBehaviour
    {
        public static WindowSystem _Instance = null;     // Instance

        /// <summary>
        /// ウィンドウの各リストを保持する為のクラス
        /// </summary>
        [Serializable]
        public class WindowList
        {
            /// <summary>
            /// ウィンドウの固有ID
            /// </summary>
            public eWindowListId _Id;

            /// <summary>
            /// ウィンドウのオブジェクト
            /// </summary>
            public WindowBase _Window;

        }

        /// <summary>
        /// ウィンドウの固有ID
        /// </summary>
        public enum eWindowListId
        {
            TUTORIAL_WINDOW = 0,        //時短ウィンドウ
            SOUND_WINDOW,               //音声設定
            HOMEPAGE_WINDOW,           //ホームページ起動確認
            RANKIN_WINDOW,              //ランクイン表示
            RANKING_WINDOW,             //ランキング表示
            /// <summary>
            /// TEST_WINDOW sits at 999, apart from the others, and is also the value of
            /// LastOpenWindowId_ before any window is shown.
            /// </summary>
            TEST_WINDOW = 999,          //テストウィンドウ
        };

        /// <summary>
        /// ウィンドウの背景のImage
        /// </summary>
        [SerializeField]
        [Header("バックグラウンドオブジェクト")]
        private Image _BackgroundImage;

        /// <summary>
        /// 背景のアニメーター
        /// </summary>
        [SerializeField]
        [Header("バックグラウンドのAnimator")]
        public Animator _BackgroundAnimator;

        /// <summary>
        /// ウィンドウのリストを保持するデータ
        /// </summary>
        [SerializeField]
        [Header("ウィンドウのリスト")]
        private WindowBaseList _WindowBaseList;

        /// <summary>
        /// ウィンドウのキャンバス
        /// </summary>
        [SerializeField]
        [Header("WindowCanvas")]
        private Canvas _WindowCanvas;

        /// <summary>
        /// ウィンドウの表示可否
        /// </summary>
        private bool _WindowShow;

        /// <summary>
        /// 最後に開いたウィンドウ(戻り処理用)
        /// </summary>
        private eWindowListId LastOpenWindowId_ = eWindowListId.TEST_WINDOW;

        /// <summary>
        /// 起動時初期化処理
        /// </summary>
        void Awake()
        {
            if (_Instance != null)
            {
                Destroy(this.gameObject);
            }
            else
            {
                _Instance = this;
                DontDestroyOnLoad(this);
            }
        }

        /// <summary>
        /// ウィンドウの背景のImageを取得する
        /// </summary>
        public Image getBackgroundImage
        {
            get
            {
                return _BackgroundImage;
            }
        }

        /// <summary>
        /// WindowCanvasを取得する
        /// </summary>
        public Canvas getWindowCanvas_
        {
            get
            {
                return _WindowCanvas;
            }
        }

        /// <summary>
        /// ウィンドウを表示するか
        /// </summary>
        public bool GetWindowShow
        {
            get
            {
                return _WindowShow;
            }
        }

        /// <summary>
        /// 戻りウィンドウを
        /// </summary>
        public eWindowListId getLastOpenWindowId_
        {
            get
            {
                return LastOpenWindowId_;
            }
        }

        /// <summary>
        /// ウィンドウ表示
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public IEnumerator Show(eWindowListId id)
        {
            // A call while another window is open returns at once without queuing, so that window
            // is not shown.
            if (!_WindowShow)
            {
                LastOpenWindowId_ = id;
                // The ID must be registered in WindowBaseList's dictionary, which is filled in
                // that component's Start; an unknown ID throws KeyNotFoundException.
                _WindowShow = true;
                //ウィンドウ準備
                GameObject wobj = _WindowBaseList.getWindowsDic_[id].gameObject;
                wobj.SetActive(true);
                WindowBase wBase = wobj.GetComponent<WindowBase>();
                // WindowSetting runs after activation and one frame before the window's Show, so
                // subclasses can prepare content while the window is active.
                wBase.WindowSetting();
                yield return null;

                //背景画像あり
                _BackgroundImage.raycastTarget = true;
                // With the background catching raycasts, clicks don't reach UI behind the window
                // until raycasts are switched off after Show.
                yield return null;

                //ウィンドウシーケンス
                yield return StartCoroutine(wBase.Show());

                //背景画像なし
                _BackgroundImage.raycastTarget = false;

                //ウィンドウ片付け
                wobj.SetActive(false);
                // Cleared only after the window is hidden, so the next Show can start straight
                // away.
                _WindowShow = false;
            }
        }

        /// <summary>
        /// ウィンドウを表示する
        /// </summary>
        public void WindowShow(eWindowListId id)
        {
            // The coroutine runs on this component, and the caller does not wait for the window to
            // close.
            StartCoroutine(Show(id));
        }
    }
}
