/*
 * Forwards the start of a touch to the assigned touch-timing component, then switches the ray
 * manager's loop and 2D flags off; IconWait turns raying back on each round.
 */
using UnityEngine;

namespace MiniGame09
{
	public class MiniGame09_TouchHitObject : Common.HitRayBase
	{
		private MiniGame09_TouchTimingBase TouchTimingBase_;

		public MiniGame09_TouchTimingBase setTouchTimingBase_
		{
			set
			{
				TouchTimingBase_ = value;
			}
		}

		protected override void TouchBegan( Vector3 TouchPosition_, Common.TouchManager.TouchInfo TouchInfo_ )
		{
			TouchTimingBase_.OnTouch( TouchPosition_ );
			_RayManager.setRayLoopFlag_ = false;
			_RayManager.setRayFlag2D_ = false;
		}

	}
}
