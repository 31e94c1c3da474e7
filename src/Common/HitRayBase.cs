/*
 * Turns per-frame touch reports for an object into began, moved and ended hooks for subclasses.
 * RayManager calls OnTouch on the HitRayBase of each collider its rays hit, passing touch 0's
 * phase. A Began starts a watchdog coroutine that shares HitFlag_ with OnTouch: each report sets
 * the flag and the watchdog clears it. When reports stop, as when the finger leaves the collider,
 * the watchdog calls TouchEnded with Canceled. A real Ended or Canceled stops the watchdog first.
 */
namespace Common
{
    using System.Collections;
    using UnityEngine;

    public class HitRayBase : MonoBehaviour
    {
        /// <summary>
        /// 子が持っているRayManagerのスクリプト
        /// </summary>
        [SerializeField, Header("Ray管理マネージャー")]
        protected RayManager _RayManager = null;

        /// <summary>
        /// 子のどこかをヒットしているかどうか
        /// </summary>
        protected bool HitFlag_ = false;

        /// <summary>
        /// ヒットしているかを確認するコルーチン
        /// </summary>
        protected Coroutine HitCheckCoroutine_ = null;

        /// <summary>
        /// Rayの状態によって処理を振り分ける
        /// </summary>
        /// <param name="TouchPosition_">タッチ座標</param>
        /// <param name="TouchInfo_">タッチ状態</param>
        public virtual void OnTouch(Vector3 TouchPosition_, TouchManager.TouchInfo TouchInfo_)
        {
            HitFlag_ = true;

            switch (TouchInfo_)
            {
                case TouchManager.TouchInfo.Began:
                    // Only a Began starts the watchdog. A touch that begins elsewhere and slides
                    // onto the collider reaches TouchMoved with no watchdog running, so no
                    // timed-out end is raised for it.
                    if (HitCheckCoroutine_ == null)
                    {
                        HitCheckCoroutine_ = StartCoroutine(CheckHitCoroutine());
                    }
                    this.TouchBegan(TouchPosition_, TouchInfo_);
                    break;
                case TouchManager.TouchInfo.Moved:
                case TouchManager.TouchInfo.Stationary:
                    this.TouchMoved(TouchPosition_, TouchInfo_);
                    break;
                case TouchManager.TouchInfo.Ended:
                case TouchManager.TouchInfo.Canceled:
                    // The flag is reset only when a watchdog was running, but TouchEnded is called
                    // either way.
                    if (HitCheckCoroutine_ != null)
                    {
                        StopCoroutine(HitCheckCoroutine_);
                        HitCheckCoroutine_ = null;
                        HitFlag_ = false;
                    }
                    this.TouchEnded(TouchPosition_, TouchInfo_);
                    break;
            }
        }

        protected virtual void TouchBegan(Vector3 TouchPosition_, TouchManager.TouchInfo TouchInfo_)
        {

        }

        protected virtual void TouchMoved(Vector3 TouchPosition_, TouchManager.TouchInfo TouchInfo_)
        {

        }

        protected virtual void TouchEnded(Vector3 TouchPosition_, TouchManager.TouchInfo TouchInfo_)
        {

        }

        /// <summary>
        /// 下記に対してTouchEndedを呼ぶ
        /// ・ヒットを取れていない
        /// ・コライダーから指が離れているのにまだタッチしている
        /// </summary>
        /// <returns></returns>
        protected IEnumerator CheckHitCoroutine()
        {
            while (HitFlag_)
            {
                HitFlag_ = false;
                // Two frames pass per check, so a single frame without a hit report does not end
                // the touch.
                yield return null;
                yield return null;
            }
            HitCheckCoroutine_ = null;
            TouchEnded(TouchManager.Instance.getTouchInfo[0].movedPos, TouchManager.TouchInfo.Canceled);
        }
    }
}
