/*
 * Gives an enemy a shield. The shield's collider is turned on at each Init and off at knockout,
 * and arrow hits on the body are checked one frame late. After each wait, a character standing
 * strictly between the lane edges may switch to ACTION, play its action animation, and then move
 * again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;

namespace MiniGame04
{
    public class MiniGame04_CharacterShield : MiniGame04_CharacterBase
    {
        /// <summary> 盾オブジェクト /// </summary>
        [SerializeField, Header("盾オブジェクト")]
        private MiniGame04_Shield _Shield = null;

        Coroutine ArrowHitCheckCoroutine_ = null;

        /// <summary>
        /// A hit check still pending from the previous life is stopped so the reused character
        /// starts clean.
        /// </summary>
        public override void Init(int SetCreateListId_, int SetHp_, int SetLaneId_,float SetStageLevelSpeed_, int SetRecoveryTimeVal_, MiniGame04_CharacterManager SetCharacterManager_)
        {
            if (ArrowHitCheckCoroutine_ != null)
            {
                StopCoroutine(ArrowHitCheckCoroutine_);
                ArrowHitCheckCoroutine_ = null;
            }

            _Shield.SetColliderActive(true);

            base.Init(SetCreateListId_, SetHp_, SetLaneId_, SetStageLevelSpeed_, SetRecoveryTimeVal_, SetCharacterManager_);
        }
        protected override void OnTriggerEnterAction(Collider other)
        {
            // Only one contact is checked at a time; other contacts that arrive while a check is
            // pending are ignored.
            if (ArrowHitCheckCoroutine_ == null)
            {
                ArrowHitCheckCoroutine_ = StartCoroutine(ArrowHitCheck(other));
            }
        }

        IEnumerator ArrowHitCheck(Collider other)
        {
            MiniGame04_ArrowBase Arrow_ =other.gameObject.GetComponent<MiniGame04_ArrowBase>();

            // Anything that is not an arrow ends the check at once, so the next contact is checked.
            if (Arrow_ == null) { ArrowHitCheckCoroutine_ = null; yield break; }

            // The one-frame wait lets the arrow's state change first, for example through a shield
            // reflection started in the same frame. Only an arrow still in SHOT reaches the base
            // handler, which also checks the tag and knockout.
            yield return null;

            if (Arrow_.getArrowState_ == MiniGame04_ArrowBase.eArrowState.SHOT)
            {
                base.OnTriggerEnterAction(other);
            }

            ArrowHitCheckCoroutine_ = null;
        }

        /// <summary> 移動 /// </summary>
        protected override IEnumerator Move()
        {
            return base.Move();
        }
        /// <summary> 待ち /// </summary>
        protected override IEnumerator Wait()
        {
            yield return StartCoroutine(base.Wait());
            // ACTION is only possible strictly inside the lane edges, never on or beyond them.
            if (transform.position.x < _MiniGameData._OutPositionX[LaneId_])
            {
                if (transform.position.x > _MiniGameData._OutPositionX[LaneId_] * -1)
                {
                    // Base Wait normally ends in MOVE. WAIT or MOVE here means no hit came during
                    // the wait; the switch then happens at even odds.
                    if (CharacterState_ == eCharacterState.WAIT || CharacterState_ == eCharacterState.MOVE)
                    {
                        if (Random.Range(0, 2) == 0)
                        {
                            CharacterState_ = eCharacterState.ACTION;
                        }
                    }
                }
            }
        }
        /// <summary> 死亡時の動き(回収するまでの待機) /// </summary>
        protected override IEnumerator KnockOut()
        {
            // This method is not an iterator, so the shield collider is turned off as soon as
            // StatusUpdate calls it, before the base knockout runs.
            _Shield.SetColliderActive(false);

            return base.KnockOut();
        }
        /// <summary> キャラクター迎撃中の動き /// </summary>
        protected override IEnumerator Action()
        {
            _CharacterAnimationEvent.FaceTextureSet(0);
            _AnimationManager.AnimationChange("NOZOKU", true, true);
            // The animation plays faster on faster levels, by the same factor used for movement.
            _AnimationManager.AnimationSpeedChange(StageLevelSpeed_);
            StartCoroutine(_AnimationManager.WaitAnimation());

            // Waits while the animation manager's wait flag stays set; a hit or knockout ends the
            // wait early.
            while (_AnimationManager.getWaitEndFlag_ && CharacterState_ == eCharacterState.ACTION)
            {
                yield return null;
            }

            if (CharacterState_ == eCharacterState.ACTION)
            {
                CharacterState_ = eCharacterState.MOVE;
            }
        }
    }
}
