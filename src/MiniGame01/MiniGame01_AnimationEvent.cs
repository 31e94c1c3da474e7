/*
 * Animation event receiver for the player; SlashObstacle resolves the item stored in isHitBomb_.
 */
using MiniGame01;
using UnityEngine;

namespace MiniGame01
{
    public class MiniGame01_AnimationEvent : Common.CharacterAnimationEvent
    {
        [SerializeField]
        [Header("Player")]
        PlayerControl _PlayerControl = default;

		public void SlashObstacle()
		{
            if (_PlayerControl.isHitBomb_ != null)
            {
                _PlayerControl.isHitBomb_.Hit(_PlayerControl);
            }
            // Cleared after the hit, so a repeated event does nothing.
            _PlayerControl.isHitBomb_ = null;
		}
	}
}
