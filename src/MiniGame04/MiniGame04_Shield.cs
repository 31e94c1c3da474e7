/*
 * Reflects player arrows that touch the shield collider by starting the arrow's ReflectArrow
 * coroutine on PauseManager's instance. SetColliderActive turns that collider on or off.
 */
using UnityEngine;
using Common;

namespace MiniGame04
{
    public class MiniGame04_Shield : MonoBehaviour
    {
        /// <summary> 当たり判定 /// </summary>
        [SerializeField, Header("Collider")]
        private Collider _Collider = null;

        private void OnTriggerEnter(Collider collider)
        {
            //プレイヤーの矢に当たった時に矢を跳ね返す
            if (collider.CompareTag("Player"))
            {
                MiniGame04_ArrowBase Arrow_ = collider.GetComponent<MiniGame04_ArrowBase>();
                if (Arrow_ != null)
                {
                    PauseManager._Instance.StartCoroutine(Arrow_.ReflectArrow());
                }
            }
        }

        public void SetColliderActive(bool SetFlag_)
        {
            _Collider.enabled = SetFlag_;
        }
    }
}
