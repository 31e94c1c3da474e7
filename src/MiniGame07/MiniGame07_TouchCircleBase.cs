/*
 * Base behaviour for a tappable circle, driven by an Animator and a status. Init stores the
 * manager, plays Start, registers the Animator with the pause manager and sets the start sprites.
 * WaitStart then moves the circle from START to IDLE once the start animation ends. Subclasses
 * override CircleTouch and CircleAtack and change the status and sprites through the protected
 * members.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using UnityEngine;
using Common;

namespace MiniGame07
{
    /// <summary>
    /// サークルベース
    /// </summary>
    public class MiniGame07_TouchCircleBase : MonoBehaviour
    {
        /// <summary>
        /// サークルの種類
        /// </summary>
        public enum CIRCLE_TYPE
        {
            ENEMY_ATACK,
            DUMMY,
            PLAYER_ATACK,
            /// <summary>
            /// NONE is -1, so the listed types are 0 to 2, and a type left unset in the Inspector
            /// stays NONE.
            /// </summary>
            NONE=-1
        }

        /// <summary>
        /// サークルの状態
        /// </summary>
        public enum CIRCLE_STATUS
        {
            IDLE,
            ATACK,
            TOUCH,
            START,
            NONE=-1
        }

        /// <summary>
        /// サークルの画像を差し替えるオブジェクトクラス
        /// </summary>
        [System.Serializable]
        public class ChangeCircleSprite
        {
            [Header("Spriteを差し替えるImageオブジェクト")]
            public Image _ChangeImageObject;
            [Header("開始時の画像")]
            public Sprite _StartSprite;
            [Header("タッチ後の画像")]
            public Sprite _TouchSprite;


        }


        [SerializeField, Header("Animator")]
        protected Animator _Animator;
        [SerializeField, Header("サークルの種類")]
        protected CIRCLE_TYPE _CircleType = CIRCLE_TYPE.NONE;
        //サークルの状態
        protected CIRCLE_STATUS CircleStatus_ = CIRCLE_STATUS.START;
        /// <summary>
        /// Each entry swaps one Image between its start and touch sprites; the list must be
        /// assigned, since both swap loops read its Count.
        /// </summary>
        [SerializeField, Header("画像を差し替えるオブジェクトのリスト")]
        protected List<ChangeCircleSprite> _ChangeSpriteImageList;


        protected int CreateId_;
        /// <summary>
        /// Set in Init; CircleTouch uses it to reach the shown enemy, so Init must run before any
        /// touch.
        /// </summary>
        protected MiniGame07_TouchCircleManager TouchCircleManager_;



        /// <summary>
        /// サークルタイプの獲得
        /// </summary>
        public CIRCLE_TYPE getCircleType_
        {
            get { return _CircleType; }
        }


        /// <summary>
        /// 状態の取得
        /// </summary>
        public CIRCLE_STATUS getCircleStatus_
        {
            get { return CircleStatus_; }
        }


        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="SetCreateId_"></param>
        /// <param name="SetTouchCircleManager_"></param>
        public void Init(int SetCreateId_,MiniGame07_TouchCircleManager SetTouchCircleManager_)
        {
            //CreateIdの格納
            CreateId_ = SetCreateId_;
            // Status returns to START so that WaitStart waits for the new start animation.
            CircleStatus_ = CIRCLE_STATUS.START;
            //TouchCircleManagerの格納
            TouchCircleManager_ = SetTouchCircleManager_;

            _Animator.Play("Start");
            StartCoroutine(WaitStart());
            //PauseCall
            PauseManager._Instance.getStopAnimatorList_.Add(_Animator);

            //リストの長さ分画像を差し替え
            ChangeSpriteStart();
        }

        public virtual IEnumerator WaitStart()
        {
            // Waits until layer 0's normalizedTime reaches 1 or the status leaves START, whichever
            // comes first; afterwards the status changes only if nothing else changed it in the
            // meantime.
            while (_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1 && CircleStatus_ == CIRCLE_STATUS.START)
            {
                yield return null;
            }

            if (CircleStatus_ == CIRCLE_STATUS.START)
            {
                CircleStatus_ = CIRCLE_STATUS.IDLE;
                _Animator.Play("Idle");
            }
        }


        //サークルがタッチされた判定
        public virtual void CircleTouch(Vector3 RayPosition_)
        {
            //スタート状態orタッチ状態ではないとき
            if (CircleStatus_ != CIRCLE_STATUS.TOUCH && CircleStatus_ != CIRCLE_STATUS.START)
            {
                // A particle is spawned for a tap in any status other than TOUCH and START, which
                // here means IDLE or ATACK.
                ParticleManager.Instance_.SetParticle(0
                    , this.transform.position, TouchCircleManager_.getCharacterManager_.getShowEnemy_.gameObject.transform, true);
            }
        }

        //サークルを攻撃へ
        public virtual void CircleAtack()
        {

        }


        /// <summary>
        /// 画像を差し替える( 開始時専用メソッド )
        /// </summary>
        protected void ChangeSpriteStart()
        {
            for (int i = 0;i< _ChangeSpriteImageList.Count; i++)
            {
                //差し替える対象のImageを差し替える
                _ChangeSpriteImageList[i]._ChangeImageObject.sprite = _ChangeSpriteImageList[i]._StartSprite;
            }
        }

        /// <summary>
        /// 画像を差し替える( タッチ時専用メソッド )
        /// </summary>
        protected void ChangeSpriteTouch()
        {
            for (int i = 0; i < _ChangeSpriteImageList.Count; i++)
            {
                //差し替える対象のImageを差し替える
                _ChangeSpriteImageList[i]._ChangeImageObject.sprite = _ChangeSpriteImageList[i]._TouchSprite;
            }
        }

    }
}
