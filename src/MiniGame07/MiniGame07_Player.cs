/*
 * Player character: taps start attacks that cycle through a list of animation names, and a watcher
 * returns the player to idle when each one ends. PlayerDamage and PlayerDefend handle hits and
 * guarding. The enemy and the character manager read and write the defence flag and the attack
 * count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;

namespace MiniGame07
{
	/// <summary>
	/// プレイヤー
	/// </summary>
	public class MiniGame07_Player : MiniGame07_CharacterBase
	{
		public const int cMINIGAME07_PLAYER_HP = 100;	//プレイヤーのＨＰ


		/// <summary>
		/// Played in list order and wrapping around; the list needs at least one name.
		/// </summary>
		[SerializeField,Header("攻撃アニメーション名リスト")]
		private List<string> _AtackAnimationNameList;

		//攻撃した数
		private int AtackVal_ = 0;

		//ガードをしているフラグ
		private bool DefenceFlag_ = false;

		//次に指定するアニメーションのリストのナンバー
		private int NowAtackNum_ = 0;

		//現在の攻撃受付のコルーチン
		private Coroutine WaitCoroutine_;
		//現在のアニメーションのコルーチン
		private Coroutine WaitAnimationCoroutine_;

		public int isAtackVal_
		{
			get
			{ 
				return this.AtackVal_;
			}
			set
			{
				this.AtackVal_ = value;
			}
		}

		public bool isDefenceFlag_
		{
			get
			{ 
				return this.DefenceFlag_;
			}
			set
			{
				this.DefenceFlag_ = value;
			}
		}

		/// <summary>
		/// Base setup runs first, then the attack count and defence flag are cleared for a new
		/// round.
		/// </summary>
		public override void Init (int SetModelListId_, int SetCreateListId_,ModelObjectBase.eMODEL_TYPE SetType_,string FirstPlayAnimation_,ModelObjectManager SetModelObjectManager_)
		{
			base.Init (SetModelListId_,SetCreateListId_,SetType_,FirstPlayAnimation_,SetModelObjectManager_);
			this.AtackVal_ = 0;
			this.DefenceFlag_ = false;
		}
		//攻撃
		public void PlayerAtack()
		{
			// Accepted only from STAY or ATACK, so a tap during an attack restarts with the next
			// name: with three names, taps play 0, 1, 2, 0. Earlier watchers are stopped so only
			// one pair runs.
			if (this.CharacterStatus_ == eCHARACTER_STATUS.STAY || this.CharacterStatus_ == eCHARACTER_STATUS.ATACK) {
				this.CharacterStatus_ = eCHARACTER_STATUS.ATACK;
				this._AnimationManager.AnimationChange (this._AtackAnimationNameList [this.NowAtackNum_], false);

				this.NowAtackNum_ = (this.NowAtackNum_ + 1) % this._AtackAnimationNameList.Count;
				if (this.WaitCoroutine_ != null) {
					StopCoroutine (this.WaitCoroutine_);
					this.WaitCoroutine_ = null;
				}

				//現在のアニメーションを停止
				if (this.WaitAnimationCoroutine_ != null) {
					StopCoroutine (this.WaitAnimationCoroutine_);
					this.WaitAnimationCoroutine_ = null;	
				}
					
				this.WaitAnimationCoroutine_ = StartCoroutine(this._AnimationManager.WaitAnimation());
				WaitCoroutine_ = StartCoroutine(this.WaitAtackAnimation());
			}

		}

		/// <summary>
		/// 攻撃リアクション対応
		/// </summary>
		/// <returns>The atack animation.</returns>
		private IEnumerator WaitAtackAnimation()
		{
			// Runs while the status stays ATACK. When the animation wait flag drops, it returns to
			// STAY with looping idle; it also exits if another method changes the status.
			while (this.CharacterStatus_ == eCHARACTER_STATUS.ATACK) {
				if (this._AnimationManager.getWaitEndFlag_ == false) {
					this.CharacterStatus_ = eCHARACTER_STATUS.STAY;
					this._AnimationManager.AnimationChange (STRING_CONST.MINIGAME07.PLAYER_ANIM.IDLE, true);
				}
				yield return null;
			}
			WaitCoroutine_ = null;
		}

		public IEnumerator PlayerDamage()
		{
			// The attack watcher is stopped so it cannot set STAY during the damage animation. HP
			// is read when this starts: above zero the player waits out the animation and returns
			// to STAY, otherwise the status becomes GAME_END.
			if (WaitCoroutine_ != null) {
				StopCoroutine (WaitCoroutine_);
				WaitCoroutine_ = null;	
			}
			this.CharacterStatus_ = eCHARACTER_STATUS.DAMAGE;
			this._AnimationManager.AnimationChange (STRING_CONST.MINIGAME07.PLAYER_ANIM.DAMAGE, false);
			if (this.Hp_ > 0) {
				yield return StartCoroutine(this._AnimationManager.WaitAnimation ());
				this.CharacterStatus_ = eCHARACTER_STATUS.STAY;
			}
			else
			{
				this.CharacterStatus_ = eCHARACTER_STATUS.GAME_END;
			}
		}

		//ディフェンス
		public void PlayerDefend()
		{
			// While set, the enemy ignores touches; the manager clears it at the end of
			// AtackAction.
			this.DefenceFlag_ = true;
			this._AnimationManager.AnimationChange (STRING_CONST.MINIGAME07.PLAYER_ANIM.DEFEND, true);
		}
	}
}
