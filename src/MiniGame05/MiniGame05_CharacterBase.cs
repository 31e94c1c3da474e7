/*
 * Drives a mini game 5 character, which the manager creates as the master, through a state machine
 * run as a coroutine. Init stores the game main, sets WAIT and starts StatusUpdate on the
 * PauseManager instance. StatusUpdate then runs one state coroutine at a time, chosen by
 * CharacterState_, until the state is END. Other code changes the state through isCharacterState_.
 * Wait returns as soon as it sees a change, while Throw, GameClear and GameOver first let their
 * animation finish and then set the next state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;
namespace MiniGame05
{
	public class MiniGame05_CharacterBase : ModelObjectBase
	{
		#region Inspector
		[SerializeField, Header("CharacterAnimationEvent")]
		protected CharacterAnimationEvent _CharacterAnimationEvent;
		[SerializeField, Header("Minigame05Data")]
		protected MiniGame05Data _MiniGameData;
		#endregion

		#region プロパティ
		/// <summary>
		/// Null until Init has run.
		/// </summary>
		public MiniGame05_GameMain getGameMain_ { get { return GameMain_; } }

		/// <summary>
		/// The setter is how outside code drives this character, and StatusUpdate acts on the new
		/// value only after the running state coroutine returns.
		/// </summary>
		public eCharacterState isCharacterState_
		{
			get { return CharacterState_; }
			set { CharacterState_ = value; }
		}
		#endregion

		#region メンバ変数
		private MiniGame05_GameMain GameMain_;
		/// <summary>
		/// Stays NONE until Init, and NONE falls to the default case, which only waits a frame.
		/// </summary>
		private eCharacterState CharacterState_ = eCharacterState.NONE;
		#endregion

		#region Enum
		public enum eCharacterState
		{
			WAIT,
			THROW,
			CLEAR,
			GAMEOVER,
			END,
			NONE = -1,
		}
		#endregion
		#region パブリックメソッド

		/// <summary>
		/// キャラクターの更新を開始する
		/// </summary>
		public IEnumerator StatusUpdate()
		{
			// Only END stops the loop, and after that, setting the state does nothing because no
			// loop is reading it.
			while (CharacterState_ != eCharacterState.END)
			{
				switch (CharacterState_)
				{
					case eCharacterState.WAIT:
						// Yielding on StartCoroutine waits for the state coroutine to finish
						// before the state is checked again.
						yield return StartCoroutine(Wait());
						break;
					case eCharacterState.THROW:
						yield return StartCoroutine(Throw());
						break;
					case eCharacterState.CLEAR:
						yield return StartCoroutine(GameClear());
						break;
					case eCharacterState.GAMEOVER:
						yield return StartCoroutine(GameOver());
						break;

					default:
						break;
				}
				// The one-frame yield keeps the loop from spinning within a single frame when the
				// state matches no case, such as NONE.
				yield return null;
			}
		}
		/// <summary>
		/// ゲームメインを受け取り、更新を開始する
		/// </summary>
		/// <param name="SetGameMain_"></param>
		public void Init(MiniGame05_GameMain SetGameMain_)
		{
			GameMain_ = SetGameMain_;
			CharacterState_ = eCharacterState.WAIT;
			PauseManager._Instance.StartCoroutine(StatusUpdate());
		}
		#endregion

		#region プライベートメソッド
		/// <summary>
		/// 待機
		/// </summary>
		private	IEnumerator Wait()
		{
			_AnimationManager.AnimationChange("WAIT", true, true);
			// Skips a frame after starting the animation, then polls once per frame until the
			// state changes.
			yield return null;
			// ステートが変わって終了
			while (CharacterState_ == eCharacterState.WAIT)
			{

				yield return null;
			}
		}
		/// <summary>
		/// 野菜をなげる
		/// </summary>
		private IEnumerator Throw()
		{
			_AnimationManager.AnimationChange("THROW", true, true);
			// The throw motion plays at the current level's MotionSpeed_.
			_AnimationManager.AnimationSpeedChange(GameMain_.getGameStage_.getLevelParam_.MotionSpeed_);
			//野菜表出の通知
			GameMain_.getVegetableManager_.ShowVegetable();
			//投げアニメ終了を待つ
			yield return StartCoroutine(_AnimationManager.WaitAnimation());

			// Goes back to WAIT only after the animation ends, and only if nothing else changed the
			// state during the throw.
			if (CharacterState_ == eCharacterState.THROW)
			{
				CharacterState_ = eCharacterState.WAIT;
			}
			yield break;
		}

		/// <summary>
		/// クリア
		/// </summary>
		private IEnumerator GameClear()
		{
			_AnimationManager.AnimationChange("CLEAR", true, true);
			yield return StartCoroutine(_AnimationManager.WaitAnimation());
			// CLEAR and GAMEOVER both end in END once their animation finishes, which stops
			// StatusUpdate.
			CharacterState_ = eCharacterState.END;
			yield break;
		}
		/// <summary>
		/// ゲームオーバー
		/// </summary>
		private IEnumerator GameOver()
		{
			_AnimationManager.AnimationChange("GAMEOVER", true, true);
			yield return StartCoroutine(_AnimationManager.WaitAnimation());
			CharacterState_ = eCharacterState.END;

			yield break;
		}
		#endregion
	}
}
