/*
 * Object pool for particle effects, kept as a single instance that persists across scenes. Start
 * prewarms each _SetParticleList entry i into _CreateVal inactive DestroyParticle instances and a
 * free list of their indices, both keyed by i. SetParticle takes the first free index and
 * activates that instance. DestroyParticle.ParticleNotActive puts the index back, and
 * ParticleReset rebuilds every pool. Callers identify an instance by the pool id plus the index
 * that SetParticle returned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
	public class ParticleManager : MonoBehaviour
	{
		[Serializable]
		public class CreateParticle
		{
			public DestroyParticle _Particle;

			public int _CreateVal;
		}

		[SerializeField, Header("Particleリスト")]
		private List<ParticleManager.CreateParticle> _SetParticleList;

		private Dictionary<int, List<DestroyParticle>> CreateParticleList_ = new Dictionary<int, List<DestroyParticle>>();

		/// <summary>
		/// Free indices per pool id. SetParticle removes from the front, and returned indices are
		/// appended at the back.
		/// </summary>
		private Dictionary<int, List<int>> CreatePossibleList_ = new Dictionary<int, List<int>>();

		public static ParticleManager Instance_ = null;

		/// <summary>
		/// A second manager destroys its own GameObject, so the first instance stays in Instance_.
		/// </summary>
		private void Awake()
		{
			if (Instance_ != null)
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
			else
			{
				ParticleManager.Instance_ = this;
				UnityEngine.Object.DontDestroyOnLoad(this);
			}
		}

		public Dictionary<int, List<int>> getCreatePossibleList_
		{
			get
			{
				return this.CreatePossibleList_;
			}
		}

		private void Start()
		{
			this.CreateParticleList_ = new Dictionary<int, List<DestroyParticle>>();
			this.CreatePossibleList_ = new Dictionary<int, List<int>>();
			for (int i = 0; i < this._SetParticleList.Count; i++)
			{
				this.CreateParticleList_.Add(i, new List<DestroyParticle>());
				this.CreatePossibleList_.Add(i, new List<int>());
				for (int j = 0; j < this._SetParticleList[i]._CreateVal; j++)
				{
					this.CreateParticleList_[i].Add(UnityEngine.Object.Instantiate<DestroyParticle>(this._SetParticleList[i]._Particle, base.transform, false));
					this.CreateParticleList_[i][j].gameObject.SetActive(false);
					this.CreatePossibleList_[i].Add(j);
				}
			}
		}

		/// <summary>
		/// Returns -1 without spawning when every instance of pool Num_ is in use. Reparenting
		/// passes false, so the instance keeps its local transform under Parent_, and Position_ is
		/// only applied when SetTransform_ is true. The id, index and manager reference are set
		/// before SetActive(true), so the instance can return itself once its lifetime runs out.
		/// </summary>
		public int SetParticle(int Num_, Vector3 Position_, Transform Parent_, bool SetTransform_ = false)
		{
			if (this.CreatePossibleList_[Num_].Count <= 0)
			{
				return -1;
			}
			int ListNum_ = this.CreatePossibleList_[Num_][0];
			this.CreateParticleList_[Num_][ListNum_].gameObject.transform.SetParent(Parent_, false);
			if (SetTransform_)
			{
				this.CreateParticleList_[Num_][ListNum_].transform.position = Position_;
			}
			this.CreateParticleList_[Num_][ListNum_].setParticleManager_ = this;
			this.CreateParticleList_[Num_][ListNum_].isId_ = Num_;
			this.CreateParticleList_[Num_][ListNum_].isListNum_ = ListNum_;
			this.CreateParticleList_[Num_][ListNum_].gameObject.SetActive(true);
			this.CreatePossibleList_[Num_].RemoveAt(0);
			return ListNum_;
		}

		/// <summary>
		/// Returns null for an unknown pool id or an index past the pool's size. The instance may
		/// be active or idle.
		/// </summary>
		public DestroyParticle GetParticle(int Id_, int ListNum_)
		{
			if (!this.CreateParticleList_.ContainsKey(Id_))
			{
				return null;
			}
			if (this.CreateParticleList_[Id_].Count <= ListNum_)
			{
				return null;
			}
			return this.CreateParticleList_[Id_][ListNum_];
		}

		public void NotActiveParticle(int Id_, int ListNum_)
		{
			this.CreateParticleList_[Id_][ListNum_].ParticleNotActive();
		}

		/// <summary>
		/// Returns every instance to its pool and rebuilds the free lists in index order. A
		/// destroyed entry (one that went with the object it was parented to) is not marked free.
		/// </summary>
		public void ParticleReset()
		{
			List<int> IdList_ = new List<int>(this.CreateParticleList_.Keys);
			for (int i = 0; i < IdList_.Count; i++)
			{
				// Entries that went with the object they were parented to compare equal to null in
				// Unity and are skipped. Their indices are not marked free.
				if (this.CreateParticleList_.ContainsKey(IdList_[i]))
				{
					this.CreatePossibleList_[IdList_[i]] = new List<int>();
					for (int j = 0; j < this.CreateParticleList_[IdList_[i]].Count; j++)
					{
						if (this.CreateParticleList_[IdList_[i]][j] != null)
						{
							this.CreateParticleList_[IdList_[i]][j].gameObject.SetActive(false);
							this.CreateParticleList_[IdList_[i]][j].gameObject.transform.SetParent(base.transform, false);
							this.CreatePossibleList_[IdList_[i]].Add(j);
						}
					}
				}
			}
		}
	}
}
