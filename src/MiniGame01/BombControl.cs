/*
 * Bomb item that, when hit while the player's shield flag is set, disables its collider, plays a
 * flash through ModelFlash and hides itself when the flash ends. The flash coroutine runs on
 * PauseManager, and its handle is cleared both when it finishes and in StopFlashCoroutine.
 */
using UnityEngine;
using System.Collections;

namespace MiniGame01
{

    /// <summary>
    /// 爆弾アイテムコントロール
    /// </summary>
    public class BombControl : ItemControl
    {
        [SerializeField, Header("点滅管理クラス")]
        private Common.ModelFlash _ModelFladh;
        [SerializeField, Header("Collider")]
        private Collider _Collider;

        private Coroutine FlashCoroutine_;

        public override void Hit(PlayerControl PlayerControl_)
        {
            if (PlayerControl_.getShieldFlag)
            {
                // Turning the collider off stops further contacts from reaching Hit during the
                // flash; without the shield flag nothing happens here.
                _Collider.enabled = false;

                if (FlashCoroutine_ == null)
                {
                    FlashCoroutine_ = Common.PauseManager._Instance.StartCoroutine(FlashCoroutine());
                }
            }
        }
        private IEnumerator FlashCoroutine()
        {
            _ModelFladh.FlashStart(false, 0f, null);

            // Polled once per frame until ModelFlash reports the flash is over.
            while (_ModelFladh.getFlashFlag)
            {
                yield return null;
            }

            gameObject.SetActive(false);
            FlashCoroutine_ = null;
        }


        /// <summary>
        /// フラッシュ用コルーチンを止める
        /// </summary>
        public void StopFlashCoroutine()
        {
            _ModelFladh.FlashStop();

            if (FlashCoroutine_ != null)
            {
                // Stopped on PauseManager, which started it.
                Common.PauseManager._Instance.StopCoroutine(FlashCoroutine_);
            }
            FlashCoroutine_ = null;
        }
    }

}
