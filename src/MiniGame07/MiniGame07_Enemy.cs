/*
 * Enemy character that side-steps toward targets while facing the camera. It opens an attack
 * window with a randomly chosen single or multi attack, then plays that attack. During the window,
 * touches cost it HP and knock it back in z. The manager starts these coroutines and keeps the
 * step and attack-wait handles here; StepMove and NockBack clear their own handles when they end.
 * Damage textures are swapped on every listed mesh and restored on attack and at the end of a
 * knockback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;

namespace MiniGame07
{
	/// <summary>
	/// エネミー
	/// </summary>
	public class MiniGame07_Enemy : MiniGame07_CharacterBase
	{
		/// <summary>
		/// One swappable material slot: _MeshRenderer is used when set, otherwise
		/// _SkinnedMeshRenderer. _TextureList needs entries for the indices DamageTexture is called
		/// with, 0 and 1.
		/// </summary>
		[System.Serializable]
		public class MiniGame07_EnemyMesh
		{
			public SkinnedMeshRenderer _SkinnedMeshRenderer; // 表情を変えるSkinnedMeshRenderer
			public MeshRenderer _MeshRenderer; 
			public int _MaterialNum; // 変更するMaterial番号
			public List<Texture2D> _TextureList; // Textureリスト
		}

		//ノックバック値
		private const float cNOCKBACK_VAL = 0.5f;
		//ノックバックにかかる時間
		private const float cNOCKBACK_TIME = 0.1f;

		[SerializeField]
		private CharacterAnimationEvent _AnimationEvent;
		[SerializeField]
		private List<MiniGame07_EnemyMesh> _EnemyMeshList;
		//攻撃量
		private int AtackVolume_ = 0;

		//攻撃待機コルーチン
		private Coroutine AtackWait_;

		//ノックバック中のコルーチン
		private Coroutine NockBackCoroutine_;
		//移動中のコルーチン
		private Coroutine StepCoroutine_;
		//初期Position.z位置
		private float PositionZ_;

		public int isAtackVolume_
		{
			get{ return this.AtackVolume_;}
			set{ this.AtackVolume_ = value;}
		}
		public Coroutine isAtackWait_
		{
			get{ return this.AtackWait_;}
			set{ this.AtackWait_ = value;}
		}
		public Coroutine isStepCoroutine_
		{
			get{ return this.StepCoroutine_;}
			set{ this.StepCoroutine_ = value;}
		}
		//タッチされたらHPが減って、ノックバックする
		public void ObjectTouch(Vector3 TouchPosition_)
		{
			//プレイヤーからのダメージ
			if(this.CharacterStatus_ == eCHARACTER_STATUS.ATACK_WAIT &&!this.CharacterManager_.getShowPlayer_.isDefenceFlag_)
			{
				// A touch counts only while the attack window is open and the player is not
				// defending. Each counted touch adds one to the player's attack count and removes
				// one HP, so an enemy with 3 HP falls on the third touch.
				this.CharacterManager_.getShowPlayer_.isAtackVal_++;
				Hp_--;
				this.CharacterManager_.getHpManager.SetHpGauge ((int)MniGame07_HpManager.eHP_TYPE.ENEMEY_HP,Hp_);
				//Enemyのゲーム終了
				if (Hp_ <= 0) {
					//攻撃待機終了
					this.CharacterManager_.setAtackWaitFlag_ =false;
					// Clearing the manager's flag ends its attack-wait loop; the knockback is cut
					// short with z restored before the status becomes GAME_END.
					StopNockBack();
					CharacterStatus_ = eCHARACTER_STATUS.GAME_END;
					this.CharacterManager_.getGameStageContent_.setGameMainFlag_ = false;
				} else {
					//今のノックバック停止させる
					if(this.NockBackCoroutine_ != null)
					{
						// The running knockback is stopped first, which snaps z back to its
						// recorded start, so repeated touches never push the enemy beyond one
						// knockback distance.
						StopNockBack ();
					}
					NockBackCoroutine_ = StartCoroutine (NockBack ());
				}
			}
		}

		//行動
		public IEnumerator StepMove(Vector3 Position_)
		{
			// The step ends only when the mover reports arrival through the callback and the move
			// animation's wait flag has dropped. Until then the enemy turns each frame toward the
			// main camera's x and z at height 0.
			bool MoveEndflag = false;
			//コールバック
			System.Action CallBack_ = () => {
				MoveEndflag = true;
			};
			this._ConstantSpeedMove.TargetMoveForTimeStart (Position_, this._Speed, false,true,CallBack_);
			CharacterStatus_ = eCHARACTER_STATUS.MOVE;
			this._AnimationManager.AnimationChange (STRING_CONST.MINIGAME07.ENEMY_ANIM.MOVE, true);
			StartCoroutine(this._AnimationManager.WaitAnimation ());
			while (this._AnimationManager.getWaitEndFlag_ ||!MoveEndflag) {
				//カメラの方を向く
				this.transform.LookAt (new Vector3 (Camera.main.transform.position.x,0,Camera.main.transform.position.z));
				yield return null;
			}
			// The mover is stopped and StepCoroutine_ cleared, so the manager's Uninitialize finds
			// no step to stop.
			this._ConstantSpeedMove.TargetMoveStop();
			CharacterStatus_ = eCHARACTER_STATUS.STAY;
			StepCoroutine_ = null;
		}

		//攻撃待機
		public IEnumerator AtackWait(int ManyAtackParcent_)
		{
			// The status is set first so touches count from the start of the window. A roll from 0
			// to 99 below the given percent selects the multi attack, so 30 gives a 30% chance.
			CharacterStatus_ = eCHARACTER_STATUS.ATACK_WAIT;
			int AtackParcent_ = UnityEngine.Random.Range (0,100);

			//多段攻撃
			if (AtackParcent_ < ManyAtackParcent_) 
			{
				AtackType_ = MiniGame07_CharacterBase.eATACK_TYPE.MANY_ATACK;
			} else 
			{
				AtackType_ = MiniGame07_CharacterBase.eATACK_TYPE.ONE_ATACK;
			}

			this._AnimationManager.AnimationChange (STRING_CONST.MINIGAME07.ENEMY_ANIM.ATACK_WAIT, true);
			StartCoroutine (this._AnimationManager.WaitAnimation ());
			while (this._AnimationManager.getWaitEndFlag_) {
				yield return null;
			}
			//攻撃したかったら
			if (CharacterStatus_ == eCHARACTER_STATUS.ATACK_WAIT) {
				// The looping animation starts only if the status is still ATACK_WAIT after the
				// entry animation; a defeat or a resolved attack changes it first.
				this._AnimationManager.AnimationChange (STRING_CONST.MINIGAME07.ENEMY_ANIM.ATACK_WAITLOOP, true);
			}

		}
		//攻撃
		public IEnumerator Atack()
		{	
			// Textures and face are reset first, because StopNockBack leaves the damage texture in
			// place.
			DamageTexture (0);
			this._AnimationEvent.FaceTextureSet (0);
			switch(this.AtackType_)
			{
			case MiniGame07_CharacterBase.eATACK_TYPE.ONE_ATACK:
				this._AnimationManager.AnimationChange (STRING_CONST.MINIGAME07.ENEMY_ANIM.ATACK, false);
				break;
			case MiniGame07_CharacterBase.eATACK_TYPE.MANY_ATACK:
				this._AnimationManager.AnimationChange (STRING_CONST.MINIGAME07.ENEMY_ANIM.MANY_ATACK,false);
				break;
			default:
				break;
			}
			yield return PauseManager._Instance.StartCoroutine (this._AnimationManager.WaitAnimation ());
		}

		//ノックバック
		public IEnumerator NockBack()
		{
			//ポジションZ取得
			PositionZ_ = this.transform.position.z;
			// PositionZ_ is recorded before moving so both the return leg and StopNockBack can
			// restore it: from z 2 the enemy goes to 2.5 in 0.1 s and back to 2 in another 0.1 s.
			bool MoveEndflag = false;
			//コールバック
			System.Action CallBack_ = () => {
				MoveEndflag = true;
			};
			this._AnimationManager.AnimationChange (STRING_CONST.MINIGAME07.ENEMY_ANIM.DAMAGE, false);
			DamageTexture(1);
			this._ConstantSpeedMove.TargetMoveForTimeStart (new Vector3(this.transform.position.x,this.transform.position.y,this.transform.position.z + cNOCKBACK_VAL), cNOCKBACK_TIME, false,true,CallBack_);
			yield return null;
			while(!MoveEndflag)
			{
				yield return null;
			}

			// Both legs share one callback, so the flag is reset before the return move starts.
			MoveEndflag = false;
			this._ConstantSpeedMove.TargetMoveForTimeStart (new Vector3(this.transform.position.x,this.transform.position.y,PositionZ_), cNOCKBACK_TIME, false,true,CallBack_);
			while(!MoveEndflag)
			{
				yield return null;
			}
			// The damage texture is shown for the whole knockback.
			DamageTexture(0);
			this._AnimationEvent.FaceTextureSet (0);
			// A null handle marks that no knockback is running, which ObjectTouch and StopNockBack
			// test.
			NockBackCoroutine_ = null;
		}

		/// <summary>
		/// ノックバックを中止する
		/// </summary>
		public void StopNockBack()
		{
			if (NockBackCoroutine_ != null) {
				// Does nothing when no knockback runs. Otherwise it stops both the mover and the
				// coroutine and snaps z to the value NockBack recorded, leaving the textures as
				// they are.
				_ConstantSpeedMove.TargetMoveStop ();
				StopCoroutine (NockBackCoroutine_);
				NockBackCoroutine_ = null;
				this.transform.position = new Vector3 (this.transform.position.x, this.transform.position.y, PositionZ_);
			}
		}

		/// <summary>
		/// ダメージ時のテクスチャ変える処
		/// </summary>
		/// <param name="SetTextureNum_">設定するテクスチャナンバー</param>
		public void DamageTexture(int SetTextureNum_)
		{
			// Every entry must hold a texture at SetTextureNum_ and a material at _MaterialNum.
			// Renderer.materials returns the renderer's own material instances, so the change
			// affects only this enemy.
			for (int i = 0; i < this._EnemyMeshList.Count; i++) {
				if (this._EnemyMeshList[i]._MeshRenderer != null) {
					int MaterialNum_ = this._EnemyMeshList [i]._MaterialNum;
					this._EnemyMeshList[i]._MeshRenderer.materials[MaterialNum_].mainTexture = _EnemyMeshList[i]._TextureList[SetTextureNum_];
				} else {
					int MaterialNum_ = this._EnemyMeshList [i]._MaterialNum;
					this._EnemyMeshList[i]._SkinnedMeshRenderer.materials[MaterialNum_].mainTexture = _EnemyMeshList[i]._TextureList[SetTextureNum_];

				}
			}
		}
	}
}
