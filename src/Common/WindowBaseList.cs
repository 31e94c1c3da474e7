/*
 * In Start, builds one window instance for each entry of the inspector list under _WindowArea,
 * hides it and stores it by ID in a dictionary that WindowSystem uses to show windows. Like the
 * other managers, it keeps a single instance across scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// ウィンドウのリストを持つ為の管理クラス
    /// </summary>
    public class WindowBaseList : MonoBehaviour
    {
        public static WindowBaseList _Instance = null;     // Instance

        /// <summary>
        /// ウィンドウのリスト
        /// </summary>
        [SerializeField]
        private List<WindowSystem.WindowList> _WindowList;

        /// <summary>
        /// ウィンドウの生成場所を持つ
        /// </summary>
        [SerializeField]
        private GameObject _WindowArea;

        /// <summary>
        /// ウィンドウのリスト化したもの
        /// </summary>
        private Dictionary<WindowSystem.eWindowListId, WindowBase> WindowsDic_ = new Dictionary<WindowSystem.eWindowListId, WindowBase>();

        /// <summary>
        /// 起動時初期化処理
        /// </summary>
        void Awake()
        {
            // Only the first instance is kept and reachable through _Instance; later copies
            // destroy their GameObject.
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
        /// ウィンドウのリストを取得する
        /// </summary>
        public Dictionary<WindowSystem.eWindowListId,WindowBase> getWindowsDic_
        {
            get
            {
                return WindowsDic_;
            }
        }

        /// <summary>
        /// ウィンドウのエリアを取得する
        /// </summary>
        public GameObject getWindowArea
        {
            get
            {
                return _WindowArea;
            }
        }

        /// <summary>
        /// 開始処理
        /// </summary>
        void Start()
        {
            foreach (WindowSystem.WindowList data in _WindowList)
            {
                WindowBase wobj = Instantiate(data._Window, _WindowArea.transform, false);
                wobj.gameObject.SetActive(false);
                // Dictionary.Add throws on a repeated ID, so each entry in _WindowList needs its
                // own _Id; the dictionary stays empty until Start has run.
                WindowsDic_.Add(data._Id, wobj);
            }
        }
    }
}
