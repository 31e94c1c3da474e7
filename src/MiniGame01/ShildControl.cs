/*
 * An item that reacts to a player hit by fading out its mesh while growing it, then deactivates
 * its own GameObject. The stored coroutine makes further hits do nothing while a fade is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame01
{
    public class ShildControl : ItemControl
    {
        [SerializeField]
        [Header("MeshRenderer")]
        private MeshRenderer _Renderer = default;

        [SerializeField]
        [Header("Fade時間")]
        private float FadeSpeed_ = default;

        /// <summary>
        /// Non-null only while FadeOut runs. It is cleared just before the object is deactivated.
        /// </summary>
        private Coroutine    Coroutine_ = null;

        public override void Hit(PlayerControl PlayerControl_)
        {
            if(Coroutine_ != null)
            {
                return;
            }

            //説明の割り込みが必要なのでCoroutineをStartさせる

            Coroutine_ = StartCoroutine(FadeOut());
        }

        private IEnumerator FadeOut()
        {
            // Renderer.material gives this renderer its own material instance, so the fade does
            // not touch other objects sharing the asset.
            var Material_ = _Renderer.material;

            // Each frame lowers alpha and grows every scale axis by deltaTime times FadeSpeed_.
            // With FadeSpeed_ 2 and a starting alpha of 1, the fade takes about half a second and
            // the scale grows by about 1. With FadeSpeed_ 0 the alpha never drops.
            while (Material_.color.a > 0.0f)
            {
                //時間をかけて見えなくする
                Material_.color = new Color(Material_.color.r, Material_.color.g, Material_.color.b, Material_.color.a - Time.deltaTime * FadeSpeed_);

                _Renderer.transform.localScale = new Vector3(
                    _Renderer.transform.localScale.x + Time.deltaTime * FadeSpeed_
                    , _Renderer.transform.localScale.y + Time.deltaTime * FadeSpeed_
                    , _Renderer.transform.localScale.z + Time.deltaTime * FadeSpeed_);

                yield return null;
            }

            Coroutine_ = null;

            //自分を非アクティブにする
            this.gameObject.SetActive(false);
        }
    }
}
