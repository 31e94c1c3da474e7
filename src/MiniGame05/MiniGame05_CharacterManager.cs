/*
 * Creates the two mini game 5 characters and lets game code drive them. ShowCharacter spawns the
 * master as an ENEMY model and the player as a PLAYER model at positions from MiniGame05Data, then
 * inits both, which starts their state loops. The other methods use these references, so
 * ShowCharacter must run first. The state setters write straight to each character, and
 * CheckMasterCharacterState is a coroutine that a caller can yield on to wait until the master
 * reaches a given state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;
namespace MiniGame05
{
	public class MiniGame05_CharacterManager : MonoBehaviour
	{
		#region Inspector
		[SerializeField, Header("モデルオブジェクト管理マネージャー")]
		private ModelObjectManager _ModelObjectManager;
		[SerializeField, Header("Minigame05Data")]
		private MiniGame05Data _MiniGameData;
		[SerializeField, Header("GameMain")]
		private MiniGame05_GameMain _GameMain;
		[SerializeField, Header("HPゲージ")]
		private Common.HpGauge _HpGauge;
		#endregion

		#region プロパティ
		public MiniGame05_CharacterPlayer getPlayerCharacter_ { get { return PlayerCharacter_; } }
		#endregion

		#region メンバ変数
		/// <summary>
		/// ShowCharacter fills both fields through an as cast, so they stay null if it has not run,
		/// or if the created model is not of that class.
		/// </summary>
		private MiniGame05_CharacterBase MasterCharacter_;
		private MiniGame05_CharacterPlayer PlayerCharacter_;
		#endregion

		#region パブリックメソッド
		/// <summary>
		/// キャラクター登場
		/// </summary>
		public void ShowCharacter()
		{
			//マスターキャラクターを生成
			MasterCharacter_ = _ModelObjectManager.ModelObjectCreate(ModelObjectBase.eMODEL_TYPE.ENEMY, 0, _MiniGameData._MasterPosition, "WAIT") as MiniGame05_CharacterBase;

			//プレイヤーキャラクターを生成
			PlayerCharacter_ = _ModelObjectManager.ModelObjectCreate(ModelObjectBase.eMODEL_TYPE.PLAYER, 0, _MiniGameData._PlayerPosition, "WAIT") as MiniGame05_CharacterPlayer;

			// ゲームメインのポインタを渡す
			MasterCharacter_.Init(_GameMain);
			// The player gets the vegetable manager and HP gauge, and its HP starts at
			// _PlayerHpMax.
			PlayerCharacter_.Init(_GameMain, _GameMain.getVegetableManager_, _HpGauge,_MiniGameData._PlayerHpMax);

		}

		/// <summary>
		/// プレイヤーキャラクターのステートを変更
		/// </summary>
		/// <param name="SetState"></param>
		public void SetPlayerCharacterState(MiniGame05_CharacterPlayer.ePlayerState SetState)
		{
			// The player acts on this once its current state coroutine returns, which for WAIT
			// happens within a frame.
			PlayerCharacter_.isPlayerState_ = SetState;
		}

		/// <summary>
		/// Masterのステートを変更
		/// </summary>
		/// <param name="SetState_"></param>
		public void SetMasterCharacterState(MiniGame05_CharacterBase.eCharacterState SetState_)
		{
			// Same timing as for the player: Throw, GameClear and GameOver first finish their
			// animation.
			MasterCharacter_.isCharacterState_ = SetState_;
		}

		/// <summary>
		/// マスターのステートをチェック
		/// </summary>
		/// <param name="CheckState_">チェック対象のステート</param>
		public IEnumerator CheckMasterCharacterState(MiniGame05_CharacterBase.eCharacterState CheckState_)
		{
			// Polls once per frame. If the master never reaches CheckState_, for example when
			// waiting for WAIT after it has reached END, this coroutine never ends.
			while (MasterCharacter_.isCharacterState_ != CheckState_)
			{
				yield return null;
			}
		}
		#endregion
	}
}
