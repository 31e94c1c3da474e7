/*
 * Runs the mini game 5 player character as a coroutine state machine like the master's, with
 * attack and damage states and an HP count. Init sets HP to the given maximum, sets up the HP
 * gauge, hands the vegetable manager to the animation event component, sets WAIT and starts
 * StatusUpdate on PauseManager. Each DAMAGE state costs one HP and updates the gauge. At zero or
 * below, the state turns to GAMEOVER, which plays the lose animation and then sets END, while
 * CLEAR sets END at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;
namespace MiniGame05
{
	public class MiniGame05_CharacterPlayer : ModelObjectBase
	{
		#region Inspector
		[SerializeField, Header("キャラクターアニメーションイベント")]
		private MiniGame05_CharacterAnimationEvent _CharacterAnimationEvent;
		#endregion
		#region プロパティ
		public MiniGame05_GameMain getGameMain_ { get { return GameMain_; } }

		public ePlayerState isPlayerState_
		{
			get { return PlayerState_; }
			set { PlayerState_ = value; }
		}
		/// <summary>
		/// Read-only outside this class, and only Damage lowers it.
		/// </summary>
		public int getPlayerHp_
		{
			get { return PlayerHp_; }
		}
		#endregion
		#region 列挙体
		public enum ePlayerState
		{
			WAIT,	//待機

			ATACK,	//攻撃
			DAMAGE,	//ダメージ
			CLEAR,
			GAMEOVER,

			END,
			NONE = -1,
		}
		#endregion

		#region メンバ変数
		private MiniGame05_GameMain GameMain_;
		private ePlayerState PlayerState_ = ePlayerState.NONE;
		private int PlayerHp_;
		private HpGauge HpGauge_;
		#endregion

		#region パブリックメソッド
		/// <summary>
		/// キャラクターの更新を開始する
		/// </summary>
		public IEnumerator StatusUpdate()
		{
			while (PlayerState_ != ePlayerState.END)
			{
				switch (PlayerState_)
				{
					case ePlayerState.WAIT:
						yield return StartCoroutine(Wait());
						break;

					case ePlayerState.ATACK:
						yield return StartCoroutine(Atack());
						break;

					case ePlayerState.DAMAGE:
						yield return StartCoroutine(Damage());
						break;
					case ePlayerState.CLEAR:
						yield return StartCoroutine(GameClear());
						break;
					case ePlayerState.GAMEOVER:
						yield return StartCoroutine(GameOver());
						break;

					default:
						break;
				}

				// A one-frame wait between states, which also stops NONE from spinning.
				yield return null;
			}
		}

		public void Init(MiniGame05_GameMain SetGameMain_, MiniGame05_VegetableManager SetVegetableManager_, HpGauge SetHpGauge_,int HpMax_)
		{
			GameMain_ = SetGameMain_;
			PlayerState_ = ePlayerState.WAIT;
			PlayerHp_ = HpMax_;
			HpGauge_ = SetHpGauge_;
			// The gauge starts at HpMax_.
			HpGauge_.Init(PlayerHp_);

			// アニメーションイベントに野菜を渡す
			_CharacterAnimationEvent.setVegetableManager_ = SetVegetableManager_;

			PauseManager._Instance.StartCoroutine(StatusUpdate());
		}
		#endregion

		#region プライベートメソッド
		/// <summary>
		/// 待機
		/// </summary>
		private IEnumerator Wait()
		{
			_AnimationManager.AnimationChange("WAIT", true, true);
			yield return null;
			// ステートが変わって終了
			while (PlayerState_ == ePlayerState.WAIT)
			{

				yield return null;
			}
		}
		/// <summary>
		/// 攻撃
		/// </summary>
		private IEnumerator Atack()
		{
			string[] AtackAnimationNames_ = { "ATACK00", "ATACK01", "ATACK02" };
			// The int overload of Random.Range excludes its maximum, so the index is 0, 1 or 2 and
			// picks one of the three attack animations.
			_AnimationManager.AnimationChange(AtackAnimationNames_[Random.Range(0, AtackAnimationNames_.Length)], true, true);
			// WaitAnimation runs on its own without being awaited, and the loop below polls
			// getWaitEndFlag_ instead, so a state change such as DAMAGE during the attack ends the
			// wait early.
			StartCoroutine(_AnimationManager.WaitAnimation());
			while (_AnimationManager.getWaitEndFlag_ &&
				PlayerState_ == ePlayerState.ATACK)
			{
				yield return null;
			}
			// Returns to WAIT only if nothing else changed the state during the attack.
			if (PlayerState_ == ePlayerState.ATACK)
			{
				PlayerState_ = ePlayerState.WAIT;
			}

			yield break;
		}

		/// <summary>
		/// ダメージ
		/// </summary>
		private IEnumerator Damage()
		{
			// Each DAMAGE visit costs one HP. For example, HP 3 becomes 2, the gauge shows 2, and
			// the state returns to WAIT a frame later, while HP 1 becomes 0 and goes straight to
			// GAMEOVER.
			PlayerHp_--;
			HpGauge_.SetHp(PlayerHp_);
			// Damage that leaves no HP turns into game over instead of the usual one-frame step.
			if(PlayerHp_ <= 0)
			{
				PlayerState_ = ePlayerState.GAMEOVER;
				yield break;
			}

			yield return null;

			// If the state changed during the one-frame wait, that new state is kept.
			if (PlayerState_ == ePlayerState.DAMAGE)
			{
				PlayerState_ = ePlayerState.WAIT;
			}

			yield break;
		}

		private IEnumerator GameClear()
		{
			// CLEAR plays no animation for the player and ends the loop immediately.
			PlayerState_ = ePlayerState.END;
			yield break;
		}
		/// <summary>
		/// ゲームオーバー
		/// </summary>
		private IEnumerator GameOver()
		{
			_AnimationManager.AnimationChange("LOSE",true,true);
			StartCoroutine(_AnimationManager.WaitAnimation());

			while (_AnimationManager.getWaitEndFlag_ &&
				PlayerState_ == ePlayerState.GAMEOVER)
			{
				yield return null;
			}
			// END is set once the loop exits, even if the state was changed during the lose
			// animation, unlike Atack.
			PlayerState_ = ePlayerState.END;
			yield break;
		}
		#endregion
    }

}
