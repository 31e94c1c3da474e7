/*
 * Drives one runner through an integer state machine. Public setters write _SeqIndex, and Start
 * subscribes a handler for each of several states on the Update and FixedUpdate sequence streams.
 * Most handlers move the state on to its _EXEC follow-on. Trigger contacts choose the next state
 * by tag, and goal contacts go up to the parent PlayerManager, which applies them to each runner
 * not yet hit. Damage sets HitFlag_, slides the runner off along z, then deactivates it and asks
 * the manager to check for game over. _SeqIndexLast is copied only in FixedUpdate, and IsJumpReady
 * relies on that lag.
 */
using System;
using System.Collections;
using UnityEngine;
using Common;
using SelraRia;
using UniRx;

namespace MiniGame10
{
    /// <summary>
    /// States are stored as ints in the base class _SeqIndex, so each comparison casts PlayerState.
    /// </summary>
    public class PlayerControl : SequenceMonoBehaviour
    {
        // ========================================================

        // Unityシーケンス管理

        // ========================================================
        // ▼プレイヤーの状態
        enum PlayerState
        {
            PLSTATE_START = 0,  // ゲーム開始
            PLSTATE_START_EXEC, // ゲーム開始後移動中
            PLSTATE_RUN,        // 走ってる
            /// <summary>
            /// This is the steady running state. Obstacle hits count only here or in RUN, and jumps
            /// may start only from here.
            /// </summary>
            PLSTATE_RUN_EXEC,
            PLSTATE_JUMP,       // ジャンプ
            PLSTATE_JUMP_EXEC,  // ジャンプ実行
            PLSTATE_DAMAGE,     // ダメージ
            PLSTATE_DAMAGE_EXEC,// ダメージ
            PLSTATE_GOAL,       // ゴール
            PLSTATE_GOAL_RUN,   // ゴールした後の移動
            PLSTATE_GOAL_END,   // ゴール後の移動終了
            PLSTATE_MAX
        }


        // ========================================================

        // システム定義

        // ========================================================

        // ▼ アニメーションを管理するクラス
        [SerializeField, Header("AnimationManager")]
        private AnimationManager2 _AnimationManager = null;


        // ▼ プレイヤーの状態
        int _SeqIndexLast = 0;              // 状態を保管しておく

        // ▼ ミニゲームデータ
        [SerializeField, Header("ミニゲームデータ ScriptableObject")]
        public MiniGame10Data _MinigameData = null;


        // ========================================================

        // ゲームデータ

        // ========================================================

        private PlayerManager _playerManager = null;    // プレイヤーマネージャー
        [SerializeField, Header("体MeshRenderer")]
        private SkinnedMeshRenderer _BodyMeshRenderer = null;   // 体のメッシュレンダラー
        public AnimationManager2 getAnimationManager_ { get { return _AnimationManager; } }                  // アニメーションの管理クラス
        public SkinnedMeshRenderer getBodyMeshRenderer { get { return _BodyMeshRenderer; } }                // 体のメッシュレンダラー
        [SerializeField, Header("等速移動クラス")]
        private ConstantSpeedMove _ConstantSpeedMove = null;    // 等速直線移動
        [SerializeField, Header("Rigidbody")]
        private Rigidbody _Rigidbody = null;                    // リジットボディ

        /// <summary>
        /// Set once on damage and never cleared in this class. The manager uses it to leave hit
        /// runners out of goal handling and to decide game over.
        /// </summary>
        bool HitFlag_ = false;                                  // 障害物に当たったかフラグ
        public bool getHitFlag_ { get { return HitFlag_; } }                // 障害物に当たったかフラグ
        /// <summary>
        /// Adds up the z travel after the goal so that SeqPlayerStateGoalRun knows when to stop.
        /// </summary>
        float GoalMoveDistance_ = 0.0f;                         // ゴールから動いた距離
        /// <summary>
        /// Kept so that damage can stop a running jump before the jump returns the state to RUN.
        /// </summary>
        Coroutine JumpCoroutine_ = null;                        // ジャンプモーションのコルーチン


        // ========================================================
        public void SetPlayerStateStart()
        {
            _SeqIndex = (int)PlayerState.PLSTATE_START;
        }
        public void SetPlayerStateRun()
        {
            _SeqIndex = (int)PlayerState.PLSTATE_RUN;
        }
        /// <summary>
        /// The hit object plays its own sound when it has an ObstacleBase. Objects without one
        /// switch to damage silently.
        /// </summary>
        public void SetPlayerStateDamage(GameObject HitObject_)
        {
            ObstacleBase ob = HitObject_.GetComponent<ObstacleBase>();
            if (ob != null)  ob.PlayHitSe();
            _SeqIndex = (int)PlayerState.PLSTATE_DAMAGE;
        }
        public void SetPlayerStateJump()
        {
            // A request made outside steady running is dropped, not queued.
            if(IsJumpReady())
                _SeqIndex = (int)PlayerState.PLSTATE_JUMP;
        }
        public void SetPlayerStateGoal()
        {
            _SeqIndex = (int)PlayerState.PLSTATE_GOAL;
        }
        public void SetPlayerStateGoalRun()
        {
            _SeqIndex = (int)PlayerState.PLSTATE_GOAL_RUN;
        }

        /// <summary>
        /// The manager polls this for each runner that is not hit to learn when all goal runs have
        /// finished.
        /// </summary>
        public bool CheckGoalEnd()
        {
            if((int)PlayerState.PLSTATE_GOAL_END == _SeqIndex)
            {
                return true;
            }
            return false;
        }

        private bool IsPlayerStateLeftRight()
        {
            return false;
        }

        private bool IsJumpReady()
        {
            // Both values must be RUN_EXEC. Because _SeqIndexLast changes only in FixedUpdate, a
            // runner that has just come back to RUN_EXEC cannot jump until one FixedUpdate has
            // seen that state. For example, after landing, the state goes RUN then RUN_EXEC on the
            // next Update, but _SeqIndexLast still holds the older value until the next
            // FixedUpdate.
            if ((int)PlayerState.PLSTATE_RUN_EXEC == _SeqIndex &&
                (int)PlayerState.PLSTATE_RUN_EXEC == _SeqIndexLast)
            {
                return true;
            }
            return false;
        }
        private bool IsPlayerStateJump()
        {
            // Both the request state and the running jump count, so JumpCoroutine can tell whether
            // the jump was overtaken by another state.
            if ((int)PlayerState.PLSTATE_JUMP == _SeqIndex ||
                (int)PlayerState.PLSTATE_JUMP_EXEC == _SeqIndex)
            {
                return true;
            }
            return false;
        }


        // -------------------------------------------------------------

        // 相手と当たったとき

        // -------------------------------------------------------------
        void OnTriggerEnter(Collider collider)
        {
            // 当たったのが障害物で
            if (collider.gameObject.CompareTag("Obstacle"))
            {
                // シーケンス状態が、
                if (_SeqIndex == (int)PlayerState.PLSTATE_RUN_EXEC ||
                    _SeqIndex == (int)PlayerState.PLSTATE_RUN)
                {
                    // ダメージ状態へ
                    SetPlayerStateDamage(collider.gameObject);
                }
            }
            else if (collider.gameObject.CompareTag("Door"))
            {
                // Doors cause damage in any state, even mid-jump, but only once. After HitFlag_ is
                // set, later door contacts are ignored.
                if (!HitFlag_)
                {
                    // ダメージ状態へ
                    SetPlayerStateDamage(collider.gameObject);
                }
            }
            else if (collider.gameObject.CompareTag("Target"))
            {
                // Any one runner reaching the target switches every runner that is not hit,
                // through the manager.
                _playerManager.SetPlayerStateGoal();
            }
            else if (collider.gameObject.CompareTag("Goal"))
            {
                // The manager also marks the stage clear here, so the first runner to touch the
                // goal ends the stage for all.
                _playerManager.SetPlayerStateGoalRun();
            }
            else if (collider.gameObject.CompareTag("AddScore"))
            {
                // A runner that has already been hit cannot collect score items on its way off.
                if (!HitFlag_)
                {
                    _playerManager._GameControl.AddScore();
                    // Deactivating the item stops it from scoring again on later contacts.
                    collider.gameObject.SetActive(false);
                }
            }
        }


        // --------------------------------------------

        // ゲーム開始後スタート

        // --------------------------------------------
        private void SeqPlayerStateStart()
        {
            // The state moves to START_EXEC before the move is issued, so the Update stream does
            // not restart the move every frame. The move ends at z = 0 after PlayerFirstMoveTime
            // and then calls SetPlayerStateRun.
            _SeqIndex = (int)PlayerState.PLSTATE_START_EXEC;

            // 指定の地点に移動する
            _ConstantSpeedMove.TargetMoveForTimeStart(new Vector3(this.transform.position.x, this.transform.position.y, 0.0f), _MinigameData.PlayerFirstMoveTime, false, false, SetPlayerStateRun);
        }

        // --------------------------------------------

        // 走り開始

        // --------------------------------------------
        private void SeqPlayerStateRun()
        {
            // Run animation speed follows the level MoveSpeed_, so a faster level also plays a
            // faster run cycle.
            _AnimationManager.AnimationChange("RUN", true, true);
            _AnimationManager.AnimationSpeedChange(_playerManager._GameControl.getStageLevelParam_.MoveSpeed_);
            // Moving to RUN_EXEC makes this a one-shot setup. It also lets IsJumpReady pass after
            // the next FixedUpdate.
            _SeqIndex = (int)PlayerState.PLSTATE_RUN_EXEC;
        }

        // --------------------------------------------
        // ジャンプ
        // --------------------------------------------
        private void SeqPlayerStateJump()
        {
            _AnimationManager.AnimationChange("JUMP", false, true);
            OBVIVEXSoundManager.Instance.PlaySe(CommonDefine.cSE_NAME_JUMP);
            _AnimationManager.AnimationSpeedChange(_playerManager._GameControl.getStageLevelParam_.MoveSpeed_);
            // JumpCoroutine waits on getWaitEndFlag_ of this same manager to detect the end of the
            // jump animation.
            StartCoroutine(_AnimationManager.WaitAnimation());
            JumpCoroutine_ = StartCoroutine(JumpCoroutine());
            // While in JUMP_EXEC, obstacle contacts are ignored because they only cause damage in
            // the run states. This is what makes a jump avoid them.
            _SeqIndex = (int)PlayerState.PLSTATE_JUMP_EXEC;
        }

        // --------------------------------------------
        // ダメージ
        // --------------------------------------------
        private void SeqPlayerStateDamage()
        {
            _AnimationManager.AnimationChange("DAMAGE", true, true);
            _AnimationManager.AnimationSpeedChange(_playerManager._GameControl.getStageLevelParam_.MoveSpeed_);
            StartCoroutine(_AnimationManager.WaitAnimation());

            // Setting this before anything else keeps later door and score contacts from acting
            // during the slide off.
            HitFlag_ = true;

            // Stopping the jump coroutine here keeps it from setting RUN after the damage
            // animation has begun.
            if (JumpCoroutine_ != null)
            {
                StopCoroutine(JumpCoroutine_);
                JumpCoroutine_ = null;
            }
            // The runner slides along z to LineOutPos at FieldMoveSpeed times the level speed. For
            // example, 10 × 1.5 gives 15 units per second, with no completion callback.
            _ConstantSpeedMove.TargetMoveStart(new Vector3(this.transform.position.x, this.transform.position.y, _MinigameData.LineOutPos), _MinigameData.FieldMoveSpeed * _playerManager._GameControl.getStageLevelParam_.MoveSpeed_, false, false, null);
            _SeqIndex = (int)PlayerState.PLSTATE_DAMAGE_EXEC;
        }
        private void SeqPlayerStateDamageExec()
        {
            // The runner stays in DAMAGE_EXEC each frame until the damage animation reports its
            // wait as finished.
            if(!_AnimationManager.getWaitEndFlag_)
            {
                _ConstantSpeedMove.TargetMoveStop();
                // Deactivating the runner stops its Update, so this teardown runs only once.
                this.gameObject.SetActive(false);
                // Called after deactivation so that this runner's HitFlag_ is already true when
                // the manager checks whether every runner is hit.
                _playerManager.CheckGameOver();
            }
        }
        private IEnumerator JumpCoroutine()
        {
            // Polls once per frame until the jump animation's wait flag clears.
            while (_AnimationManager.getWaitEndFlag_)
            {
                yield return null;
            }

            // If the state is still jump, going back to RUN lets SeqPlayerStateRun restore the run
            // animation and RUN_EXEC.
            if (IsPlayerStateJump())
            {
                _SeqIndex = (int)PlayerState.PLSTATE_RUN;
            }
            else
            {
                // The state has already moved on, for example to a goal state, so only the
                // animation is reset and the state is left alone.
                _AnimationManager.AnimationChange("RUN", true, true);
                _AnimationManager.AnimationSpeedChange(_playerManager._GameControl.getStageLevelParam_.MoveSpeed_);
            }

            // Clearing the handle here tells SeqPlayerStateDamage that there is no jump to stop.
            JumpCoroutine_ = null;
        }

        private void SeqPlayerStateGoalRun()
        {
            // Each frame the runner moves toward negative z by FieldMoveSpeed × deltaTime ×
            // MoveSpeed_. For example, 10 × 0.02 × 1.5 gives 0.3 units.
            Vector3 NextPosition_ = new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z - _MinigameData.FieldMoveSpeed * Time.deltaTime * _playerManager._GameControl.getStageLevelParam_.MoveSpeed_);
            _Rigidbody.MovePosition(NextPosition_);
            // The same step is added to the total, so with 0.3 per frame and a
            // PlayerGoalMoveDistance of 3, the runner stops after 10 frames.
            GoalMoveDistance_ += _MinigameData.FieldMoveSpeed * Time.deltaTime * _playerManager._GameControl.getStageLevelParam_.MoveSpeed_;

            // Reaching or passing the distance ends the run. No subscription handles GOAL_END, so
            // the runner then stays where it is.
            if(GoalMoveDistance_ >= _MinigameData.PlayerGoalMoveDistance)
            {
                _SeqIndex = (int)PlayerState.PLSTATE_GOAL_END;
            }
        }

        // --------------------------------------------
        // 初期化
        // --------------------------------------------
        private void Start()
        {
            // The runner begins in RUN, so the first Update runs SeqPlayerStateRun. START is
            // entered only when something calls SetPlayerStateStart.
            _SeqIndex = (int)PlayerState.PLSTATE_RUN;
            // Both values start equal, so IsJumpReady needs only the state to reach RUN_EXEC once
            // a FixedUpdate has passed.
            _SeqIndexLast = (int)PlayerState.PLSTATE_RUN;
            // The prefab must be parented under an object with PlayerManager before Start runs.
            // PlayerInit sets the parent right after Instantiate.
            _playerManager = transform.parent.GetComponent<PlayerManager>();  // プレイヤーマネージャークラスを取得
            _AnimationManager.AnimationManagerInit("RUN");
            _AnimationManager.AnimationSpeedChange(_playerManager._GameControl.getStageLevelParam_.MoveSpeed_);

            // Each subscription fires its step only when the emitted index matches its state, and
            // AddTo ties its lifetime to this GameObject.
            OnUpdateSequence
                .Where(idx => idx == (int)PlayerState.PLSTATE_START)
                .Subscribe(_ =>
                {
                    SeqPlayerStateStart();
                })
                .AddTo(this.gameObject);

            OnUpdateSequence
                .Where(idx => idx == (int)PlayerState.PLSTATE_RUN)
                .Subscribe(_ =>
                {
                    SeqPlayerStateRun();
                })
                .AddTo(this.gameObject);


            OnUpdateSequence
                .Where(idx => idx == (int)PlayerState.PLSTATE_DAMAGE)
                .Subscribe(_ => {
                    SeqPlayerStateDamage();
                })
                .AddTo(this.gameObject);

            OnUpdateSequence
                .Where(idx => idx == (int)PlayerState.PLSTATE_DAMAGE_EXEC)
                .Subscribe(_ => {
                    SeqPlayerStateDamageExec();
                })
                .AddTo(this.gameObject);
            
            OnUpdateSequence
                .Where(idx => idx == (int)PlayerState.PLSTATE_GOAL_RUN)
                .Subscribe(_ => {
                    SeqPlayerStateGoalRun();
                })
                .AddTo(this.gameObject);

            // Jump setup is on the FixedUpdate stream, unlike the other steps, so it runs in the
            // same loop that later copies _SeqIndexLast.
            OnFixedUpdateSequence
                .Where(idx => idx == (int)PlayerState.PLSTATE_JUMP)
                .Subscribe(_ => {
                    SeqPlayerStateJump();
                })
                .AddTo(this.gameObject);
        }

        // --------------------------------------------
        // フレーム更新
        // --------------------------------------------
        void Update()
        {
            SequenceUpdate();
        }
        // --------------------------------------------
        // フレーム更新
        // --------------------------------------------
        void FixedUpdate()
        {
            // The sequence step runs before the copy, so a state entered inside this FixedUpdate
            // is recorded as the last state at once.
            SequenceFixedUpdate();

            // シーケンス遷移したら
            if (_SeqIndex != _SeqIndexLast)
            {
                // This is the only place _SeqIndexLast changes after Start, which is what
                // IsJumpReady's lag depends on.
                _SeqIndexLast = _SeqIndex;  // 記憶する
            }
        }
    }
}
