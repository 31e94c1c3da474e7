/*
 * Spawns and tracks model objects by type. Awake turns the serialized ModelList_ into two
 * dictionaries keyed by eMODEL_TYPE: prefab lists and, per type, a list of live instances.
 * ModelObjectCreate instantiates a prefab and appends it. ModelObjectDelete destroys an instance
 * and renumbers the rest, so each live model's isCreateListId_ always equals its position in its
 * list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
	public class ModelObjectManager : MonoBehaviour
	{
		[Serializable]
		public class ModelList
		{
			public List<ModelObjectBase> _ModelObjectBase;

			public ModelObjectBase.eMODEL_TYPE _ModelType = ModelObjectBase.eMODEL_TYPE.NONE;
		}

		[SerializeField, Header("モデルリスト")]
		private List<ModelObjectManager.ModelList> ModelList_;

		private Dictionary<ModelObjectBase.eMODEL_TYPE, List<ModelObjectBase>> ModelDictionary_ = new Dictionary<ModelObjectBase.eMODEL_TYPE, List<ModelObjectBase>>();

		private Dictionary<ModelObjectBase.eMODEL_TYPE, List<ModelObjectBase>> CreateModelDictionary_ = new Dictionary<ModelObjectBase.eMODEL_TYPE, List<ModelObjectBase>>();

		public Dictionary<ModelObjectBase.eMODEL_TYPE, List<ModelObjectBase>> getModelDictionary_
		{
			get
			{
				return this.ModelDictionary_;
			}
		}

		public Dictionary<ModelObjectBase.eMODEL_TYPE, List<ModelObjectBase>> getCreateModelDictionary_
		{
			get
			{
				return this.CreateModelDictionary_;
			}
		}

		/// <summary>
		/// Dictionary.Add throws if two ModelList_ entries share a _ModelType, so each type may
		/// appear only once.
		/// </summary>
		private void Awake()
		{
			for (int i = 0; i < this.ModelList_.Count; i++)
			{
				this.ModelDictionary_.Add(this.ModelList_[i]._ModelType, this.ModelList_[i]._ModelObjectBase);
				this.CreateModelDictionary_.Add(this.ModelList_[i]._ModelType, new List<ModelObjectBase>());
			}
		}

		public ModelObjectBase ModelObjectCreate(ModelObjectBase.eMODEL_TYPE Type_, int ListId_, Vector3 Position_, string FirstAnimation_)
		{
			// The instance is parented under this manager. Its _ModelObject child is then moved to
			// Position_, not the root transform.
			ModelObjectBase modelObjectBase = UnityEngine.Object.Instantiate<ModelObjectBase>(this.ModelDictionary_[Type_][ListId_], base.transform, false);
			modelObjectBase.getModelObject_.transform.position = Position_;
			this.CreateModelDictionary_[Type_].Add(modelObjectBase);
			// The new entry's index is Count - 1 after the append. Example: with two live enemies,
			// the third gets create id 2.
			this.CreateModelDictionary_[Type_][this.CreateModelDictionary_[Type_].Count - 1].Init(ListId_, this.CreateModelDictionary_[Type_].Count - 1, Type_, FirstAnimation_, this);
			return this.CreateModelDictionary_[Type_][this.CreateModelDictionary_[Type_].Count - 1];
		}

		/// <summary>
		/// Does nothing when the type is unknown or ListId_ is not below the list's count.
		/// </summary>
		public void ModelObjectDelete(ModelObjectBase.eMODEL_TYPE Type_, int ListId_)
		{
			if (this.CreateModelDictionary_.ContainsKey(Type_) && this.CreateModelDictionary_[Type_].Count > ListId_)
			{
				UnityEngine.Object.Destroy(this.CreateModelDictionary_[Type_][ListId_].gameObject);
				this.CreateModelDictionary_[Type_][ListId_] = null;
				this.CreateModelDictionary_[Type_].RemoveAt(ListId_);
				// Removal shifts later entries down. Example: deleting index 1 of three moves the
				// old index 2 to 1, and this loop updates its isCreateListId_ to match.
				for (int i = 0; i < this.CreateModelDictionary_[Type_].Count; i++)
				{
					this.CreateModelDictionary_[Type_][i].isCreateListId_ = i;
				}
			}
		}
	}
}
