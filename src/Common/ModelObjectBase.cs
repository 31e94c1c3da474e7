/*
 * Base component for spawned player, enemy and boss models. It carries the animation, flashing and
 * constant-speed-move helpers, along with the ids that ModelObjectManager assigns.
 * ModelObjectManager.ModelObjectCreate calls Init immediately after instantiation. Trigger
 * collisions reach subclasses through OnTriggerEnterAction.
 */
using UnityEngine;

namespace Common
{
	public class ModelObjectBase : HitRayBase
	{
		public enum eMODEL_TYPE
		{
			PLAYER = 0,
			ENEMY = 1,
			BOSS = 2,
			NONE = -1
		}

		[SerializeField, Header("アニメーション管理マネージャー")]
		protected AnimationManager2 _AnimationManager;

		[SerializeField, Header("点滅管理クラス")]
		protected ModelFlash _ModelFlash = new ModelFlash();

		[SerializeField, Header("等速移動管理クラス")]
		protected ConstantSpeedMove _ConstantSpeedMove = new ConstantSpeedMove();

		[SerializeField, Header("モデルオブジェクト")]
		protected GameObject _ModelObject;

		[SerializeField, Header("移動速度")]
		protected float _Speed;

		protected ModelObjectManager ModelObjectManager_;

		protected int ModelListId_;

		/// <summary>
		/// Current index in the manager's created list for this type. ModelObjectDelete renumbers
		/// it when an earlier entry is removed, so it differs from ModelListId_, which is the
		/// prefab index.
		/// </summary>
		protected int CreateListId_;

		protected ModelObjectBase.eMODEL_TYPE Type_ = ModelObjectBase.eMODEL_TYPE.NONE;

		public AnimationManager2 getAnimationManager_
		{
			get
			{
				return this._AnimationManager;
			}
		}

		public ModelFlash getModelFlash_
		{
			get
			{
				return this._ModelFlash;
			}
		}

		public ConstantSpeedMove getConstantSpeedMove_
		{
			get
			{
				return this._ConstantSpeedMove;
			}
		}

		public GameObject getModelObject_
		{
			get
			{
				return this._ModelObject;
			}
		}

		public float getSpeed_
		{
			get
			{
				return this._Speed;
			}
		}

		public int getModelListId_
		{
			get
			{
				return this.ModelListId_;
			}
		}

		public int isCreateListId_
		{
			get
			{
				return this.CreateListId_;
			}
			set
			{
				this.CreateListId_ = value;
			}
		}

		/// <summary>
		/// Records identity and owner, starts the first animation, and registers this model's
		/// Animator in the PauseManager list so a pause can halt it. _AnimationManager must already
		/// be assigned.
		/// </summary>
		public virtual void Init(int SetModelListId_, int SetCreateListId_, ModelObjectBase.eMODEL_TYPE SetType_, string FirstPlayAnimation_, ModelObjectManager SetModelObjectManager_)
		{
			this.ModelListId_ = SetModelListId_;
			this.CreateListId_ = SetCreateListId_;
			this.Type_ = SetType_;
			this.ModelObjectManager_ = SetModelObjectManager_;
			this._AnimationManager.AnimationManagerInit(FirstPlayAnimation_);
			PauseManager._Instance.getStopAnimatorList_.Add(this._AnimationManager.isAnimator_);
		}

		private void OnTriggerEnter(Collider collider)
		{
			this.OnTriggerEnterAction(collider);
		}

		/// <summary>
		/// Default reaction only logs both object names; subclasses override this to handle hits.
		/// </summary>
		protected virtual void OnTriggerEnterAction(Collider other)
		{
			Debug.Log(base.gameObject.name + ":衝突:" + other.gameObject.name);
		}
	}
}
