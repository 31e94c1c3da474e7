/*
 * Runs the player runner across three lanes as a state machine. In Start, each handled PlayerState
 * value gets a handler subscribed to OnUpdateSequence, and writing _SeqIndex chooses which handler
 * runs on the next sequence update. A plain state does its one-time work and hands over to its
 * _EXEC partner, which repeats until it changes state itself or outside code does. Trigger
 * contacts drive most changes: obstacles end the run or, with a shield, start a defence; bridge
 * checkpoints stop the field and begin a sideways move; shields arm the swords; goal and game-over
 * zones end play. Game-over and clear flags go to the parent PlayerManager, which also forwards
 * outside requests to run or go down.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using Common;

namespace MiniGame01
{
	public class PlayerControl : SequenceMonoBehaviour
	{
        //  プレイヤーが右にいるか左にいるか
		public enum PlayerLane
		{
			PLLANE_LEFT,
			PLLANE_CENTER,
			PLLANE_RIGHT,
		}
		
		/// <summary>
		/// IDLE_EXEC, START_EXEC, GAMEOVER_EXEC and MAX have no handler in Start, so the player
		/// stays in them until _SeqIndex is written from outside or by a trigger.
		/// </summary>
		enum PlayerState
		{
			PLSTATE_IDLE,
			PLSTATE_IDLE_EXEC,
			PLSTATE_START,
			PLSTATE_START_EXEC,
			PLSTATE_RUN,
			PLSTATE_RUN_EXEC,
			PLSTATE_RUN_L,
			PLSTATE_RUN_L_EXEC,
			PLSTATE_RUN_R,
			PLSTATE_RUN_R_EXEC,
			PLSTATE_DOWN,
			PLSTATE_DOWN_EXEC,
			PLSTATE_DEFENCE,
			PLSTATE_DEFENCE_EXEC,
			PLSTATE_RETURN_RUN,
			PLSTATE_RETURN_RUN_EXEC,
			PLSTATE_GAMEOVER,
			PLSTATE_GAMEOVER_EXEC,
			PLSTATE_MAX,
		}
		

		/// <summary>
        /// アニメーターマネージャ
        /// </summary>
		[SerializeField][Header("AnimationManager")]
		AnimationManager2 _AnimationManager;
		/// <summary>
		/// ミニゲームデータ ScriptableObject
		/// </summary>
		[SerializeField][Header("ミニゲームデータ ScriptableObject")]
		public MiniGame01Data _MinigameData;
		/// <summary>
        /// 刀オブジェクトのリスト
        /// </summary>
		[SerializeField][Header("刀オブジェクトリスト")]
		List<GameObject> _SwordObjectList;
		/// <summary>
        /// 等速移動ユーティリティクラスのインスタンス
        /// </summary>
		[SerializeField][Header("等速移動クラス")]
		ConstantSpeedMove _ConstantSpeedMove;	
		
		/// <summary>
		/// シーケンスインデックス 前回
		/// </summary>
		int _SeqIndexLast;

        /// <summary>
        /// プレイヤーマネージャのインスタンス
        /// </summary>
		PlayerManager _playerManager;
		/// <summary>
        /// ミニゲーム01 ステージオブジェクトのインスタンス
        /// </summary>
		Minigame01_GameStage GameStage_;
		/// <summary>
        /// 剛体制御用ユティリティクラス格納オブジェクト
        /// </summary>
		Rigidbody _rigidbody;
		/// <summary>
        /// プレイヤーの現在位置
        /// </summary>
		PlayerLane _playerLane;	
		/// <summary>
        /// プレイヤーの座標2（処理専用）
        /// </summary>
		Vector3 _prevPos;

		/// <summary>
        /// シールド取得状態
        /// </summary>
		bool _isShield;		

		/// <summary>
        /// 爆弾当たり判定
        /// </summary>
		BombControl HitBomb_;

		/// <summary>
        /// アニメーションマネージャーを取得
        /// </summary>
		public AnimationManager2 getAnimationManager
		{
			get { return _AnimationManager; }
		}

		/// <summary>
        /// 当たり判定
        /// </summary>
		public bool _IsHit {get;set;}
		
		/// <summary>
        /// FieldManager（フィールドマネージャ）
        /// </summary>
		public FieldManager _fieldManager {get;set;}

		/// <summary>
		/// ゲームオブジェクトプロパティ
		/// </summary>
		public Minigame01_GameStage setGameStage_{ set { GameStage_ = value; }}
		
		/// <summary>
		/// 現在のレーンを取得
		/// </summary>
		/// <value>プレイヤーレーン</value>
		public PlayerLane getPlayerLane_{ get{ return _playerLane; } }
		
		/// <summary>
		/// プレイヤーの盾取得フラグ
		/// </summary>
		/// <value>フラグ値</value>
		public bool getShieldFlag
		{
			get{
				return _isShield;
			}
		}
		
		/// <summary>
		/// 爆弾チェックプロパティ
		/// </summary>
		/// <value>爆弾処理</value>
		public BombControl isHitBomb_
		{
			get{
				return HitBomb_;
			}
			set{
				HitBomb_ = value;
			}
		}

		/// <summary>
		/// プレイヤー走る処理
		/// </summary>
		public void SetPlayerStateRun()
		{
			// RUN's handler moves straight to RUN_EXEC; outside code, such as
			// PlayerManager.SetPlayerStateRun, uses this to end the wait in START_EXEC or
			// IDLE_EXEC.
			_SeqIndex = (int)PlayerState.PLSTATE_RUN;
		}

		/// <summary>
		/// プレイヤー死亡状態セット
		/// </summary>
		public void SetPlayerStateDown()
		{
			// Forces DOWN from any state, including during a lane change or a defence.
			_SeqIndex = (int)PlayerState.PLSTATE_DOWN;
		}

		/// <summary>
		/// スタートステートの処理
		/// </summary>
		public void SetPlayerStateStart()
		{
			// START does a timed move and then waits in START_EXEC, which does nothing until RUN
			// is set.
			_SeqIndex = (int)PlayerState.PLSTATE_START;
		}

		/// <summary>
		/// プレイヤーLRステート
		/// </summary>
		/// <returns>値判定</returns>
		bool IsPlayerStateLeftRight()
		{
			// Returns false for every state.
			return false;
		}

		/// <summary>
		/// プレイヤー死亡時のフラグ真処理
		/// </summary>
		void SetGameover()
		{
			// _IsHit must be true before PlayerManager.SetPlayerStateDown or
			// SetPlayerStateGameover will act.
			_playerManager._IsGameover = true;
			_IsHit = true;
		}
		
		/// <summary>
		/// 当たり判定接触時の処理
		/// </summary>
		/// <param name="collider">スポーンされたオブジェクトの当たり判定オブジェクト</param>
		void OnTriggerEnter(Collider collider)
		{
			// Obstacles only count in RUN_EXEC or RETURN_RUN_EXEC; during a start, lane change,
			// defence or down they pass without effect.
			if(collider.gameObject.CompareTag("Obstacle"))
			{
				if(_SeqIndex == (int)PlayerState.PLSTATE_RUN_EXEC 
					|| _SeqIndex == (int)PlayerState.PLSTATE_RETURN_RUN_EXEC)
				{
					// Only the first bomb is kept in HitBomb_ until isHitBomb_ is set back to null
					// from outside.
					if(_isShield)
					{
						if ( HitBomb_ == null )
						{
							HitBomb_ = collider.gameObject.
								GetComponent<BombControl>();
						}
						_SeqIndex = (int)PlayerState.PLSTATE_DEFENCE;
					} 
					else 
					{
						_SeqIndex = (int)PlayerState.PLSTATE_DOWN;
						SetGameover();
					}
				} 
			} else if(collider.gameObject.CompareTag("Checkpoint_L")) 
			{
				// A checkpoint starts a sideways move only in RUN_EXEC and only for a matching
				// bridge type. The lane's SetColliderOff is called and the field is halted, and
				// the field starts again when the move lands on a lane.
				CheckPoint checkPoint = collider.gameObject.
					GetComponent<CheckPoint>();
				
				LaneControl	laneControl = checkPoint.GetLaneControl;
				
				if(_SeqIndex == (int)PlayerState.PLSTATE_RUN_EXEC &&
					laneControl._BridgeType == LaneControl.
					BridgeType.BRDTYPE_L)
				{
					laneControl.SetColliderOff();
					_fieldManager.SetMoveStop();					
					// A left bridge at an L checkpoint moves the player toward decreasing x.
					_SeqIndex = (int)PlayerState.PLSTATE_RUN_R;
				}
			} else if(collider.gameObject.CompareTag("Checkpoint_C")) 
			{
				CheckPoint checkPoint = collider.gameObject.
					GetComponent<CheckPoint>();
				
				LaneControl	laneControl = checkPoint.GetLaneControl;
				// A center checkpoint goes left on a left bridge and right on a right bridge, both
				// only while running.
				if(_SeqIndex == (int)PlayerState.PLSTATE_RUN_EXEC &&
					laneControl._BridgeType == LaneControl.
					BridgeType.BRDTYPE_L)
				{
					laneControl.SetColliderOff();
					_fieldManager.SetMoveStop();					
					_SeqIndex = (int)PlayerState.PLSTATE_RUN_L;
				} else if(_SeqIndex == (int)PlayerState.PLSTATE_RUN_EXEC &&
					laneControl._BridgeType == LaneControl.
					BridgeType.BRDTYPE_R)
				{
					laneControl.SetColliderOff();
					_fieldManager.SetMoveStop();					
					_SeqIndex = (int)PlayerState.PLSTATE_RUN_R;
				}
			} else if(collider.gameObject.CompareTag("Checkpoint_R")) 
			{
				CheckPoint checkPoint = collider.gameObject.
					GetComponent<CheckPoint>();
				
				LaneControl	laneControl = checkPoint.GetLaneControl;
				// A right bridge at an R checkpoint moves the player toward increasing x.
				if(_SeqIndex == (int)PlayerState.PLSTATE_RUN_EXEC &&
					laneControl._BridgeType == LaneControl.
					BridgeType.BRDTYPE_R)
				{
					laneControl.SetColliderOff();
					_fieldManager.SetMoveStop();					
					_SeqIndex = (int)PlayerState.PLSTATE_RUN_L;
				}
				
			} else if(collider.gameObject.CompareTag("Shield")) 
			{
				// Each shield pickup adds one to the item count and calls Hit, even when a shield
				// is already held; only the first pickup changes the animation and shows the
				// swords.
				ShildControl shildControl = collider.gameObject.
					GetComponent<ShildControl>();
				GameStage_.getGameControl_.addGetItemVal_ = 1;
				shildControl.Hit(this);

				if(_isShield == false)
				{
					_isShield = true;
					// ITEM_RUN stays in place while the shield is held; RETURN_RUN_EXEC later
					// switches back to RUN.
					_AnimationManager.AnimationChange("ITEM_RUN",true,true);
					for(int i = 0; i < _SwordObjectList.Count; ++i)
					{
						_SwordObjectList[i].SetActive(true);
					}
				}
				
			} else if(collider.gameObject.CompareTag("GameOver"))
			{
				// Applies in any state, with no check of _SeqIndex.
				SetGameover();
				_SeqIndex = (int)PlayerState.PLSTATE_GAMEOVER;
			} else if(collider.gameObject.CompareTag("Goal"))
			{
				// The field stops while MoveGoal keeps the player moving on its own; _IsClear is
				// what PlayerManager.IsClear reports.
				_fieldManager.SetMoveStop();
				StartCoroutine( MoveGoal() );
				_playerManager._IsClear = true;
			}	
		}
		
		/// <summary>
		///  ゴールした時に移動するコルーチン
		/// </summary>
		/// <returns>IEnumerator yield</returns>
		IEnumerator MoveGoal()
		{
			// This loop never ends by itself. Each frame it moves toward -z by level MoveSpeed_ ×
			// PlayerMoveSpeed × frame time; for example, 1.5 × 4 × 0.02 s gives 0.12 units per
			// frame. The level row is read every frame, so a level-up changes the speed at once.
			while(true)
			{
				Vector3 nextPos = new Vector3 (
					transform.position.x, 
					transform.position.y, 
					transform.position.z - GameStage_.getStageLevelData_.MoveSpeed_ * _MinigameData.PlayerMoveSpeed * Time.deltaTime
					);
				
				Vector3 diff = nextPos - _prevPos;
				
				_rigidbody.MovePosition (nextPos);
				
				_prevPos = nextPos;
				
				yield return null;				
			}
		}
		
		/// <summary>
		/// プレイヤーIdleステート
		/// </summary>
		void SeqPlayerStateIdle()
		{
			// Swords are hidden, then the player waits in IDLE_EXEC.
			for(int i = 0; i < _SwordObjectList.Count; ++i)
			{
				_SwordObjectList[i].SetActive(false);
			}
			_SeqIndex = (int)PlayerState.PLSTATE_IDLE_EXEC;
		}	
		
		/// <summary>
		/// プレイヤーStartステート
		/// </summary>
		void SeqPlayerStateStart()
		{
			// ConstantSpeedMove carries the player to Vector3.zero over PlayerFirstMoveTime, with
			// no callback when it ends.
			_ConstantSpeedMove.TargetMoveForTimeStart(
				Vector3.zero,							//	最終座標
				_MinigameData.PlayerFirstMoveTime, 				//	移動時間
				true,
				true,
				null								//	終了時実行デリゲート
				);
			_SeqIndex = (int)PlayerState.PLSTATE_START_EXEC;
		}
		
		/// <summary>
		/// プレイヤーRunステート
		/// </summary>
		void SeqPlayerStateRun()
		{
			_SeqIndex = (int)PlayerState.PLSTATE_RUN_EXEC;
		}

		/// <summary>
		/// プレイヤーRun実行中ステート
		/// </summary>
		void SeqPlayerStateRunExec()
		{
			// Faces -z, the running direction used by MoveGoal. PlayerMoveSpeed only sets how far
			// ahead the look target is, so the facing stays the same as long as it is positive.
			transform.LookAt(new Vector3(
				transform.position.x, 
				transform.position.y, 
				transform.position.z - _MinigameData.PlayerMoveSpeed)
				);
		}
		
		/// <summary>
		/// Lレーン中ステート
		/// </summary>
		void SeqPlayerStateRunL()
		{
			//	左の場合は何もしない
			if(_playerLane == PlayerLane.PLLANE_LEFT)
			{
				_SeqIndex = (int)PlayerState.PLSTATE_RUN_EXEC;
				return;
			}
			
			// Faces +x, the direction of this move, and records the start position before the
			// stepwise move.
			transform.LookAt(new Vector3(
				transform.position.x + 	_MinigameData.PlayerMoveSpeed, 
				transform.position.y, 
				transform.position.z)
				);
			_prevPos = transform.position;
			_SeqIndex = (int)PlayerState.PLSTATE_RUN_L_EXEC;
		}	
		
		
		/// <summary>
		/// Lレーン実行中ステート
		/// </summary>
		void SeqPlayerStateRunLExec()
		{
			// Each step moves +x by PlayerMoveSpeed × level MoveSpeed_ × frame time, for example 4
			// × 1.5 × 0.02 = 0.12 units.
			Vector3 nextPos = new Vector3 (
				transform.position.x + 	_MinigameData.PlayerMoveSpeed 
				* GameStage_.getStageLevelData_.MoveSpeed_ * Time.deltaTime, 
				transform.position.y, 
				transform.position.z);
			
			Vector3 diff = nextPos - _prevPos;
			
			_rigidbody.MovePosition (nextPos);
			
			_prevPos = nextPos;

			// The move ends once x reaches or passes the next lane toward +x. For example, from
			// centre x 0 to FieldLaneLPos 2 at 0.12 per step, the 17th step reaches 2.04 and the
			// player is placed at exactly 2. The lane is then updated, running resumes and the
			// field restarts; the left lane never reaches this switch.
			switch(_playerLane)
			{
				case PlayerLane.PLLANE_CENTER:	
					if(nextPos.x >= _MinigameData.FieldLaneLPos)
					{
						// The overshoot is discarded by moving to the lane x, keeping the current
						// y and z.
						Vector3 laneNextPos = new Vector3(
							_MinigameData.FieldLaneLPos, 
							transform.position.y, 
							transform.position.z);
						_rigidbody.MovePosition(laneNextPos);
						_playerLane = PlayerLane.PLLANE_LEFT;
						_SeqIndex = (int)PlayerState.PLSTATE_RUN_EXEC;
						
						_fieldManager.SetMoveStart();
					}				
					break;
				case PlayerLane.PLLANE_RIGHT:	
					if(nextPos.x >= _MinigameData.FieldLaneCPos)
					{
						Vector3 laneNextPos = new Vector3(
							_MinigameData.FieldLaneCPos, 
							transform.position.y, 
							transform.position.z);
						_rigidbody.MovePosition(laneNextPos);
						_playerLane = PlayerLane.PLLANE_CENTER;
						_SeqIndex = (int)PlayerState.PLSTATE_RUN_EXEC;
						
						_fieldManager.SetMoveStart();
					}				
					break;
			}
		}
		
		/// <summary>
		/// Rレーン中ステート
		/// </summary>
		void SeqPlayerStateRunR()
		{
			//	右の場合は何もしない
			if(_playerLane == PlayerLane.PLLANE_RIGHT)
			{
				_SeqIndex = (int)PlayerState.PLSTATE_RUN_EXEC;
				return;
			}			
			// Faces -x, the direction of this move.
			transform.LookAt(new Vector3(
				transform.position.x - _MinigameData.PlayerMoveSpeed, 
				transform.position.y, transform.position.z)
				);
			_prevPos = transform.position;
			_SeqIndex = (int)PlayerState.PLSTATE_RUN_R_EXEC;
		}	

		/// <summary>
		/// Rレーン実行中ステート
		/// </summary>
		void SeqPlayerStateRunRExec()
		{
			// Steps -x by the same amount per step as the left move.
			Vector3 nextPos = new Vector3 (
				transform.position.x - _MinigameData.PlayerMoveSpeed 
				* GameStage_.getStageLevelData_.MoveSpeed_ * Time.deltaTime, 
				transform.position.y, 
				transform.position.z);
			
			Vector3 diff = nextPos - _prevPos;
			
			_rigidbody.MovePosition (nextPos);
			
			_prevPos = nextPos;

			// This mirrors the left move: from the left lane it ends at FieldLaneCPos, from the
			// centre at FieldLaneRPos, as soon as x is at or below the target.
			switch(_playerLane)
			{
				case PlayerLane.PLLANE_LEFT:	
					if(nextPos.x <= _MinigameData.FieldLaneCPos)
					{
						Vector3 laneNextPos = new Vector3(
							_MinigameData.FieldLaneCPos, 
							transform.position.y, 
							transform.position.z);
						_rigidbody.MovePosition(laneNextPos);
						_playerLane = PlayerLane.PLLANE_CENTER;
						_SeqIndex = (int)PlayerState.PLSTATE_RUN_EXEC;
						
						_fieldManager.SetMoveStart();
					}				
					break;
				case PlayerLane.PLLANE_CENTER:	
					if(nextPos.x <= _MinigameData.FieldLaneRPos)
					{
						Vector3 laneNextPos = new Vector3(
							_MinigameData.FieldLaneRPos, 
							transform.position.y, 
							transform.position.z);
						_rigidbody.MovePosition(laneNextPos);
						_playerLane = PlayerLane.PLLANE_RIGHT;
						_SeqIndex = (int)PlayerState.PLSTATE_RUN_EXEC;	
						
						_fieldManager.SetMoveStart();			
					}				
					break;
			}		
		}	

		/// <summary>
		/// プレイヤー死亡ステート
		/// </summary>
		void SeqPlayerStateDown()
		{
			// DAMAGE plays once; DOWN_EXEC is empty, so the player stays down until _SeqIndex is
			// changed from outside.
			_AnimationManager.AnimationChange("DAMAGE",false,true);
			StartCoroutine(_AnimationManager.WaitAnimation());
			_SeqIndex = (int)PlayerState.PLSTATE_DOWN_EXEC;
		}
		
		/// <summary>
		/// プレイヤー死亡中ステート
		/// </summary>
		void SeqPlayerStateDownExec()
		{

		}	
		
		/// <summary>
		/// ゲームオーバーステート
		/// </summary>
		void SeqPlayerStateGameover()
		{
			// The swords are hidden and GAMEOVER plays once, then the player parks in
			// GAMEOVER_EXEC, which has no handler.
			for(int i = 0; i < _SwordObjectList.Count; ++i)
			{
				_SwordObjectList[i].SetActive(false);
			}
			_AnimationManager.AnimationChange("GAMEOVER",true,true);
			StartCoroutine(_AnimationManager.WaitAnimation());
			_SeqIndex = (int)PlayerState.PLSTATE_GAMEOVER_EXEC;
		}

		/// <summary>
		/// プレイヤー防御ステート
		/// </summary>
		void SetPlayerStateDefence()
		{
			// The field stops while DEFENCE_START plays; the wait coroutine started here drives
			// the end flag that DEFENCE_EXEC polls.
			_AnimationManager.AnimationChange("DEFENCE_START",false,true);
			_fieldManager.SetMoveStop();

			StartCoroutine(_AnimationManager.WaitAnimation());
			_SeqIndex = (int)PlayerState.PLSTATE_DEFENCE_EXEC;
		}	

		/// <summary>
		/// プレイヤー防御中ステート
		/// </summary>
		void SetPlayerStateDefenceExec()
		{
			// The player holds here while getWaitEndFlag_ is true and moves to RETURN_RUN once it
			// reads false.
			if ( _AnimationManager.getWaitEndFlag_ == false )
			{
				_SeqIndex = (int)PlayerState.PLSTATE_RETURN_RUN;
			}
		}

		/// <summary>
		/// プレイヤー帰還ステート
		/// </summary>
		void SetPlayerStateReturnRun()
		{
			// The shield is used up here, so an obstacle hit during RETURN_RUN_EXEC without a new
			// shield ends the run. The game control is told an item was used, and the field moves
			// again during RETURN_RUN.
			_isShield = false;
			GameStage_.getGameControl_.setPlayItemFlag_ = true;
			_AnimationManager.AnimationChange("RETURN_RUN",false,true);
			_fieldManager.SetMoveStart();
			StartCoroutine(_AnimationManager.WaitAnimation());
			_SeqIndex = (int)PlayerState.PLSTATE_RETURN_RUN_EXEC;
		}	
		
		/// <summary>
		/// プレイヤー帰還中ステート
		/// </summary>
		void SetPlayerStateReturnRunExec()
		{		
			// Once RETURN_RUN has finished, the swords are hidden and normal running with the RUN
			// animation resumes.
			if ( _AnimationManager.getWaitEndFlag_ == false )
			{
				for(int i = 0; i < _SwordObjectList.Count; ++i)
				{
					_SwordObjectList[i].SetActive(false);
				}
				_SeqIndex = (int)PlayerState.PLSTATE_RUN_EXEC;
				_AnimationManager.AnimationChange("RUN",false,true);
			}
		}	
		
		/// <summary>
		/// 生成後最初の初期化
		/// </summary>
		void Start () 
		{
			// _SeqIndexLast starts equal to _SeqIndex; FixedUpdate keeps it in step.
			_SeqIndex = (int)PlayerState.PLSTATE_IDLE;
			_SeqIndexLast = _SeqIndex;

			// PlayerManager.Start sets this parent right after Instantiate, before this Start
			// runs; SetGameover writes to the manager found here.
			_playerManager = transform.parent.GetComponent<PlayerManager>();
			
			_rigidbody = GetComponent<Rigidbody> ();
			
			// Every run begins in the centre lane.
			_playerLane = PlayerLane.PLLANE_CENTER;
			
			_IsHit = false;
			
			_AnimationManager.AnimationManagerInit("RUN");
			//	シーケンス関数登録
			OnUpdateSequence
				.Where( idx => idx == (int)PlayerState.PLSTATE_IDLE )
				.Subscribe( _ => 
				{ 
					// Each subscription passes only one state's index to its handler. AddTo
					// disposes it when this GameObject is destroyed, so the handlers stop with the
					// player.
					SeqPlayerStateIdle();
				}).AddTo(this.gameObject);				
			OnUpdateSequence
				.Where( idx => idx == (int)PlayerState.PLSTATE_START )
				.Subscribe( _ => 
				{ 
					SeqPlayerStateStart();
				}).AddTo(this.gameObject);
			OnUpdateSequence
				.Where( idx => idx == (int)PlayerState.PLSTATE_RUN )
				.Subscribe( _ => 
				{ 
					SeqPlayerStateRun();
				}).AddTo(this.gameObject);
			OnUpdateSequence
				.Where( idx => idx == (int)PlayerState.PLSTATE_RUN_EXEC )
				.Subscribe( _ => 
				{ 
				SeqPlayerStateRunExec();
				}).AddTo(this.gameObject);	
			OnUpdateSequence
				.Where( idx => idx == (int)PlayerState.PLSTATE_RUN_L )
				.Subscribe( _ => 
				{ 
				SeqPlayerStateRunL();
				}).AddTo(this.gameObject);
			OnUpdateSequence
				.Where( idx => idx == (int)PlayerState.PLSTATE_RUN_R )
				.Subscribe( _ => 
				{ 
				SeqPlayerStateRunR();
				}).AddTo(this.gameObject);									
			OnUpdateSequence
				.Where( idx => idx == (int)PlayerState.PLSTATE_DOWN )
				.Subscribe( _ =>
				{
					SeqPlayerStateDown();
				}).AddTo(this.gameObject);			
			OnUpdateSequence
				.Where( idx => idx == (int)PlayerState.PLSTATE_DOWN_EXEC )
				.Subscribe( _ =>
				{
					SeqPlayerStateDownExec();
				}).AddTo(this.gameObject);
			OnUpdateSequence
				.Where( idx => idx == (int)PlayerState.PLSTATE_RUN_L_EXEC )
				.Subscribe( _ => 
				{ 
				SeqPlayerStateRunLExec();
				}).AddTo(this.gameObject);	
			OnUpdateSequence
				.Where( idx => idx == (int)PlayerState.PLSTATE_RUN_R_EXEC )
				.Subscribe( _ => 
				{ 
				SeqPlayerStateRunRExec();
				}).AddTo(this.gameObject);
			OnUpdateSequence
				.Where( idx => idx == (int)PlayerState.PLSTATE_DEFENCE )
				.Subscribe( _ => 
				{ 
				SetPlayerStateDefence();
				}).AddTo(this.gameObject);
			OnUpdateSequence
				.Where( idx => idx == (int)PlayerState.PLSTATE_DEFENCE_EXEC )
				.Subscribe( _ => 
				{ 
				SetPlayerStateDefenceExec();
				}).AddTo(this.gameObject);
			OnUpdateSequence
				.Where( idx => idx == (int)PlayerState.PLSTATE_RETURN_RUN )
				.Subscribe( _ => 
				{ 
				SetPlayerStateReturnRun();
				}).AddTo(this.gameObject);
			OnUpdateSequence
				.Where( idx => idx == (int)PlayerState.PLSTATE_RETURN_RUN_EXEC )
				.Subscribe( _ => 
				{ 
				SetPlayerStateReturnRunExec();
				}).AddTo(this.gameObject);
			OnUpdateSequence
				.Where( idx => idx == (int)PlayerState.PLSTATE_GAMEOVER )
				.Subscribe( _ => 
				{ 
				SeqPlayerStateGameover();
				}).AddTo(this.gameObject);

		}

		/// <summary>
		/// 更新
		/// </summary>
		void Update()
		{
			// SequenceUpdate and SequenceFixedUpdate come from SequenceMonoBehaviour and drive the
			// registered state handlers.
			SequenceUpdate();
		}
		
		/// <summary>
		/// 更新(物理演算等)
		/// </summary>
		void FixedUpdate()
		{
			SequenceFixedUpdate();
			if ( _SeqIndex != _SeqIndexLast )
			{
				_SeqIndexLast = _SeqIndex;
			}
		}
	}

}
