/*
 * Drives one ninja through sequence states held as an int in _SeqIndex. Public Set methods start
 * an animation or a move and switch the state. Awake subscribes handlers for the LOSE, JUMP,
 * JUMP_LANDING and SHOW states to OnFixedUpdateSequence, filtered on the index it emits. Moves are
 * handed to ConstantSpeedMove, whose callbacks either set the player's _IsCatch or run
 * LandingAction_. The NinjaManager_ and PlayerControl_ setters must be used before the methods
 * that read those fields.
 */
using UnityEngine;
using System.Linq;
using UniRx;

namespace MiniGame06
{
	/// <summary>
	/// ニンジャ制御クラス
	/// </summary>
	public class NinjaControl : Common.SequenceMonoBehaviour
	{
		/// <summary>
		/// ニンジャ シーケンス
		/// </summary>
		public enum NinjaSequence
		{
			NINSEQ_IDLE,					// 待機
			NINSEQ_SHOW,					// 登場演出
			NINSEQ_SHOW_EXEC,				// 登場演出中

			NINSEQ_MOVE,					// ゲーム中の移動

			NINSEQ_FIELD_MOVE,				// フィールド移動

			NINSEQ_JUMP,					// ジャンプ
			NINSEQ_JUMP_START,				// 着地中の飛び込み
			NINSEQ_JUMP_EXEC,				// 着地中の飛び込み実行

			NINSEQ_JUMP_LANDING,			// 着地中の待機状態
			NINSEQ_JUMP_LANDING_EXEC,		// 着地中の飛び込み開始

			NINSEQ_LOSE,					// 負け演出

			NINSEQ_SHOW_ENDLESS,			// 登場演出　エンドレス中
			NINSEQ_MAX,
		}

		#region	シーケンスパラメータ

		/// <summary>
		/// ミニゲームデータ ScriptableObject
		/// </summary>
		[SerializeField]
		[Header("ミニゲームデータ ScriptableObject")]
		private MiniGame06Data _MinigameData = null;

		/// <summary>
		/// AnimationManager
		/// </summary>
		[SerializeField]
		[Header("AnimationManager")]
		private AnimationManager2 _AnimationManager = null;
		public AnimationManager2 getAnimationManager { get { return _AnimationManager; } }
		#endregion

		#region ComponentParameter
		/// <summary>
		/// プレイヤー制御クラス
		/// </summary>
		PlayerControl PlayerControl_;
		/// <summary>
		/// Read by OnTriggerEnter, SetSequenceFieldMove and NinjaSeqLose.
		/// </summary>
		public PlayerControl setPlayerControl_ { set { PlayerControl_ = value; } }

		/// <summary>
		/// ニンジャ管理クラス
		/// </summary>
		NinjaManager NinjaManager_;
		/// <summary>
		/// Supplies the stage level, whose FieldSpeed_ scales animation speed and movement speed.
		/// </summary>
		public NinjaManager setNinjaManager_ { set { NinjaManager_ = value; } }

		/// <summary>
		/// 等速移動クラス
		/// </summary>
		[SerializeField]
		[Header( "等速移動クラス" )]
		private ConstantSpeedMove _ConstantSpeedMove = null;
		public ConstantSpeedMove getConstantSpeedMove { get { return _ConstantSpeedMove; } }

		/// <summary>
		/// 着地時の処理
		/// </summary>
		private System.Action LandingAction_;
		/// <summary>
		/// Handed to the entrance move as its callback and also run at most once on landing, after
		/// which it is cleared.
		/// </summary>
		public System.Action setLandingAction_ { set { LandingAction_ = value; } }
		#endregion

		#region	MonoBehaviour
		void Awake()
		{
			_SeqIndex = (int)NinjaSequence.NINSEQ_IDLE;

			// AddTo(gameObject) ties the subscriptions that follow to this object, so they are
			// disposed when it is destroyed.
			_AnimationManager.AnimationManagerInit( "WAIT" );

			//ゲームオーバー処理
			OnFixedUpdateSequence.Where( idx => idx == (int)NinjaSequence.NINSEQ_LOSE )
				.Subscribe( _ => NinjaSeqLose() ).AddTo(gameObject);

			//ジャンプ開始処理
			OnFixedUpdateSequence.Where( idx => idx == (int)NinjaSequence.NINSEQ_JUMP )
				.Subscribe( _ => NinjaSeqStateJumpStartExec() ).AddTo(gameObject);

			//着地処理
			OnFixedUpdateSequence.Where( idx => idx == (int)NinjaSequence.NINSEQ_JUMP_LANDING )
				.Subscribe( _ => NinjaSeqStateLanding() ).AddTo(gameObject);

			//登場演出処理
			OnFixedUpdateSequence.Where( idx => idx == (int)NinjaSequence.NINSEQ_SHOW )
				.Subscribe( _ => NinjaSeqShow() ).AddTo(gameObject);

		}

		void Update()
		{
			SequenceUpdate();
		}

		void FixedUpdate()
		{
			SequenceFixedUpdate();
		}

		/// <summary>
		/// ニンジャがジャンプ中でないか
		/// </summary>
		public bool CheckClear()
		{
			// The landing states count as clear; only the three jump states do not.
			if ( _SeqIndex != (int)NinjaSequence.NINSEQ_JUMP &&
				_SeqIndex != (int)NinjaSequence.NINSEQ_JUMP_EXEC &&
				_SeqIndex != (int)NinjaSequence.NINSEQ_JUMP_START
				)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 衝突時
		/// </summary>
		void OnTriggerEnter( Collider collider )
		{
			//ニンジャがジャンプするタイミング
			if ( collider.tag == "JumpPosition" && _SeqIndex == (int)NinjaSequence.NINSEQ_FIELD_MOVE
				 && PlayerControl_._IsCatch == false )
			{
				// Disabling the marker makes each jump point fire once. Jumps start only during
				// field movement and while the player is not caught.
				collider.enabled = false;

				//ジャンプ開始状態へ
				SetNinjaSeqStateJumpStart();
			}
		}

		/// <summary>
		/// 当たった時
		/// </summary>
		void OnCollisionEnter( Collision collision )
		{
			// In the endless entrance the ninja falls until it touches the background, and the
			// landing handler takes over on the next fixed step.
			if ( _SeqIndex == (int)NinjaSequence.NINSEQ_SHOW_ENDLESS && collision.gameObject.tag == "Background" )
			{
				_SeqIndex = (int)NinjaSequence.NINSEQ_JUMP_LANDING;
			}
		}
		#endregion

		#region NinjaSequence
		/// <summary>
		/// アイドリングに
		/// </summary>
		public void SetSequenceIdle()
		{
			_SeqIndex = (int)NinjaSequence.NINSEQ_IDLE;
		}


		/// <summary>
		/// 登場シーケンス
		/// </summary>
		public void SetSequenceShow()
		{
			this._AnimationManager.AnimationManagerInit( "RUN" );
			_AnimationManager.AnimationSpeedChange( NinjaManager_.getGameControl.getStageLevel_.FieldSpeed_ );
			// The SHOW handler starts the move and then switches to SHOW_EXEC, so the move is not
			// restarted on every fixed step.
			_SeqIndex = (int)NinjaSequence.NINSEQ_SHOW;
		}

		/// <summary>
		/// 登場シーケンス中
		/// </summary>
		private void NinjaSeqShow()
		{
			//目的のポジションに進む
			_ConstantSpeedMove.TargetMoveStart( _MinigameData.NinStartTargetPos, ( _MinigameData.FieldMoveSpeed * NinjaManager_.getGameControl.getStageLevel_.FieldSpeed_ ), LookDir_: true, MoveYFlag_: false,
				SetCallback_: LandingAction_ );

			_SeqIndex = (int)NinjaSequence.NINSEQ_SHOW_EXEC;
		}

		/// <summary>
		/// ゲーム中の移動シーケンスに
		/// </summary>
		public void SetSequenceMove()
		{
			this._AnimationManager.AnimationChange( "RUN", true, true );
			_AnimationManager.AnimationSpeedChange( NinjaManager_.getGameControl.getStageLevel_.FieldSpeed_ );
			// Looks at a point one unit toward -z, so the ninja faces -z.
			this.transform.LookAt( new Vector3( this.transform.position.x, this.transform.position.y, this.transform.position.z - 1f ) );
			_SeqIndex = (int)NinjaSequence.NINSEQ_MOVE;
		}

		/// <summary>
		/// フィールドを移動するシーケンスに
		/// </summary>
		public void SetSequenceFieldMove()
		{
			this._AnimationManager.AnimationChange( "RUN", true, true );
			_AnimationManager.AnimationSpeedChange( NinjaManager_.getGameControl.getStageLevel_.FieldSpeed_ );

			//終わった時の処理
			System.Action SeqLose = () =>
			{
				// Once set, OnTriggerEnter ignores jump markers.
				PlayerControl_._IsCatch = true;
			};

			// 目的のポジションに進む
			_ConstantSpeedMove.TargetMoveStop();
			_ConstantSpeedMove.TargetMoveForTimeStart( new Vector3( this.transform.position.x, this.transform.position.y, _MinigameData.NinNearZ ),
							NinjaManager_.getGameControl.getStageLevel_.EnemyCatchUpTime_ - 0.5f, LookDir_: false, MoveY: false, SetCallback_: SeqLose );

			_SeqIndex = (int)NinjaSequence.NINSEQ_FIELD_MOVE;
		}

		/// <summary>
		/// ニンジャの着地中`飛び込みをするシーケンスセット
		/// </summary>
		private void SetNinjaSeqStateJumpStart()
		{
			_AnimationManager.AnimationChange( "JUMP", false, true );
			_AnimationManager.AnimationSpeedChange( NinjaManager_.getGameControl.getStageLevel_.FieldSpeed_ );
			// The wait runs on the PauseManager instance. The JUMP handler polls getWaitEndFlag_
			// and goes back to running once it is false.
			Common.PauseManager._Instance.StartCoroutine( _AnimationManager.WaitAnimation() );
			_SeqIndex = (int)NinjaSequence.NINSEQ_JUMP;
		}

		/// <summary>
		/// ニンジャの着地中`飛び込みをするシーケンス実行
		/// </summary>
		private void NinjaSeqStateJumpStartExec()
		{
			//終わってるかチェック
			if ( this._AnimationManager.getWaitEndFlag_ == false )
			{
				_AnimationManager.AnimationChange( "RUN", true, true );
				_AnimationManager.AnimationSpeedChange( NinjaManager_.getGameControl.getStageLevel_.FieldSpeed_ );
				// Returning to FIELD_MOVE lets later jump markers trigger again.
				_SeqIndex = (int)NinjaSequence.NINSEQ_FIELD_MOVE;
			}
		}

		/// <summary>
		/// ニンジャの着地したかチェックするシーケンスに
		/// </summary>
		private void NinjaSeqStateLanding()
		{
			//終わってるかチェック
			if ( this._AnimationManager.getWaitEndFlag_ == false )
			{
				// Switching to LANDING_EXEC makes this run once, and clearing the action keeps it
				// from running twice.
				_SeqIndex = (int)NinjaSequence.NINSEQ_JUMP_LANDING_EXEC;

				if ( LandingAction_ != null )
				{
					LandingAction_();
					LandingAction_ = null;
				}
			}
		}

		/// <summary>
		/// 負けシーケンス
		/// </summary>
		public void SetSequenceLose()
		{
			Common.CommonCanvas._Instance.FlashInOutStart( Color.white, 0.01f, 0.1f );

			// With root motion off, the DAMAGE animation does not move the transform.
			_AnimationManager.isAnimator_.applyRootMotion = false;

			this._AnimationManager.AnimationChange( "DAMAGE", StateBlend_: true, ChangeSlot_: true );
			Common.PauseManager._Instance.StartCoroutine( _AnimationManager.WaitAnimation() );

			_SeqIndex = (int)NinjaSequence.NINSEQ_LOSE;
		}

		/// <summary>
		/// 負けシーケンス実行
		/// </summary>
		private void NinjaSeqLose()
		{
			//終わってるかチェック
			if ( this._AnimationManager.getWaitEndFlag_ == false )
			{
				// On a NORMAL stage the player is set to its win state; on any other stage type
				// the clear flag is set. Returning to IDLE afterwards makes this run once.
				if ( NinjaManager_.getGameControl.getStageParam_._StageType == StageParam.eSTAGE_TYPE.NORMAL )
				{
					//プレイヤーをゲームオーバーに
					PlayerControl_.SetPlayerStateWin();
				}
				else
				{
					//クリア
					NinjaManager_.getGameControl.setClearFlag_ = true;
				}

				_SeqIndex = (int)NinjaSequence.NINSEQ_IDLE;
			}
		}

		/// <summary>
		/// エンドレス登場演出シーケンスにセット
		/// </summary>
		public void SetSequenceEndlessShow()
		{
			this._AnimationManager.AnimationManagerInit( "JUMP" );
			_SeqIndex = (int)NinjaSequence.NINSEQ_SHOW_ENDLESS;
		}
		#endregion
	}
}
