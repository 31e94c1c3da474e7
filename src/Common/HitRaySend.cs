/*
 * Forwards each touch phase it receives to another HitRayBase set in the inspector, so a hit on
 * this collider also drives that object's OnTouch and watchdog.
 */
namespace Common
{
    using UnityEngine;
    public class HitRaySend : HitRayBase
    {
        /// <summary>
        /// ヒットしたRay情報を渡すHitRayBase
        /// </summary>
        [SerializeField, Header("ヒットしたRay情報を渡すHitRayBase")]
        private HitRayBase _HitRayBase = null;

        protected override void TouchBegan(Vector3 TouchPosition_, TouchManager.TouchInfo TouchInfo_)
        {
            _HitRayBase.OnTouch(TouchPosition_, TouchInfo_);
        }

        protected override void TouchMoved(Vector3 TouchPosition_, TouchManager.TouchInfo TouchInfo_)
        {
            _HitRayBase.OnTouch(TouchPosition_, TouchInfo_);
        } 
        
        /// <summary>
        /// The watchdog's timed-out Canceled is forwarded too, and the target sees it as an
        /// ordinary Canceled report.
        /// </summary>
        protected override void TouchEnded(Vector3 TouchPosition_, TouchManager.TouchInfo TouchInfo_)
        {
            _HitRayBase.OnTouch(TouchPosition_, TouchInfo_);
        }
    }
}
