/*
 * Ray-hit base for obstacles. The type is set in the inspector, Init stores the FieldManager for
 * subclasses to use, and PlayHitSe plays two sound effects in order.
 */
using UnityEngine;

using SelraRia;

namespace MiniGame10
{
	public class ObstacleBase : Common.HitRayBase
	{
		[SerializeField, Header("障害物の種類")]
		protected ObstacleManager.ObstacleType _ObstacleType;

		protected FieldManager FieldManager_;
		public ObstacleManager.ObstacleType getObstacleType
		{
			get
			{
				return this._ObstacleType;
			}
		}

		public virtual void Init(FieldManager SetFieldManager_)
		{
			this.FieldManager_ = SetFieldManager_;
		}

		public virtual void PlayHitSe()
		{
			OBVIVEXSoundManager.Instance.PlaySe("andon_se");
			OBVIVEXSoundManager.Instance.PlaySe("miss_se");
		}
	}
}
