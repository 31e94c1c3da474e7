/*
 * Makes a set of renderers blink for a limited time and then leaves them all enabled or all
 * disabled. FlashStart starts a single FlashUpdate coroutine, which toggles every listed renderer
 * once each _FlashWait seconds until SetFlashTime_ seconds have passed. It then sets the renderers
 * to LastActive_, invokes the callback and clears FlashFlag_. PauseFlag_ freezes the clock without
 * stopping the coroutine. FlashStop cancels a run and forces every renderer back on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
	public class ModelFlash : MonoBehaviour
	{
		[SerializeField, Header("点滅時間")]
		private float _FlashTime_;

		[SerializeField, Header("SkinnedMeshRendererのリスト")]
		private List<SkinnedMeshRenderer> _SkinnedMeshRendererList = new List<SkinnedMeshRenderer>();

		[SerializeField, Header("MeshRendererのリスト")]
		private List<MeshRenderer> _MeshRendererList = new List<MeshRenderer>();

		[SerializeField, Header("点滅間隔")]
		private float _FlashWait = 0.1f;

		private bool FlashFlag_;

		private Coroutine FlashCoroutine_;

		private bool LastActive_;

		/// <summary>
		/// Total blink duration for the current run. The coroutine reads it on every loop, so
		/// adding to it while a run is active extends that run.
		/// </summary>
		private float SetFlashTime_;

		private bool PauseFlag_;

		public bool getFlashFlag
		{
			get
			{
				return this.FlashFlag_;
			}
		}

		public bool setPauseFlag_
		{
			set
			{
				this.PauseFlag_ = value;
			}
		}

		public void Init()
		{
			this.FlashStop();
			this.FlashFlag_ = false;
			this.PauseFlag_ = false;
		}

		/// <summary>
		/// A call made while a flash is running only adds FlashTime_ to the remaining duration; its
		/// SetLastActive_ and CallBack_ are ignored. A FlashTime_ of 0 falls back to the inspector
		/// value _FlashTime_.
		/// </summary>
		public void FlashStart(bool SetLastActive_, float FlashTime_, Action CallBack_ = null)
		{
			if (this.FlashFlag_)
			{
				this.SetFlashTime_ += FlashTime_;
				return;
			}
			if (FlashTime_ == 0f)
			{
				this.SetFlashTime_ = this._FlashTime_;
			}
			else
			{
				this.SetFlashTime_ = FlashTime_;
			}
			this.FlashFlag_ = true;
			this.PauseFlag_ = false;
			this.LastActive_ = SetLastActive_;
			if (this.FlashCoroutine_ == null)
			{
				this.FlashCoroutine_ = base.StartCoroutine(this.FlashUpdate(CallBack_));
			}
		}

		private IEnumerator FlashUpdate(Action CallBack_ = null)
		{
			bool NowActive_ = true;
			float CheckFlashTime_ = 0f;
			// Example: with _FlashWait 0.1 and SetFlashTime_ 1.0, the renderers toggle about ten
			// times. Once the total is reached, the inner loop breaks out early and one last
			// toggle still happens before the final state is set.
			while (CheckFlashTime_ < this.SetFlashTime_)
			{
				float WaitTime_ = 0f;
				do
				{
					// While paused, neither timer advances, but the coroutine still yields every
					// frame, so it resumes where it stopped.
					if (!this.PauseFlag_)
					{
						WaitTime_ += Time.deltaTime;
						CheckFlashTime_ += Time.deltaTime;
						if (CheckFlashTime_ >= this.SetFlashTime_)
						{
							break;
						}
					}
					yield return null;
				}
				while (WaitTime_ < this._FlashWait);
				WaitTime_ = 0f;
				for (int i = 0; i < this._SkinnedMeshRendererList.Count; i++)
				{
					if (this._SkinnedMeshRendererList[i] != null)
					{
						this._SkinnedMeshRendererList[i].enabled = !this._SkinnedMeshRendererList[i].enabled;
					}
				}
				for (int j = 0; j < this._MeshRendererList.Count; j++)
				{
					if (this._MeshRendererList[j] != null)
					{
						this._MeshRendererList[j].enabled = !this._MeshRendererList[j].enabled;
					}
				}
				NowActive_ = !NowActive_;
			}
			// Restores every renderer to LastActive_ whatever state the toggling left them in.
			// Null or destroyed entries are skipped, as in the toggle loop.
			for (int i = 0; i < this._SkinnedMeshRendererList.Count; i++)
			{
				if (this._SkinnedMeshRendererList[i] != null)
				{
					this._SkinnedMeshRendererList[i].enabled = this.LastActive_;
				}
			}
			for (int j = 0; j < this._MeshRendererList.Count; j++)
			{
				if (this._MeshRendererList[j] != null)
				{
					this._MeshRendererList[j].enabled = this.LastActive_;
				}
			}
			// The callback only runs when the flash completes on its own. FlashStop ends the
			// coroutine before this point and drops the callback.
			if (CallBack_ != null)
			{
				CallBack_();
				CallBack_ = null;
			}
			this.FlashFlag_ = false;
			this.FlashCoroutine_ = null;
			yield break;
		}

		/// <summary>
		/// Renderers always end up enabled, whatever LastActive_ was.
		/// </summary>
		public void FlashStop()
		{
			if (this.FlashCoroutine_ != null)
			{
				base.StopCoroutine(this.FlashCoroutine_);
				this.FlashCoroutine_ = null;
			}
			this.FlashFlag_ = false;
			for (int i = 0; i < this._SkinnedMeshRendererList.Count; i++)
			{
				if (this._SkinnedMeshRendererList[i] != null)
				{
					this._SkinnedMeshRendererList[i].enabled = true;
				}
			}
			for (int j = 0; j < this._MeshRendererList.Count; j++)
			{
				if (this._MeshRendererList[j] != null)
				{
					this._MeshRendererList[j].enabled = true;
				}
			}
		}
	}
}
