using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Common
{
    /// <summary>
    /// ポーズの管理クラス
    /// Pausing sets Time.timeScale to 0 and stops the registered animators. It also hosts
    /// coroutines that must outlive the object that started them.
    /// </summary>
    public class PauseManager : MonoBehaviour
    {
        /// <summary>
        /// Single instance kept across scene loads; later copies destroy themselves in Awake.
        /// </summary>
        public static PauseManager _Instance = null;

        /// <summary>
        /// ポーズ中かどうか
        /// </summary>
        private bool Pausing_ = false;

        /// <summary>
        /// ポーズ中に止めるアニメーター
        /// </summary>
        private List<Animator> StopAnimatorList_ = new List<Animator>();

        /// <summary>
        /// 止めたアニメーターと止める前の速度
        /// </summary>
        private Dictionary<Animator, float> StoppedSpeed_ = new Dictionary<Animator, float>();

        /// <summary>
        /// ポーズ前のタイムスケール
        /// </summary>
        private float TimeScale_ = 1.0f;

        #region プロパティ

        /// <summary>
        /// ポーズ状態
        /// true: timeScale 0 and the listed animators at speed 0; false puts back what was there.
        /// </summary>
        public bool _Pausing
        {
            get { return Pausing_; }
            set
            {
                if (Pausing_ == value)
                {
                    return;
                }
                Pausing_ = value;

                if (Pausing_)
                {
                    TimeScale_ = Time.timeScale;
                    Time.timeScale = 0.0f;

                    // Destroyed animators stay in the list (nothing removes them), so drop them here.
                    StopAnimatorList_.RemoveAll(a => a == null);
                    foreach (Animator Animator_ in StopAnimatorList_)
                    {
                        if (!StoppedSpeed_.ContainsKey(Animator_))
                        {
                            StoppedSpeed_.Add(Animator_, Animator_.speed);
                            Animator_.speed = 0.0f;
                        }
                    }
                }
                else
                {
                    Time.timeScale = TimeScale_;

                    foreach (KeyValuePair<Animator, float> Stopped_ in StoppedSpeed_)
                    {
                        if (Stopped_.Key != null)
                        {
                            Stopped_.Key.speed = Stopped_.Value;
                        }
                    }
                    StoppedSpeed_.Clear();
                }
            }
        }

        /// <summary>
        /// ポーズ中に止めるアニメーターのリスト
        /// </summary>
        public List<Animator> getStopAnimatorList_
        {
            get { return StopAnimatorList_; }
        }

        #endregion

        private void Awake()
        {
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

        #region コルーチン

        /// <summary>
        /// ポーズ中は進まないコルーチン
        /// Wraps a routine so that no step of it (nested routines included) runs while paused.
        /// </summary>
        /// <param name="Routine_">止めたいコルーチン</param>
        public IEnumerator StartCoroutineForPause(IEnumerator Routine_)
        {
            while (true)
            {
                while (Pausing_)
                {
                    yield return null;
                }

                if (!Routine_.MoveNext())
                {
                    yield break;
                }

                IEnumerator Nested_ = Routine_.Current as IEnumerator;
                yield return Nested_ != null ? StartCoroutineForPause(Nested_) : Routine_.Current;
            }
        }

        /// <summary>
        /// ポーズ中の時間を数えずに指定秒数待つ
        /// </summary>
        /// <param name="Second_">待つ秒数</param>
        /// <param name="EndAction_">待ち終わった時に呼ぶ処理 (may be null)</param>
        public IEnumerator CoroutineWaitForSecond(float Second_, System.Action EndAction_ = null)
        {
            float Count_ = 0.0f;
            while (Count_ < Second_)
            {
                yield return null;
                if (!Pausing_)
                {
                    Count_ += Time.deltaTime;
                }
            }

            if (EndAction_ != null)
            {
                EndAction_();
            }
        }

        /// <summary>
        /// ここで動かしているコルーチンをすべて止める
        /// </summary>
        public void DestroyCoroutine()
        {
            StopAllCoroutines();
        }

        #endregion
    }
}
