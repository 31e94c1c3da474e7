using UnityEngine;

namespace Common
{
    /// <summary>
    /// タッチ情報の管理クラス
    /// Reads Unity's Input once a frame (touches, else the left mouse button as finger 0) into
    /// getTouchInfo. Positions are screen pixels.
    /// The state is refreshed in Update and also on first read in a frame, so readers see this
    /// frame's input whatever order the scripts run in.
    /// </summary>
    public class TouchManager : MonoBehaviour
    {
        /// <summary>
        /// Single instance kept across scene loads; later copies destroy themselves in Awake.
        /// </summary>
        public static TouchManager Instance = null;

        /// <summary>
        /// 取得するタッチの最大数
        /// </summary>
        public const int cTOUCH_MAX = 5;

        /// <summary>
        /// タッチの状態 (the order of Unity's TouchPhase, plus None for no touch)
        /// </summary>
        public enum TouchInfo
        {
            Began = 0,
            Moved,
            Stationary,
            Ended,
            Canceled,
            None,
        }

        /// <summary>
        /// 指一本分のタッチ情報
        /// </summary>
        public class TouchData
        {
            /// <summary>
            /// タッチの状態
            /// </summary>
            public TouchInfo TouchInfo_ = TouchInfo.None;

            /// <summary>
            /// タッチし始めた座標
            /// </summary>
            public Vector3 startPos;

            /// <summary>
            /// 現在の座標
            /// </summary>
            public Vector3 movedPos;
        }

        /// <summary>
        /// タッチ情報 (index 0 is the first finger)
        /// </summary>
        private TouchData[] TouchList_ = null;

        /// <summary>
        /// 最後に読み込んだフレーム
        /// </summary>
        private int ReadFrame_ = -1;

        /// <summary>
        /// 今フレームのタッチ情報
        /// </summary>
        public TouchData[] getTouchInfo
        {
            get
            {
                ReadInput();
                return TouchList_;
            }
        }

        private void Awake()
        {
            if (Instance != null)
            {
                // すでに一つできているのなら後から作られた重複防止用
                Destroy(gameObject);
            }
            else
            {
                Instance = this;

                // シーン遷移してもDestroyしない
                DontDestroyOnLoad(this);
            }
        }

        private void Update()
        {
            ReadInput();
        }

        /// <summary>
        /// 入力を読み込む (once per frame)
        /// </summary>
        private void ReadInput()
        {
            if (TouchList_ == null)
            {
                TouchList_ = new TouchData[cTOUCH_MAX];
                for (int i = 0; i < cTOUCH_MAX; i++)
                {
                    TouchList_[i] = new TouchData();
                }
            }

            if (ReadFrame_ == Time.frameCount)
            {
                return;
            }
            ReadFrame_ = Time.frameCount;

            if (Input.touchCount > 0)
            {
                for (int i = 0; i < cTOUCH_MAX; i++)
                {
                    if (i < Input.touchCount)
                    {
                        Touch Touch_ = Input.GetTouch(i);
                        // TouchInfo follows TouchPhase's values.
                        SetTouch(i, (TouchInfo)Touch_.phase, new Vector3(Touch_.position.x, Touch_.position.y, 0.0f));
                    }
                    else
                    {
                        TouchList_[i].TouchInfo_ = TouchInfo.None;
                    }
                }
                return;
            }

            // マウス (finger 0 only)
            Vector3 MousePos_ = Input.mousePosition;
            if (Input.GetMouseButtonDown(0))
            {
                SetTouch(0, TouchInfo.Began, MousePos_);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                SetTouch(0, TouchInfo.Ended, MousePos_);
            }
            else if (Input.GetMouseButton(0))
            {
                SetTouch(0, (MousePos_ == TouchList_[0].movedPos) ? TouchInfo.Stationary : TouchInfo.Moved, MousePos_);
            }
            else
            {
                TouchList_[0].TouchInfo_ = TouchInfo.None;
            }
            for (int i = 1; i < cTOUCH_MAX; i++)
            {
                TouchList_[i].TouchInfo_ = TouchInfo.None;
            }
        }

        /// <summary>
        /// タッチ情報を設定
        /// </summary>
        private void SetTouch(int Index_, TouchInfo Info_, Vector3 Position_)
        {
            if (Info_ == TouchInfo.Began)
            {
                TouchList_[Index_].startPos = Position_;
            }
            TouchList_[Index_].TouchInfo_ = Info_;
            TouchList_[Index_].movedPos = Position_;
        }
    }
}
