using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame05
{
    /// <summary>
    /// ミニゲーム 05 タッチオブジェクト
    /// </summary>
    public class MiniGame05_TouchObject : Common.HitRayBase
    {
        /// <summary>
        /// 状態
        /// </summary>
        public enum eTouchObjectState:int
        {
            IN    = 0, //登場
            WAIT  = 1, //待機
            TOUCH = 2, //タッチ
            MISS  = 3, //失敗
            END   = 4, //終了
            NONE  = -1
        }

        /// <summary>
        /// このオブジェクトのCollider
        /// </summary>
        [SerializeField,Header("このオブジェクトのCollider")]
        private Collider2D _Collider;
        /// <summary>
        /// このオブジェクトのAnimator
        /// </summary>
        [SerializeField, Header("このオブジェクトのAnimator")]
        private Animator _Animator;
        /// <summary>
        /// 表示させる用のImage
        /// </summary>
        [SerializeField,Header("このオブジェクトのImage")]
        private UnityEngine.UI.Image _Image;

        /// <summary>
        /// 状態
        /// </summary>
        private eTouchObjectState TouchObjectState_ = eTouchObjectState.NONE;
        /// <summary>
        /// タッチオブジェクトレーンの管理クラスを保持
        /// </summary>
        private MiniGame05_TouchObjectLane TouchObjectLane_ = null;
        /// <summary>
        /// 生成時の番号
        /// </summary>
        private int CreateListId_ = 0;

        /// <summary>
        /// 状態の取得
        /// </summary>
        public eTouchObjectState getTouchObjectState_
        {
            get { return TouchObjectState_; }
        }
        /// <summary>
        /// 生成時の番号の取得
        /// </summary>
        public int getListId_
        {
            get { return CreateListId_; }
        }

        /// <summary>
        /// Only IN or WAIT targets react, and the collider is turned off at once, so one target
        /// counts a single time per appearance.
        /// </summary>
        protected override void TouchMoved(Vector3 TouchPosition_, Common.TouchManager.TouchInfo TouchInfo_)
        {
            if (eTouchObjectState.WAIT == TouchObjectState_ || eTouchObjectState.IN == TouchObjectState_)
            {
                _Collider.enabled = false;
                TouchObjectState_ = eTouchObjectState.TOUCH;

                // A target shown without a lane still plays its touch animation but changes no
                // count.
                if (null != TouchObjectLane_)
                {
                    TouchObjectLane_.TouchChildObject();
                }
                _Animator.Play("Touch");
                StartCoroutine(AnimationWaitEnd());
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init(int SetListId_)
        {
            CreateListId_ = SetListId_;
            // Stays untouchable until TouchObjectIn turns the collider on.
            _Collider.enabled = false;
            TouchObjectState_ = eTouchObjectState.NONE;
        }
        /// <summary>
        /// 登場
        /// </summary>
        public IEnumerator TouchObjectIn(MiniGame05_TouchObjectLane SetTouchObjectLane_)
        {
            TouchObjectLane_ = SetTouchObjectLane_;
            gameObject.SetActive(true);
            _Image.enabled = true;
            _Collider.enabled = true;
            TouchObjectState_ = eTouchObjectState.IN;
            _Animator.Play("In");
            // Skips a frame so the animator state info reflects the "In" state just started.
            yield return null;
            // Leaves early if the target is touched during its entry animation.
            while (1.0f > _Animator.GetCurrentAnimatorStateInfo(0).normalizedTime && eTouchObjectState.IN == TouchObjectState_)
            {
                yield return null;
            }
            //Wait中に一番最初にあったタッチオブジェクトのみ
            if (eTouchObjectState.IN == TouchObjectState_)
            {
                TouchObjectState_ = eTouchObjectState.WAIT;
                _Animator.Play("Wait");
            }
        }

        /// <summary>
        /// Activates the target with its image hidden, so it takes its place in the lane before it
        /// appears. A reused target leaves its END state here and counts as not yet shown.
        /// </summary>
        public void TouchObjectInNotView()
        {
            gameObject.SetActive(true);
            _Image.enabled = false;
            TouchObjectState_ = eTouchObjectState.NONE;
        }

        /// <summary>
        /// タッチ失敗
        /// </summary>
        public void TouchMiss()
        {
            _Collider.enabled = false;
            TouchObjectState_ = eTouchObjectState.MISS;
            _Animator.Play("Miss");
            // The state reaches END only after the miss animation, which the lane waits for.
            StartCoroutine(AnimationWaitEnd());
        }
        /// <summary>
        /// アニメション終了待ち
        /// </summary>
        /// <returns></returns>
        private IEnumerator AnimationWaitEnd()
        {
            // Waits a frame so normalizedTime belongs to the newly played animation.
            yield return null;
            while(1.0f > _Animator.GetCurrentAnimatorStateInfo(0).normalizedTime)
            {
                yield return null;
            }
            TouchObjectState_ = eTouchObjectState.END;
        }
    }
}
