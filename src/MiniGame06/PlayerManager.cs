/*
 * Creates the player instance and forwards state requests to it. CreatePlayer spawns the prefab at
 * PlShowPos, parents it here, hands it this manager and then calls Init; until a player exists,
 * the forwarding methods return without doing anything.
 */
using UnityEngine;
using Common;

namespace MiniGame06
{
	///--------------------------------------------------------------------
	/// <summary>
	/// Playerの管理クラス
	/// </summary>
	//---------------------------------------------------------------------
	public class PlayerManager : MonoBehaviour 
	{
		//---------------------
		///プレイヤーのプレハブ
		//---------------------
		[SerializeField ,Header("プレイヤープレハブ")]
		public PlayerControl	_Prefab;

		///---------------------
		///ゲーム全体の管理クラス
		///---------------------
		[SerializeField ,Header("GameControl")]
		private MiniGame06_GameControl _GameControl;
	
		public MiniGame06_GameControl getGameControl	{ get{ return _GameControl; }	}

		///---------------------
		///ミニゲーム内で共通して利用するデータ
		///---------------------
		[SerializeField ,Header("ミニゲームデータ ScriptableObject")]
		public MiniGame06Data _MinigameData;

		/// <summary>
		/// Cleared by CreatePlayer and set by PlayerControl.CheckGameOver when HP reaches zero.
		/// </summary>
		public bool _IsGameover		{ get; set; }

		private PlayerControl _playerObj = null;

		public PlayerControl getPlayerObj_	{ get{ return _playerObj; } }

		///---------------------------------------
		///プレイヤーのアニメーション状態(外部参照用)
		///---------------------------------------
		public void SetPlayerStateIdle()
		{
			if( _playerObj == null )
			{
				return;
			}
			_playerObj.SetPlayerStateIdle();
		}

		public void SetPlayerStateRun( bool MotionBlend_ )
		{
			if( _playerObj == null )
			{
				return;
			}
			_playerObj.SetPlayerStateRun( MotionBlend_ );
		}

		public void SetPlayerStateDown()
		{
			if( _playerObj == null )
			{
				return;
			}
			_playerObj.SetPlayerStateDown();
		}
				
		/// <summary>
		/// Maps the glad request onto the player's WIN state.
		/// </summary>
		public void SetPlayerStateGlad()
		{
			if( _playerObj == null )
			{
				return;
			}
			_playerObj.SetPlayerStateWin();
		}
				

		public void CreatePlayer()
		{
			_IsGameover = false;
			///プレイヤー生成
			var PlayerObj = Instantiate( _Prefab, _MinigameData.PlShowPos, Quaternion.identity );
			
			_playerObj = PlayerObj;

			// The 180° turn about y faces the player toward -z, the same facing SetPlayerStateRun
			// sets with LookAt.
			PlayerObj.transform.Rotate( new Vector3( 0f, 180f, 0f ) );
			PlayerObj.transform.parent = transform;

			// Set before Init because the player's state handlers read game control data through
			// this reference.
			_playerObj.setPlayerManager_ = this;

			PlayerObj.Init();

		}

	}
}
///-- end ---
