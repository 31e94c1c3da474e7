/*
 * Relays the attack-decision animation event to the linked enemy's AtackDecision.
 */
using UnityEngine;
using Common;

namespace MiniGame03
{
    public class MiniGame03_EnemyAnimationEvent : CharacterAnimationEvent
    {
        /// <summary>
        /// 敵キャラクター参照
        /// </summary>
        [SerializeField, Header("敵キャラクター")]
        MiniGame03_Enemy _Enemy = null;

        public void AtackDecision()
        {
            // An unassigned _Enemy makes this throw.
            _Enemy.AtackDecision();
        }
    }
}
