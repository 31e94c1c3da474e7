/*
 * Runs one pooled particle instance and hands it back to its ParticleManager pool when it
 * finishes. OnEnable takes the particle system's duration as the lifetime. Update counts elapsed
 * time only for non-looping effects, so a looping effect stays active until ParticleNotActive is
 * called from outside.
 */
using UnityEngine;

namespace Common
{
	public class DestroyParticle : MonoBehaviour
	{
		[SerializeField, Header("ParticleSystem")]
		private ParticleSystem _ParticleSystem;

		[SerializeField, Header("ループフラグ")]
		private bool _LoopFlag;

		private int Id_;

		private int ListNum_;

		private ParticleManager ParticleManager_;

		private float EndTime_;

		private float TimeCount_;

		public int isId_
		{
			get
			{
				return this.Id_;
			}
			set
			{
				this.Id_ = value;
			}
		}

		public int isListNum_
		{
			get
			{
				return this.ListNum_;
			}
			set
			{
				this.ListNum_ = value;
			}
		}

		public ParticleManager setParticleManager_
		{
			set
			{
				this.ParticleManager_ = value;
			}
		}

		public float getEndTime_
		{
			get
			{
				return this.EndTime_;
			}
		}

		/// <summary>
		/// Runs on every activation, so a reused instance restarts its count from zero with the
		/// current duration.
		/// </summary>
		private void OnEnable()
		{
			this.EndTime_ = this._ParticleSystem.duration;
			this.TimeCount_ = 0f;
		}

		private void Update()
		{
			if (!this._LoopFlag)
			{
				this.TimeCount_ += Time.deltaTime;
				if (this.TimeCount_ > this.EndTime_)
				{
					this.TimeCount_ = 0f;
					this.ParticleNotActive();
				}
			}
		}

		/// <summary>
		/// Deactivates the object, appends ListNum_ back onto the manager's free list for Id_, and
		/// reparents it under the manager. ParticleManager_ has to be assigned first; SetParticle
		/// does this before activating the instance.
		/// </summary>
		public void ParticleNotActive()
		{
			base.gameObject.SetActive(false);
			if (this.ParticleManager_.getCreatePossibleList_.ContainsKey(this.Id_))
			{
				this.ParticleManager_.getCreatePossibleList_[this.Id_].Add(this.ListNum_);
				base.gameObject.transform.SetParent(this.ParticleManager_.gameObject.transform, false);
			}
		}
	}
}
