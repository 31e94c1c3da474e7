using UnityEngine;

namespace MiniGame01
{
	public class PlayerManager : MonoBehaviour
	{
        /// <summary>
        /// ミニゲームの制御クラスのインスタンス
        /// </summary>
		[SerializeField][Header("ゲームコントロール オブジェクト")]
		MiniGame01_GameControl _GameControl;

        /// <summary>
        /// ゲームステージコントロールクラスのインスタンス
        /// </summary>
		[SerializeField][Header("GameStageContents")]
		Minigame01_GameStage _GameStage;

        /// <summary>
        /// プレハブデータ
        /// </summary>
		[SerializeField][Header("プレイヤー用プレハブ")]		
		PlayerControl _Prefab;
		/// <summary>
        /// ミニゲーム用データ
        /// </summary>
		[SerializeField][Header("ミニゲームデータ ScriptableObject")]
		MiniGame01Data _MinigameData;
		/// <summary>
        /// FieldManager制御インスタンス格納用
        /// </summary>
		[SerializeField][Header("フィールドマネージャ インスタンス 格納")]
		FieldManager _FieldManager;
		/// <summary>
        /// プレイヤーコントロールのインスタンス
        /// </summary>
		PlayerControl _playerObj;

		/// <summary>
        /// ゲームオーバー状態
        /// </summary>
		public bool _IsGameover {get;set;}
		/// <summary>
        /// クリア状態
        /// </summary>
		public bool _IsClear {get;set;}

		/// <summary>
        ///  プレイヤーコントロールのインスタンスを取得
        /// </summary>
		public PlayerControl getPlayerObj_{ get{ return _playerObj;} }

        /// <summary>
        /// クリアしたかどうかの判定
        /// </summary>
        /// <returns>クリアフラグ</returns>
		public bool IsClear()
		{
			return _IsClear;
		}

        /// <summary>
        /// プレイヤーを走行状態にする
        /// </summary>
		public void SetPlayerStateRun()
		{
			if ( _playerObj == null )
			{
				return;
			}
			_playerObj.SetPlayerStateRun();
		}

		/// <summary>
        /// プレイヤーのダウン状態セット
        /// </summary>
		public void SetPlayerStateDown()
		{			
			// Nothing is done while there is no player or the player has not been hit.
			if ( _playerObj == null || !_playerObj._IsHit )
			{
				return;
			}
			_playerObj.SetPlayerStateDown();
		}

		/// <summary>
		/// Sets the down state, the same as SetPlayerStateDown.
		/// </summary>
		public void SetPlayerStateGameover()
		{           
			if ( _playerObj == null || !_playerObj._IsHit )
			{
				return;
			}
			_playerObj.SetPlayerStateDown();
		}

		/// <summary>
        /// プレイヤーオブジェクトを生成して
        /// プレイヤーコントロールにフィールドマネージャを渡す処理
		/// 親子関係設定。
        /// </summary>
		void Start () 
		{
			_IsGameover = false;

			// The player starts at this object's x and y, at the configured start z.
			Vector3 pos = new Vector3(
				this.transform.position.x, 
				this.transform.position.y,
				_MinigameData.PlayerFirstPositionZ);
			Vector3 angle = new Vector3(0f, 180f, 0f);
			PlayerControl playerObj = Instantiate(_Prefab,pos,Quaternion.identity);
			playerObj.setGameStage_ = _GameStage;
			// Turned 180 degrees so it faces negative z, the running direction.
			playerObj.transform.Rotate(angle);
			// The player must be a child here because PlayerControl.Start looks up the manager on
			// its parent.
			playerObj.transform.parent = this.transform;
			playerObj._fieldManager = _FieldManager;
			_playerObj = playerObj;
		}
	}

}
