/*
 * Animation-event handlers for the player: they stop the charge particle, enable the attack
 * collider, and show or hide after-image objects. Showing an after-image gives its Animator a new
 * override controller, maps the entry's clip onto Dummy, plays it, and activates the object one
 * frame later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;

namespace MiniGame03
{
    public class MiniGame03_PlayerAnimationEvent : CharacterAnimationEvent
    {
        /// <summary>
        /// 残像AnimationのAnimatorCrossfadeの文字列
        /// </summary>
        const string cAFTER_IMAGE_ANIMATOR_INTEGER = "SpecialAtack";

        /// <summary>
        /// プレイヤー参照
        /// </summary>
        [SerializeField, Header("プレイヤーオブジェクト")]
        MiniGame03_Player _Player = null;

        [SerializeField, Header("残像Animatorオブジェクトリスト")]
        List<MiniGame03_ImageAfterAnimation> _ImageAfterAnimationList;

        [SerializeField, Header("残像AnimatorOverride")]
        AnimatorOverrideController _AfterAnimationOverride = null;

        /// <summary>
        /// 残像Animationの参照クラス
        /// </summary>
        [System.Serializable]
        class MiniGame03_ImageAfterAnimation
        {
            public GameObject _ImageAfterObject = null;
            public Animator _Animator = null;
            public AnimationClip _AnimationClip = null;
        }

        /// <summary>
        /// チャージパーティクルを停止させる
        /// </summary>
        public void ChargeParticleNotActive()
        {
            // Stops the CHAGE particle at index 0 through the shared ParticleManager instance.
            ParticleManager.Instance_.NotActiveParticle((int)MiniGame03_SpecialAtackManager.eSpecialAtaclParticle.CHAGE, 0);
        }

        /// <summary>
        /// 残像Animationをアクティブにする
        /// </summary>
        public void AfterImageActive(int ListNum_)
        {
            // An index at or beyond the list count does nothing.
            if (_ImageAfterAnimationList.Count <= ListNum_)
                return;

            // AnimationをOverrideさせる
            var AnimationOverride = new AnimatorOverrideController(_AfterAnimationOverride);

            _ImageAfterAnimationList[ListNum_]._Animator.runtimeAnimatorController = AnimationOverride;
            // Replaces the clip under the base controller's Dummy slot with this entry's clip.
            AnimationOverride["Dummy"] = _ImageAfterAnimationList[ListNum_]._AnimationClip;

            _ImageAfterAnimationList[ListNum_]._Animator.Play(0);

            StartCoroutine(AfterImageSetActiveCoroutine(ListNum_));
        }

        /// <summary>
        /// 残像Animationをアクティブにするコルーチン
        /// </summary>
        IEnumerator AfterImageSetActiveCoroutine(int ListNum_)
        {
            // 処理を1フレーム遅らせる
            yield return null;

            // The index is not rechecked here; AfterImageActive checked it before starting this
            // coroutine.
            _ImageAfterAnimationList[ListNum_]._ImageAfterObject.SetActive(true);
        }

        /// <summary>
        /// 残像Animationを停止させる
        /// </summary>
        public void AfterImageNotActive(int ListNum_)
        {
            if (_ImageAfterAnimationList.Count <= ListNum_)
                return;

            // Only hides the object; the Animator and its override controller are left as set.
            _ImageAfterAnimationList[ListNum_]._ImageAfterObject.SetActive(false);
        }

        /// <summary>
        /// 攻撃コライダーをオンにする
        /// </summary>
        public void SettingAtackColliderOn()
        {
            _Player.getAtackCollider_.enabled = true;
        }
    }
}
