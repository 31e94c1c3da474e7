/*
 * Runs the player character as a state machine over _SeqIndex. Init subscribes one handler per
 * state, most on the Update stream and lane moves, jump and recovery on the FixedUpdate stream;
 * states with no handler wait for a public Set call, a tap or a move-completion callback. Set
 * methods and taps request a state; its handler does one-off setup and moves to the matching _EXEC
 * state, which either polls each frame or just holds. Hits arrive through OnTriggerEnter and lead
 * through DOWN, DOWN_EXEC and RECOVERY back to RUN, or to game over when HP reaches zero.
 */
using UnityEngine;
using Common;
using Common.Function;
using UniRx;

namespace MiniGame06
{
	///--------------------------------------------------------------------
	/// <summary>
	/// Playerの状態
	/// </summary>
	//---------------------------------------------------------------------
	public class PlayerControl : SequenceMonoBehaviour 
	{
		//-------------------------------
		///Lane位置
		//-------------------------------
		private enum PlayerLane
		{
			/// <summary>
			/// Values index _MinigameData.PlayerLinePos, so that array needs at least three
			/// entries.
			/// </summary>
			PLLANE_LEFT		=	0,
			PLLANE_CENTER	,
			PLLANE_RIGHT	,
		}

		/// <summary>
		/// IDLE_EXEC, SHOW_EXEC, RUN and ATACK_EXEC have no handler and hold until something
		/// outside the handlers changes _SeqIndex.
		/// </summary>
		private enum PlayerState
		{
			///待機
			PLSTATE_IDLE = 0,
			PLSTATE_IDLE_EXEC,
			///登場
			PLSTATE_SHOW,
			PLSTATE_SHOW_EXEC,
			///走行
			PLSTATE_RUN,
			///左移動
			PLSTATE_LEFT,
			PLSTATE_LEFT_EXEC,
			///右移動
			PLSTATE_RIGHT,
			PLSTATE_RIGHT_EXEC,
			///ジャンプ
			PLSTATE_JUMP,
			PLSTATE_JUMP_EXEC,
			///ダウン
			PLSTATE_DOWN,
			PLSTATE_DOWN_EXEC,
			///リカバリ
			PLSTATE_RECOVERY,
			/// <summary>
			/// No handler is subscribed for this state. The callback passed to TargetMoveStart in
			/// SeqPlayerStateRecovery returns the player to RUN.
			/// </summary>
			PLSTATE_RECOVERY_EXEC,
			///攻撃成功
			PLSTATE_ATACK,
			PLSTATE_ATACK_EXEC,
			///勝利
			PLSTATE_WIN,
			PLSTATE_WIN_EXEC,
			
			PLSTATE_MAX,
		};

		public const float cENDLESS_START_FLASH_TIME = 2f;

		[SerializeField ,Header("AnimationManager")]
		private AnimationManager2 _AnimationManager;

		[SerializeField ,Header("ミニゲームデータ ScriptableObject")]
		private MiniGame06Data _MinigameData;

		[SerializeField ,Header("等速移動クラス")]
		private ConstantSpeedMove _ConstantSpeedMove;

		[SerializeField ,Header("モデル点滅クラス")]
		private ModelFlash _ModelFlash;

		/// <summary>
		/// Copied from _SeqIndex at the end of each FixedUpdate.
		/// </summary>
		private int _SeqIndexLast;				///前回のシーケンス

		//-------------------------------
		///プレイヤー位置情報
		//-------------------------------
		private PlayerLane _playerLane;			///現在のレーン
		/// <summary>
		/// Target lane of a move in progress; _playerLane only catches up on arrival, so the two
		/// differ while moving or after a hit mid-move.
		/// </summary>
		private PlayerLane _playerLaneNext;		///次のレーン

		private Rigidbody _rigidbody;			///rigidbodyオブジェクト

		private NinjaControl _NinjaControl;		///忍者のオブジェクト(gameObjectの参照用)

		/// <summary>
		/// Speed of the knock-back after a hit, taken from the obstacle that was hit; it keeps its
		/// previous value when the collider has no ObstacleBase.
		/// </summary>
		private float MoveSpeed_;				///移動速度
		private float RecoveryTimeCount_;		///復帰までの時間カウント

		/// <summary>
		/// Set from a hit until the flash after recovery ends; while true, OnTriggerEnter ignores
		/// every hit.
		/// </summary>
		private bool InvisibleFlag_;			///無敵フラグ

		private PlayerManager PlayerManager_;	///親オブジェクト

		private System.Action LandingAction_;	///着地用処理

		///---------------------------------
		///等速移動クラスアクセサ(ボスキャッチ用)
		///---------------------------------
		public bool _IsCatch				{ get; set; }
		public NinjaControl setNinjaControl	{ set{ _NinjaControl = value; } }

		public PlayerManager setPlayerManager_	{ set{ PlayerManager_ = value; } }
		public System.Action setLandingAction_	{ set{ LandingAction_ = value; } }

		///---------------------------------
		///初期化処理
		///---------------------------------
		public void Init()
		{
			// Init must run once before any state handler can fire, since the subscriptions are
			// created here; PlayerManager.CreatePlayer calls it right after instantiation.
			_IsCatch = false;
			_SeqIndex = (int)PlayerState.PLSTATE_IDLE;
			_SeqIndexLast = (int)PlayerState.PLSTATE_IDLE;

			_playerLane = PlayerLane.PLLANE_CENTER;
			_playerLaneNext = PlayerLane.PLLANE_CENTER;

			// Cached for the lane moves, which go through MovePosition.
			_rigidbody = GetComponent<Rigidbody>();

			_AnimationManager.AnimationManagerInit( "WAIT" );

			///-----------------------
			///処理の購読開始
			///-----------------------
			///待機の処理
			OnUpdateSequence
				.Where( idx => idx == (int)PlayerState.PLSTATE_IDLE )
				.Subscribe( _ => SeqPlayerStateIdle())
				.AddTo(gameObject);
				
		
			///登場の処理
			OnUpdateSequence
				.Where( idx => idx == (int)PlayerState.PLSTATE_SHOW )
				.Subscribe( _ => SeqPlayerStateShow())
				.AddTo(gameObject);
		
			///左待機の処理
			OnUpdateSequence
				.Where( idx => idx == (int)PlayerState.PLSTATE_LEFT )
				.Subscribe( _ => SeqPlayerStateLeft())
				.AddTo(gameObject);
		
			///右待機の処理
			OnUpdateSequence
				.Where( idx => idx == (int)PlayerState.PLSTATE_RIGHT )
				.Subscribe( _ => SeqPlayerStateRight())
				.AddTo(gameObject);
		
			///ダウンの処理
			OnUpdateSequence
				.Where( idx => idx == (int)PlayerState.PLSTATE_DOWN )
				.Subscribe( _ => SeqPlayerStateDown())
				.AddTo(gameObject);
		
			///ダウン実行の処理
			OnUpdateSequence
				.Where( idx => idx == (int)PlayerState.PLSTATE_DOWN_EXEC )
				.Subscribe( _ => SeqPlayerStateDownExec())
				.AddTo(gameObject);
		
			///攻撃の処理
			OnUpdateSequence
				.Where( idx => idx == (int)PlayerState.PLSTATE_ATACK )
				.Subscribe( _ => SeqPlayerStateAtack())
				.AddTo(gameObject);
		
			///勝利の処理
			OnUpdateSequence
				.Where( idx => idx == (int)PlayerState.PLSTATE_WIN )
				.Subscribe( _ => SeqPlayerStateWin())
				.AddTo(gameObject);
		
			///勝利実行の処理
			OnUpdateSequence
				.Where( idx => idx == (int)PlayerState.PLSTATE_WIN_EXEC )
				.Subscribe( _ => SeqPlayerStateWinExec())
				.AddTo(gameObject);
		
		
			///左実行の処理
			OnFixedUpdateSequence
				.Where( idx => idx == (int)PlayerState.PLSTATE_LEFT_EXEC )
				.Subscribe( _ => SeqPlayerStateLeftExec())
				.AddTo(gameObject);
		
			///右実行の処理
			OnFixedUpdateSequence
				.Where( idx => idx == (int)PlayerState.PLSTATE_RIGHT_EXEC )
				.Subscribe( _ => SeqPlayerStateRightExec())
				.AddTo(gameObject);
		
			///ジャンプの処理
			OnFixedUpdateSequence
				.Where( idx => idx == (int)PlayerState.PLSTATE_JUMP )
				.Subscribe( _ => SeqPlayerStateJump())
				.AddTo(gameObject);
		
			///ジャンプ実行の処理
			OnFixedUpdateSequence
				.Where( idx => idx == (int)PlayerState.PLSTATE_JUMP_EXEC )
				.Subscribe( _ => SeqPlayerStateJumpExec())
				.AddTo(gameObject);
		
			///リカバリの処理
			OnFixedUpdateSequence
				.Where( idx => idx == (int)PlayerState.PLSTATE_RECOVERY )
				.Subscribe( _ => SeqPlayerStateRecovery())
				.AddTo(gameObject);
		}

		///---------------------------------
		///更新処理
		///---------------------------------
		private void Update()
		{
			SequenceUpdate();
		}

		///---------------------------------
		///固定更新処理
		///---------------------------------
		private void FixedUpdate()
		{
			SequenceFixedUpdate();

			///インデックスが異なる場合は前回シーケンスの変更
			if( _SeqIndex != _SeqIndexLast )
			{
				_SeqIndexLast = _SeqIndex;
			}
		}

		///----------------------------------
		///左ボタンタップ処理
		///----------------------------------
		public void TapLeft()
		{
			// Taps count only while running and not already at the left edge, so a lane change
			// cannot start mid-jump, mid-move or while down, and the lane index never drops below
			// 0.
			if( IsPlayerStateJump() == false && 
				IsPlayerStateLeftRight() == false && 
			 	_SeqIndex == (int)PlayerState.PLSTATE_RUN && 
			 	_playerLane > PlayerLane.PLLANE_LEFT )
			{
				_SeqIndex = (int)PlayerState.PLSTATE_LEFT;
			}
		}
		///----------------------------------
		///右ボタンタップ処理
		///----------------------------------
		public void TapRight()
		{
			// Mirror of TapLeft; the edge check keeps the lane index from passing PLLANE_RIGHT.
			if( IsPlayerStateJump() == false && 
				IsPlayerStateLeftRight() == false && 
				_SeqIndex == (int)PlayerState.PLSTATE_RUN && 
				_playerLane < PlayerLane.PLLANE_RIGHT )
			{
				_SeqIndex = (int)PlayerState.PLSTATE_RIGHT;
			}
		}

		///---------------------------------
		///クリア判定
		///---------------------------------
		public bool CheckClear()
		{
			// Clear is reported only once the player has been caught and is plainly running, so a
			// lane change or jump in progress delays it.
			if( _IsCatch == true && 
				IsPlayerStateJump() == false &&
				IsPlayerStateLeftRight() == false &&
				_SeqIndex == (int)PlayerState.PLSTATE_RUN )
			{
				return true;
			}
			return false;
		}
		public void CheckGameOver()
		{
			///-----------------------------------
			///ゲームオーバー処理
			///-----------------------------------
			if( PlayerManager_.getGameControl.getHpGauge_.getNowHp_ == 0 )
			{
				// Runs as the completion callback of the knock-back move in SeqPlayerStateDown;
				// with HP at zero, switching to IDLE stops DOWN_EXEC from going on to recovery.
				_SeqIndex = (int)PlayerState.PLSTATE_IDLE;
				PlayerManager_._IsGameover = true;
			}
		}

		///----------------------------------
		///障害物触れた時の処理
		///----------------------------------
		private void OnTriggerEnter(Collider collider)
		{
			// Obstacle hits count in any state, but Wave hits only in RUN, so a jump or lane
			// change passes through waves; being caught or invincible ignores both.
			if( collider.gameObject.CompareTag( "Obstacle" ) == true ||
				collider.gameObject.CompareTag( "Wave" ) == true )
			{
				if( _IsCatch == true || 
					InvisibleFlag_ == true || 
					( collider.gameObject.CompareTag( "Wave" ) == true && 
					_SeqIndex != (int)PlayerState.PLSTATE_RUN ) )
				{
					return;
				}
	
				_SeqIndex = (int)PlayerState.PLSTATE_DOWN;
				
				///敵の移動スピードを取得
				var ObstObj =  collider.gameObject.GetComponent<ObstacleBase>();
				if( ObstObj != null )
				{
					MoveSpeed_ = ObstObj.getObstacleManager.getMoveSpeed_;
				}
			}
		}

		///----------------------------------
		///無敵時間を関数として作る
		///----------------------------------
		public void InvisibleTimeStart( float FlashTime_ )
		{
			// The coroutine runs on PauseManager's instance, so it belongs to that object rather
			// than to this player.
			PauseManager._Instance.StartCoroutine( InvisibleTime( FlashTime_ ) );
		}
		private System.Collections.IEnumerator InvisibleTime( float FlashTime_ )
    	{
			InvisibleFlag_ = true;
			_ModelFlash.FlashStart( true, FlashTime_, null);

			///-------------------------------
			///モデル分滅が終了するまで待つ
			///-------------------------------
			while( _ModelFlash.getFlashFlag == true )
			{
				// InvisibleFlag_ stays true until ModelFlash reports its flash has finished,
				// checked once per frame.
				yield return null;
			}

       		InvisibleFlag_ = false;
   		}
#region IFフック
		///-----------------------------------------
		///プレイヤーが左右移動していいかの判定
		///-----------------------------------------
		private bool IsPlayerStateLeftRight()
		{
			if( _SeqIndex == (int)PlayerState.PLSTATE_LEFT 	  	  || 
				_SeqIndex == (int)PlayerState.PLSTATE_LEFT_EXEC   ||
				_SeqIndex == (int)PlayerState.PLSTATE_RIGHT 	  ||
				_SeqIndex == (int)PlayerState.PLSTATE_RIGHT_EXEC  )
			{
				return true;
			}
			return false;
		}

		///---------------------------------------------
		///プレイヤーがジャンプしていいかの判定
		///---------------------------------------------
		private bool IsJumpReady()
		{
			// Jumping starts only from RUN, so it cannot be re-triggered mid-jump or begin during
			// a lane change or a down.
			if( _SeqIndex == (int)PlayerState.PLSTATE_RUN  )
			{
				return true;
			}
			return false;
		}

		///---------------------------------------------
		///プレイヤーのジャンプ中の判定
		///---------------------------------------------
		private bool IsPlayerStateJump()
		{
			if( _SeqIndex == (int)PlayerState.PLSTATE_JUMP || 
				_SeqIndex == (int)PlayerState.PLSTATE_JUMP_EXEC )
			{
				return true;
			}
			return false;
		}
#endregion //IF

#region 待機
	///-------------------------------
	///PLAYER状態待機:設定
	///-------------------------------
		public void SetPlayerStateIdle()
		{
			_SeqIndex = (int)PlayerState.PLSTATE_IDLE;
		}
	///-------------------------------
	///PLAYER状態待機:処理
	///-------------------------------
		private void SeqPlayerStateIdle()
		{
			_SeqIndex = (int)PlayerState.PLSTATE_IDLE_EXEC;
		}
#endregion //待機
#region 登場
	///-------------------------------
	///PLAYER状態登場:設定
	///-------------------------------
		public void SetPlayerStateShow()
		{
			_SeqIndex = (int)PlayerState.PLSTATE_SHOW;
		}
	///-------------------------------
	///PLAYER状態登場:処理
	///-------------------------------
		private void SeqPlayerStateShow()
		{
			// Walks from PlShowPos, where PlayerManager spawns the player, to PlStartPos at half
			// the field speed; LandingAction_ goes in the same argument slot that carries the
			// completion callbacks of the down and recovery moves.
			_ConstantSpeedMove.TargetMoveStart( _MinigameData.PlStartPos, _MinigameData.FieldMoveSpeed / 2f, false, true, LandingAction_ );

			_AnimationManager.AnimationChange( "RUN", true, true );
			// Animation speed follows the stage's FieldSpeed_, so the run cycle keeps pace with
			// the scroll.
			_AnimationManager.AnimationSpeedChange( PlayerManager_.getGameControl.getStageLevel_.FieldSpeed_ );

			_SeqIndex = (int)PlayerState.PLSTATE_SHOW_EXEC;
		}
#endregion //登場
#region 走行
	///-------------------------------
	///PLAYER状態走行:設定
	///-------------------------------
		public void SetPlayerStateRun( bool MotionBlend_ )
		{
			// Faces the player toward -z, against the field's +z scroll.
			gameObject.transform.LookAt( new Vector3( gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z - 1.0f ) );
			
			_AnimationManager.AnimationChange( "RUN", MotionBlend_, true );
			_AnimationManager.AnimationSpeedChange( PlayerManager_.getGameControl.getStageLevel_.FieldSpeed_ );

			_SeqIndex = (int)PlayerState.PLSTATE_RUN;
		}
#endregion //走行
#region 左移動
	///-------------------------------
	///PLAYER状態左移動:処理
	///-------------------------------
		private void SeqPlayerStateLeft()
		{
			// Only the target lane changes here; the current lane is updated by
			// SeqPlayerStateLeftExec when the player arrives.
			_playerLaneNext -= 1;
			_SeqIndex = (int)PlayerState.PLSTATE_LEFT_EXEC;
		}
	///-------------------------------
	///PLAYER状態左移動:処理
	///-------------------------------
		private void SeqPlayerStateLeftExec()
		{
			Vector3 NextPos = _rigidbody.position;
			int Lane = (int)_playerLaneNext;

			// Moving left raises x, so PlayerLinePos must fall from LEFT to RIGHT; if the target
			// is not above the current x, the first step snaps to it. Called from FixedUpdate,
			// Time.deltaTime is the fixed step: speed 10, FieldSpeed_ 1.5 and a 0.02 s step move
			// 0.3 per step, so a 2-unit gap takes seven steps, the last clamped.
			NextPos.x += _MinigameData.FieldMoveSpeed * PlayerManager_.getGameControl.getStageLevel_.FieldSpeed_ * Time.deltaTime;

			///--------------------------
			///指定位置に着いていたら
			///--------------------------
			if( NextPos.x >= _MinigameData.PlayerLinePos[Lane] )
			{
				// Clamping before MovePosition leaves the player exactly on the lane line.
				NextPos.x = _MinigameData.PlayerLinePos[Lane];
				_playerLane = _playerLaneNext;
				_SeqIndex = (int)PlayerState.PLSTATE_RUN;
			}

			///--------------------------
			///移動処理
			///--------------------------
			_rigidbody.MovePosition( NextPos );
		}
#endregion //左移動
#region 右移動
	///-------------------------------
	///PLAYER状態右移動:処理
	///-------------------------------
		private void SeqPlayerStateRight()
		{
			_playerLaneNext += 1;
			_SeqIndex = (int)PlayerState.PLSTATE_RIGHT_EXEC;
		}
	///-------------------------------
	///PLAYER状態右移動:処理
	///-------------------------------
		private void SeqPlayerStateRightExec()
		{
			Vector3 NextPos = _rigidbody.position;
			int Lane = (int)_playerLaneNext;
			
			// Mirror of the left move: x falls until it reaches the lane position.
			NextPos.x -= _MinigameData.FieldMoveSpeed * PlayerManager_.getGameControl.getStageLevel_.FieldSpeed_ * Time.deltaTime;
			
			///--------------------------
			///指定位置に着いていたら
			///--------------------------
			if( NextPos.x <= _MinigameData.PlayerLinePos[Lane] )
			{
				NextPos.x = _MinigameData.PlayerLinePos[Lane];
				_playerLane = _playerLaneNext;
				_SeqIndex = (int)PlayerState.PLSTATE_RUN;
			}

			///--------------------------
			///移動処理
			///--------------------------
			_rigidbody.MovePosition( NextPos );
		}
#endregion //右移動
#region ジャンプ
	///-------------------------------
	///PLAYER状態ジャンプ:設定
	///-------------------------------
		public void SetPlayerStateJump()
		{
			if( IsJumpReady() == true )
			{
				_SeqIndex = (int)PlayerState.PLSTATE_JUMP;
			}
		}
	///-------------------------------
	///PLAYER状態ジャンプ:処理
	///-------------------------------
		private void SeqPlayerStateJump()
		{
			// The jump is animation only; its effect in play is that the state is no longer RUN,
			// so Wave triggers are ignored until it ends.
			_AnimationManager.AnimationChange( "JUMP", false, true );
			_AnimationManager.AnimationSpeedChange( PlayerManager_.getGameControl.getStageLevel_.FieldSpeed_ );

			StartCoroutine( _AnimationManager.WaitAnimation() );
			_SeqIndex = (int)PlayerState.PLSTATE_JUMP_EXEC;
		}
	///-------------------------------
	///PLAYER状態ジャンプ中:処理
	///-------------------------------
		private void SeqPlayerStateJumpExec()
		{
			// Returns to RUN with motion blend on the first fixed step where the wait flag reads
			// false.
			if( _AnimationManager.getWaitEndFlag_ == false )
			{
				SetPlayerStateRun( true );
			}
		}
#endregion //ジャンプ
#region ダウン
	///-------------------------------
	///PLAYER状態ダウン:設定
	///-------------------------------
		public void SetPlayerStateDown()
		{
			_SeqIndex = (int)PlayerState.PLSTATE_DOWN;
		}
	///-------------------------------
	///PLAYER状態ダウン:処理
	///-------------------------------
		private void SeqPlayerStateDown()
		{
			// Runs once per hit: HP drops by one and the state moves on to DOWN_EXEC, so the
			// damage is not repeated on the next frame.
			_AnimationManager.AnimationChange( "DAMAGE", true, true );

			///---------------------------
			///プレイヤーのダメージ処理
			///---------------------------
			PlayerManager_.getGameControl.getHpGauge_.SetHp( PlayerManager_.getGameControl.getHpGauge_.getNowHp_ - 1);
		
			_SeqIndex = (int)PlayerState.PLSTATE_DOWN_EXEC;

			// Invincible from the hit through recovery; InvisibleTime clears it after the recovery
			// flash.
			InvisibleFlag_ = true;

			///忍者の等速移動の移動処理を停止する
			_NinjaControl.getConstantSpeedMove.TargetMovePause();

			// Knocks the player back to LineOutPos on z at the hit obstacle's speed, keeping x and
			// y, and runs CheckGameOver on arrival; the ninja paused just above resumes in the
			// recovery callback.
			_ConstantSpeedMove.TargetMoveStart( new Vector3( transform.position.x, transform.position.y, _MinigameData.LineOutPos ), MoveSpeed_, false, true, CheckGameOver );

		}

	///-------------------------------
	///PLAYER状態ダウン中:処理
	///-------------------------------
		private void SeqPlayerStateDownExec()
		{
			// Waits FieldOutTime seconds of frame time before recovering, e.g. 1.5 s is about 90
			// frames at 60 fps; the counter is reset in SeqPlayerStateRecovery, and once
			// CheckGameOver sets IDLE this handler no longer runs.
			if( RecoveryTimeCount_ < _MinigameData.FieldOutTime )
			{
				RecoveryTimeCount_ += Time.deltaTime;
			}
			else
			{
				_SeqIndex = (int)PlayerState.PLSTATE_RECOVERY;
			}
		}
#endregion //ダウン
#region リカバリー
	///-------------------------------
	///PLAYER状態リカバリー:処理
	///-------------------------------
		private void SeqPlayerStateRecovery()
		{
			///---------------------------
			///復帰するレーンのチェック
			///---------------------------
			if( _playerLane != _playerLaneNext )
			{
				// A hit during a lane change leaves _playerLaneNext ahead of _playerLane; the
				// player is snapped straight to the target lane's x so both agree again.
				float LanePos = 0.0f;

				LanePos = _MinigameData.PlayerLinePos[ (int)_playerLaneNext ];

				transform.position = new Vector3( LanePos, transform.position.y, transform.position.z );

				_playerLane = _playerLaneNext;
			}

			///---------------------------
			///移動設定
			///---------------------------

			///モデルの無敵点滅起動
			InvisibleTimeStart( 0f );


			///---------------------------
			///走るモーションに変更
			///---------------------------
			_AnimationManager.AnimationChange( "RUN", true, true );
			_AnimationManager.AnimationSpeedChange( PlayerManager_.getGameControl.getStageLevel_.FieldSpeed_ );
		
			
			///------------------------------
			///リカバリの移動中の設定
			///------------------------------
			RecoveryTimeCount_ = 0.0f;
			// On reaching the start z, TargetMovePause toggles the ninja's constant-speed move,
			// paused at the hit, back on, and running resumes.
			System.Action Action_ = () =>
				{
					_NinjaControl.getConstantSpeedMove.TargetMovePause();

					_SeqIndex = (int)PlayerState.PLSTATE_RUN;
				};
			// Returns to PlStartPos on z at half the field speed, the same speed as the entrance.
			_ConstantSpeedMove.TargetMoveStart( new Vector3( transform.position.x, transform.position.y, _MinigameData.PlStartPos.z ), _MinigameData.FieldMoveSpeed / 2f, false, true, Action_ );

		
			///移動が終わったら走る状態へ移行する

			_SeqIndex = (int)PlayerState.PLSTATE_RECOVERY_EXEC;
		}
#endregion //リカバリー
#region 攻撃成功
	///-------------------------------
	///PLAYER状態攻撃成功:設定
	///-------------------------------
		public void SetPlayerStateAtack()
		{
			_SeqIndex = (int)PlayerState.PLSTATE_ATACK;
		}
	///-------------------------------
	///PLAYER状態攻撃成功:処理
	///-------------------------------
		private void SeqPlayerStateAtack()
		{
			// Moved to ATACK_EXEC first so the one-off setup below runs a single time.
			_SeqIndex = (int)PlayerState.PLSTATE_ATACK_EXEC;

			gameObject.transform.LookAt( _NinjaControl.gameObject.transform );
			_AnimationManager.AnimationChange( "ATACK", true, true );
			StartCoroutine( _AnimationManager.WaitAnimation() );
		}
#endregion //攻撃成功
#region 勝利
	///-------------------------------
	///PLAYER状態勝利:設定
	///-------------------------------
		public void SetPlayerStateWin()
		{
			_SeqIndex = (int)PlayerState.PLSTATE_WIN;
		}
	///-------------------------------
	///PLAYER状態勝利:処理
	///-------------------------------
		private void SeqPlayerStateWin()
		{
			_SeqIndex = (int)PlayerState.PLSTATE_WIN_EXEC;

			gameObject.transform.LookAt( _NinjaControl.gameObject.transform );

			///勝利モーションに変更
			_AnimationManager.AnimationChange( "WIN", true, true );
			StartCoroutine( _AnimationManager.WaitAnimation() );
		}
	///-------------------------------
	///PLAYER状態勝利実行:処理
	///-------------------------------
		private void SeqPlayerStateWinExec()
		{
			if( _AnimationManager.getWaitEndFlag_ == false )
			{
				// Going straight to IDLE_EXEC skips the IDLE handler, and the clear flag is raised
				// only after the win animation has ended.
				_SeqIndex = (int)PlayerState.PLSTATE_IDLE_EXEC;
				PlayerManager_.getGameControl.setClearFlag_ = true;
			}
		}
#endregion //勝利
#region ダメージ処理
		///---------------------------------
		///敵ダメージ処理
		///---------------------------------
		public void SetEnemyDamage()
		{
			_NinjaControl.SetSequenceLose();
		}
#endregion //ダメージ処理
	}
}
///-- end ---
