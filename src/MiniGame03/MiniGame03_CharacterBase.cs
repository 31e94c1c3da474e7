/*
 * Base for the characters: holds HP, a status value and an invincibility flag, and runs attack,
 * damage and knockout as coroutines that switch animations and wait on the animation manager.
 * SetDamage handles hits: it lowers HP, disables the collider, and starts a flash whose callback
 * clears invincibility. It then starts KnockOut at zero HP and Damage otherwise. The wait loops
 * also stop when the status is changed elsewhere.
 */
using System.Collections;
using UnityEngine;
using Common;

namespace MiniGame03
{
    public class MiniGame03_CharacterBase : ModelObjectBase
    {
        /// <summary>
        /// キャラクターのCollider
        /// </summary>
        [SerializeField, Header("Collider")]
        protected Collider _Collider = null;

        [SerializeField, Header("AnimationEvent")]
        protected CharacterAnimationEvent _CharacterAnimationEvent = null;

        /// <summary>
        /// Game03のデータ
        /// </summary>
        [SerializeField, Header("MiniGameData")]
        protected MiniGame03Data _MiniGameData = null;

        /// <summary>
        /// キャラクターのヒットポイント
        /// </summary>
        protected int CharacterHp_ = 0;

        /// <summary>
        /// キャラクターの状態
        /// </summary>
        protected eCHARACTER_STATUS CharacterStatus_ = eCHARACTER_STATUS.NONE;

        /// <summary>
        /// キャラクター状態列挙型
        /// </summary>
        public enum eCHARACTER_STATUS
        {
            STAY,            //待機
            MOVE,            //移動中
            ATACK,           //攻撃動作
            ATACK_AFTER,     //飛ばされた時のダウン移行中
            SPECIAL_ATACK,   //必殺動作
            DAMAGE,          //ダメージ動作
            KNOCKOUT,        //ダウン動作
            REMOVE,          //退場
            GAME_END,        //ゲーム終了
            NONE = -1        //無し
        };

        /// <summary>
        /// CharacterManager
        /// </summary>
        protected MiniGame03_CharacterManager CharacterManager_ = null;

        /// <summary>
        /// 移動量
        /// </summary>
        protected float MoveVolume_;

        /// <summary>
        /// 無敵状態かどうか
        /// </summary>
        protected bool InvisibleFlag_ = false;

        /// <summary>
        /// キャラクターのHPを獲得
        /// </summary>
        /// <returns>数値</returns>
        public int getCharacterHp_ { get { return CharacterHp_; } }

        /// <summary>
        /// キャラクターのステータスの取得・変更のプロパティ
        /// </summary>
        public eCHARACTER_STATUS isCharacterStatus_ { get { return CharacterStatus_; } set { CharacterStatus_ = value; } }

        public bool getInvisibleFlag_ { get { return InvisibleFlag_; } }

        /// <summary>
        /// 攻撃処理
        /// </summary>
        /// <remarks>
        /// 必殺技のように攻撃の仕方が違う場合はこの処理は使わない
        /// </remarks>
        protected virtual IEnumerator Atack()
        {
            // Status is set before the animation starts, so the wait loop below sees ATACK on its
            // first check.
            CharacterStatus_ = eCHARACTER_STATUS.ATACK;

            _AnimationManager.AnimationChange("ATACK", true, true);
            _AnimationManager.AnimationSpeedChange(CharacterManager_.isGameSpeed_);

            StartCoroutine(_AnimationManager.WaitAnimation());

            // The loop ends when the wait flag turns false or the status leaves ATACK, for example
            // when a hit starts Damage, which sets DAMAGE at once.
            while (_AnimationManager.getWaitEndFlag_ && CharacterStatus_ == eCHARACTER_STATUS.ATACK)
            {
                yield return null;
            }
        }

        /// <summary>
        /// ダメージ処理
        /// </summary>
        public virtual void SetDamage()
        {
            // Hits are ignored while invincible or once the character is removed or the game has
            // ended.
            if (InvisibleFlag_) 
                return;

            if (CharacterStatus_ == eCHARACTER_STATUS.REMOVE || CharacterStatus_ == eCHARACTER_STATUS.GAME_END) 
                return;

            _CharacterAnimationEvent.FaceTextureSet(1);

            CharacterHp_--;

            _Collider.enabled = false;

            InvisibleFlag_ = true;

            // Invincibility ends when the flash runs _InvincibleTime and calls this back; KnockOut
            // clears it directly instead.
            System.Action MakeInvisibleFalse = delegate
            {
                InvisibleFlag_ = false;
            };

            _ModelFlash.FlashStart(true, _MiniGameData._InvincibleTime, MakeInvisibleFalse);
                   
            // Example: with HP 1, a hit brings it to 0 and starts KnockOut, not Damage; the <=
            // also sends HP already below zero to KnockOut.
            if (CharacterHp_ <= 0)
            {
                StartCoroutine(KnockOut());
                return;
            }

            StartCoroutine(Damage());
        }

        /// <summary>
        /// ダメージ時の処理
        /// </summary>
        protected virtual IEnumerator Damage()
        {
            CharacterStatus_ = eCHARACTER_STATUS.DAMAGE;

            _AnimationManager.AnimationChange("DAMAGE",false, true);

            // WaitAnimation2 starts one frame after the DAMAGE animation is requested, not in the
            // same frame.
            yield return null;

            StartCoroutine(_AnimationManager.WaitAnimation2());

            while (CharacterStatus_ == eCHARACTER_STATUS.DAMAGE && _AnimationManager.getWaitEndFlag_)
            {
                yield return null;
            }

            _CharacterAnimationEvent.FaceTextureSet(0);

            // Only a damage reaction that ran to its end returns to WAIT and STAY; a status
            // changed meanwhile is left as it is.
            if (CharacterStatus_ == eCHARACTER_STATUS.DAMAGE)
            {
                _AnimationManager.AnimationChange("WAIT", true, true);

                CharacterStatus_ = eCHARACTER_STATUS.STAY;
            }
        }

        /// <summary>
        /// ノックアウト処理
        /// </summary>
        protected virtual IEnumerator KnockOut()
        {
            CharacterStatus_ = eCHARACTER_STATUS.KNOCKOUT;

            _AnimationManager.AnimationChange("KNOCKOUT", false, true);

            // Unlike Damage, this waits for WaitAnimation2 to finish outright, then stops the
            // flash and clears invincibility even if the flash callback has not fired; status
            // stays KNOCKOUT.
            yield return StartCoroutine(_AnimationManager.WaitAnimation2());

            _ModelFlash.FlashStop();

            InvisibleFlag_ = false;

           _CharacterAnimationEvent.FaceTextureSet(0);
        }

        /// <summary>
        /// Hiding the object is the whole default behaviour; derived classes can override it.
        /// </summary>
        protected virtual void ArrivalGoal()
        {
            gameObject.SetActive(false);
        }

    }
}
