/*
 * Runs one enemy encounter. It creates the player once and a fresh enemy for each stage level,
 * taking the enemy's stats from the stage sheet. It then drives the enemy through three coroutine
 * phases: random side-steps (MoveAction), an attack window with touch circles (AtackWait) and the
 * resolved hit or miss (AtackAction). EndCharacter plays the result. NowPosition_ links the
 * enemy's side to the player touch circle parent used for circles and particles. AtackWaitFlag_ is
 * shared with the enemy, which clears it early when its HP runs out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;

namespace MiniGame07
{
	/// <summary>
	/// キャラクターマネージャー
	/// </summary>
	public class MiniGame07_CharacterManager : MonoBehaviour
	{
		//敵攻撃待ち時間
		private const float cACTION_START_WAIT = 2f;
		//1フレーム移動しない確立の最大数
		private const int cMOVE_MAX = 4;
		//1フレーム移動しない確立のの最小数
		private const int cMOVE_LOWEST = 0;
		//移動後の次の移動の時間最大
		private const float cMOVE_INTERVAL_MAX = 0.5f;
		//移動後の次の移動の時間最小
		private const float cMOVE_INTERVAL_LOWEST = 0f;
		//移動距離
		private const int cMOVE_DISTANCE = 3;

		[SerializeField,Header("3Dモデル管理マネージャー")]
		private ModelObjectManager _ModelObjectManager;
		[SerializeField,Header("タッチサークル管理マネージャー")]
		private MiniGame07_TouchCircleManager _TouchCircleManager;
		[SerializeField,Header("ゲームステージContent")]
		private MiniGame07_GameStage _GameStageContent;
		[SerializeField,Header("HP管理マネージャー")]
		private MniGame07_HpManager _HpManager;
		[SerializeField,Header("Ray管理マネージャー")]
		private MiniGame07_RayManager _RayManager;
		[SerializeField,Header("サークルカメラ")]
		private Camera _CircleCamra;
		
		/// <summary>
		/// The player survives across CharacterInit calls and is rebuilt only after Uninitialize
		/// nulls it; the enemy is replaced on every CharacterInit.
		/// </summary>
		private MiniGame07_Player ShowPlayer_;
		private MiniGame07_Enemy ShowEnemy_;

		//敵現在のポジション
		private CommonDefine.eDIR NowPosition_ = CommonDefine.eDIR.CENTER;

		//多段攻撃の確率
		private int ManyAtackParcent_ = 30;

		//攻撃対象が来ているかのフラグ
		private bool AtackWaitFlag_;

		public MiniGame07_GameStage getGameStageContent_
		{
			get{ return this._GameStageContent;}
		}
		public MniGame07_HpManager getHpManager
		{
			get{ return this._HpManager;}
		}
		public MiniGame07_Player getShowPlayer_
		{
			get{ return this.ShowPlayer_;}
		}
		public MiniGame07_Enemy getShowEnemy_
		{
			get{ return this.ShowEnemy_;}
		}
		/// <summary>
		/// Write-only, so the enemy can end AtackWait's polling loop early; clearing it makes that
		/// loop exit on its next frame.
		/// </summary>
		public bool setAtackWaitFlag_
		{
			set{ this.AtackWaitFlag_ = value;}
		}
		/// <summary>
		/// キャラクターの初期化
		/// </summary>
		public void CharacterInit()
		{
			//プレイヤー作成
			if (this.ShowPlayer_ == null) {
				// The player is placed at the position of the first registered player model and
				// starts idling. Its HP comes from the fixed player constant, and the gauge is
				// initialised to match.
				this.ShowPlayer_ = this._ModelObjectManager.ModelObjectCreate (ModelObjectBase.eMODEL_TYPE.PLAYER,0, this._ModelObjectManager.getModelDictionary_[ModelObjectBase.eMODEL_TYPE.PLAYER][0].transform.position,STRING_CONST.MINIGAME07.PLAYER_ANIM.IDLE) as MiniGame07_Player;
				this.ShowPlayer_.isHp_ = MiniGame07_Player.cMINIGAME07_PLAYER_HP;
				this._HpManager.GaugeInit ((int)MniGame07_HpManager.eHP_TYPE.PLAYER_HP,this.ShowPlayer_.isHp_);
				this.ShowPlayer_.isCharacterManager_ = this;
			}

			//敵作成
			if(this.ShowEnemy_ != null)
			{
				// Any previous enemy is destroyed before the stage's enemy is created, so only one
				// enemy exists at a time.
				Destroy(this.ShowEnemy_.gameObject);
				this.ShowEnemy_ = null;	
			}
			// The enemy id, HP and attack value all come from the same row of the first sheet,
			// indexed by the current stage level; that level must lie inside the list.
			int EnemyId = this._GameStageContent.getStageLevelData.sheets [0].list [this._GameStageContent.getNowStageLevel_].EnemyId_;
			Debug.Log (this._GameStageContent.getNowStageLevel_ + ":" + EnemyId);
			this.ShowEnemy_ = this._ModelObjectManager.ModelObjectCreate (ModelObjectBase.eMODEL_TYPE.ENEMY, EnemyId, Vector3.zero, STRING_CONST.MINIGAME07.ENEMY_ANIM.STAY) as MiniGame07_Enemy;
			// Position and the attack-wait flag are reset because the new enemy starts at the
			// origin in the centre, with no attack window open.
			this.NowPosition_ = CommonDefine.eDIR.CENTER;
			this.AtackWaitFlag_ = false;

			this.ShowEnemy_.isCharacterManager_ = this;
			this.ShowEnemy_.isHp_ = this._GameStageContent.getStageLevelData.sheets [0].list [this._GameStageContent.getNowStageLevel_].EnemyHp_;
			this._HpManager.GaugeInit ((int)MniGame07_HpManager.eHP_TYPE.ENEMEY_HP,this.ShowEnemy_.isHp_);
			this.ShowEnemy_.isAtackVolume_ = this._GameStageContent.getStageLevelData.sheets [0].list [this._GameStageContent.getNowStageLevel_].EnemyAtack_;
			// Ray handling starts last, after both characters and both gauges are ready.
			this._RayManager.StartRay ();
		}

		//行動
		public IEnumerator MoveAction()
		{
			//タイミングアクションまで少し待つ
			this.ShowEnemy_.getAnimationManager_.AnimationChange (STRING_CONST.MINIGAME07.ENEMY_ANIM.STAY, true);
			ShowEnemy_.isCharacterStatus_ = MiniGame07_CharacterBase.eCHARACTER_STATUS.STAY;
			// Every wait in this method goes through PauseManager.StartCoroutineForPause and runs
			// on PauseManager rather than on this component.
			yield return PauseManager._Instance.StartCoroutine (PauseManager._Instance.StartCoroutineForPause (PauseManager._Instance.CoroutineWaitForSecond (cACTION_START_WAIT)));
			// Integer Random.Range excludes its maximum, so the +1 gives 0 to 4 steps; with 0 the
			// enemy stays put after the initial wait.
			int MoveCount_ = UnityEngine.Random.Range (cMOVE_LOWEST,cMOVE_MAX+1);

			for (int i = 0; i < MoveCount_; i++) {

				float MovePosition_ = 0;
				// From left or right the enemy is sent back to centre (x 0); only from centre does
				// it pick a new side.
				if (NowPosition_ == CommonDefine.eDIR.LEFT || NowPosition_ == CommonDefine.eDIR.RIGHT) {
					NowPosition_ = CommonDefine.eDIR.CENTER;
					MovePosition_ = 0;
				} else {
					// Random.Range(0, 2) yields 0 or 1, which is cast straight to eDIR. Only LEFT
					// and RIGHT set an offset of -3 or 3; any other result keeps the x target at
					// 0. For example, three steps from the centre go side, centre, side when each
					// pick is a side.
					NowPosition_ = (CommonDefine.eDIR)UnityEngine.Random.Range (0, 2);
					//左の方向へ移動する
					if (NowPosition_ == CommonDefine.eDIR.LEFT) {
						MovePosition_ = -cMOVE_DISTANCE;
					} else if (NowPosition_ == CommonDefine.eDIR.RIGHT) {
						MovePosition_ = cMOVE_DISTANCE;
					}
				}
				// The step runs on PauseManager, and its handle is stored on the enemy so
				// Uninitialize can stop it on the component that started it; StepMove clears the
				// handle itself when it finishes.
				Coroutine StepCoroutine_ = PauseManager._Instance.StartCoroutine (PauseManager._Instance.StartCoroutineForPause (ShowEnemy_.StepMove (new Vector3 (MovePosition_, 0, 0))));
				ShowEnemy_.isStepCoroutine_ = StepCoroutine_;
				yield return  StepCoroutine_;
				// Between steps the enemy returns to its looping stay animation, then waits a
				// random 0 to 0.5 seconds (float Random.Range includes both ends).
				ShowEnemy_.getAnimationManager_.AnimationChange (STRING_CONST.MINIGAME07.ENEMY_ANIM.STAY, true);
				float WaitTime_ = UnityEngine.Random.Range (cMOVE_INTERVAL_LOWEST, cMOVE_INTERVAL_MAX);
				yield return PauseManager._Instance.StartCoroutine (PauseManager._Instance.StartCoroutineForPause (PauseManager._Instance.CoroutineWaitForSecond (WaitTime_)));
			}
		}

		//攻撃待機
		public IEnumerator AtackWait()
		{
			// Stops any attack-wait coroutine left from an earlier round, so only one of them
			// drives the enemy's animation and status.
			if (ShowEnemy_.isAtackWait_ != null) {
				StopCoroutine (ShowEnemy_.isAtackWait_);
				ShowEnemy_.isAtackWait_ = null;
			}
			// StartCoroutine runs the enemy's AtackWait synchronously up to its first yield, so
			// the attack type is already chosen when SettingTouchCircles reads isAtackType_ below.
			ShowEnemy_.isAtackWait_ = StartCoroutine (ShowEnemy_.AtackWait(ManyAtackParcent_));
			// The player's attack circle goes under the player circle parent for the enemy's
			// current side. The enemy's circles then go under a random parent index from 0 to
			// Count-1.
			_TouchCircleManager.CreateCircle_Test (MiniGame07_TouchCircleBase.CIRCLE_TYPE.PLAYER_ATACK,_TouchCircleManager.getPlayerTouchCircleParentList_[NowPosition_]);
			int RandomParentId_ = Random.Range (0, _TouchCircleManager.getTouchCircleParentList_.Count);
			yield return StartCoroutine (_TouchCircleManager.SettingTouchCircles (RandomParentId_,ShowEnemy_.isAtackType_));
			float TimeDifference_ = 0;
			// The window length comes from the current stage row. The loop ends when the summed
			// Time.deltaTime reaches it, for example a value of 3 lasts about 180 frames at 60
			// fps. It also ends early when the enemy clears the flag.
			float WaitTime_ = _GameStageContent.getStageLevelData.sheets[0].list[_GameStageContent.getNowStageLevel_].WaitAtackTime_;
			AtackWaitFlag_ = true;

			//一定時間たったら
			while (AtackWaitFlag_) {
				TimeDifference_ += Time.deltaTime;
				if (WaitTime_ <= TimeDifference_) {
					AtackWaitFlag_ = false;
				}
				yield return null;
			}
		}

		//攻撃アクション
		public IEnumerator AtackAction()
		{
			_RayManager.SetRayFlag2D_ = false;
			//当たり
			PauseManager._Instance.StartCoroutine(ShowPlayer_.PlayerDamage());
			// PlayerDamage is started before HP changes below and runs on PauseManager alongside
			// this coroutine. A true result from AtackTouchCircle counts as a miss, and the player
			// takes no damage.
			if(_TouchCircleManager.AtackTouchCircle())
			{
				this.ShowEnemy_.isCharacterStatus_ = MiniGame07_CharacterBase.eCHARACTER_STATUS.ATACK_MISS;
			}
			else
			{
				this.ShowEnemy_.isCharacterStatus_ = MiniGame07_CharacterBase.eCHARACTER_STATUS.ATACK;
				// A single attack costs the enemy's attack value and a multi attack twice that:
				// with a value of 10 the player drops from 100 to 90 or to 80.
				if (this.ShowEnemy_.isAtackType_ == MiniGame07_CharacterBase.eATACK_TYPE.ONE_ATACK) {
					this.ShowPlayer_.isHp_ -= this.ShowEnemy_.isAtackVolume_;
				}
				if (this.ShowEnemy_.isAtackType_ == MiniGame07_CharacterBase.eATACK_TYPE.MANY_ATACK) {
					this.ShowPlayer_.isHp_ -= this.ShowEnemy_.isAtackVolume_*2;
				}
			}
			// The gauge is refreshed in both branches, so after a miss it simply shows the
			// unchanged HP.
			this._HpManager.SetHpGauge((int)MniGame07_HpManager.eHP_TYPE.PLAYER_HP,this.ShowPlayer_.isHp_);
			//ゲーム終了
			if(this.ShowPlayer_.isHp_ <= 0)
			{
				// At zero or below the main game flag is cleared and the enemy's attack is started
				// without waiting for it. The lose flash follows after a fixed delay chosen by
				// attack type, 0.4 or 0.8 seconds.
				this._GameStageContent.setGameMainFlag_ = false;
				StartCoroutine(ShowEnemy_.Atack());
				if (this.ShowEnemy_.isAtackType_ == MiniGame07_CharacterBase.eATACK_TYPE.ONE_ATACK) {
					yield return new WaitForSeconds (0.4f);
				}

				if (this.ShowEnemy_.isAtackType_ == MiniGame07_CharacterBase.eATACK_TYPE.MANY_ATACK) {
					yield return new WaitForSeconds (0.8f);
				}
				yield return StartCoroutine(CommonCanvas._Instance.SetFlash (_GameStageContent.getLoseFlashColor_, 0.01f));
				ParticleManager.Instance_.SetParticle(7,Vector3.zero,ParticleManager.Instance_.transform);
				// The player switches to the game-end animation between the flash in and the
				// one-second flash out.
				ShowPlayer_.getAnimationManager_.AnimationChange (STRING_CONST.MINIGAME07.PLAYER_ANIM.GAME_END, true);
				yield return StartCoroutine (CommonCanvas._Instance.FlashOut(_GameStageContent.getLoseFlashColor_, 1.0f));
			}
			else
			{
				//当たり時敵攻撃
				yield return StartCoroutine (ShowEnemy_.Atack ());

				// Both a miss and a non-fatal hit take this path, so the enemy's attack animation
				// plays in full before the player returns to looping idle.
				ShowPlayer_.getAnimationManager_.AnimationChange (STRING_CONST.MINIGAME07.PLAYER_ANIM.IDLE, true);
			}
			// Circle cleanup starts without waiting. The defence flag is cleared so the enemy
			// accepts touches again in the next window.
			StartCoroutine(_TouchCircleManager.EndTouchCircle());
			if(ShowPlayer_.isDefenceFlag_)
			{
				ShowPlayer_.isDefenceFlag_ = false;
			}
		}

		/// <summary>
		/// Plays the result after the game ends, choosing by player HP: zero or below is a loss,
		/// anything else a win. It returns only after the enemy's animation and the player's
		/// animation wait flag have both finished.
		/// </summary>
		public IEnumerator EndCharacter()
		{
			//タッチサークル削除
			StartCoroutine(_TouchCircleManager.EndTouchCircle());

			//タイム計測終了
			GameManager._Instance.getTimeManager_.isCheckTimeFlag_ = false;

			//アニメーションセット
			if (this.ShowPlayer_.isHp_ <= 0) {
				// On a loss the player's game-end animation is awaited before the enemy switches
				// to its looping win animation.
				yield return StartCoroutine(ShowPlayer_.getAnimationManager_.WaitAnimation ());
				ShowEnemy_.getAnimationManager_.AnimationChange (STRING_CONST.MINIGAME07.ENEMY_ANIM.WIN, true);
			} else {
				// On a win a brief white flash plays and particles are reset. The effect is placed
				// at the player circle parent for the enemy's last side, and the enemy plays its
				// non-looping lose animation.
				yield return StartCoroutine(CommonCanvas._Instance.SetFlash (Color.white,0.01f));
				yield return PauseManager._Instance.StartCoroutine (PauseManager._Instance.StartCoroutineForPause (PauseManager._Instance.CoroutineWaitForSecond (0.05f)));
				yield return StartCoroutine(CommonCanvas._Instance.FlashOut (Color.white,0.01f));

				//Particleを動かす
				ParticleManager.Instance_.ParticleReset ();
				ParticleManager.Instance_.SetParticle(6,_TouchCircleManager.getPlayerTouchCircleParentList_[NowPosition_].position,ParticleManager.Instance_.transform,true);
				this.ShowEnemy_.getAnimationManager_.AnimationChange (STRING_CONST.MINIGAME07.ENEMY_ANIM.LOSE, false);
				this.ShowPlayer_.getAnimationManager_.AnimationChange (STRING_CONST.MINIGAME07.PLAYER_ANIM.IDLE, true);
			}
				// The enemy's final animation wait runs on PauseManager; afterwards the player's
				// wait flag is polled each frame.
				yield return PauseManager._Instance.StartCoroutine (PauseManager._Instance.StartCoroutineForPause (ShowEnemy_.getAnimationManager_.WaitAnimation ()));

			//ゲーム終了表示まで
			while(ShowPlayer_.getAnimationManager_.getWaitEndFlag_)
			{
				yield return null;
			}
		}

		/// <summary>
		/// Both characters must still exist. Afterwards the next CharacterInit builds a new player
		/// as well as a new enemy.
		/// </summary>
		public void Uninitialize()
		{
			Destroy (this.ShowPlayer_.gameObject); 
			this.ShowPlayer_ = null;
			if(ShowEnemy_.isStepCoroutine_ != null)
			{
				// The step coroutine was started on PauseManager, so it is stopped there, and this
				// happens before the enemy it moves is destroyed.
				PauseManager._Instance.StopCoroutine(ShowEnemy_.isStepCoroutine_);
				ShowEnemy_.isStepCoroutine_ = null;
			}
			Destroy (this.ShowEnemy_.gameObject);
			this.ShowEnemy_ = null;
			StartCoroutine(_TouchCircleManager.EndTouchCircle());
		}
	}
}
