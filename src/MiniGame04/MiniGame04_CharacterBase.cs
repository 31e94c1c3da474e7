/*
 * Runs one enemy character as a coroutine state machine. Init fills in hp, lane, speed and
 * recovery time, sets SHOW and starts StatusUpdate, which runs the coroutine for the current state
 * until the state becomes END. Each state coroutine sets the next state when it finishes.
 * SetDamage, reached from the trigger handler when a shot arrow hits, can change the state at any
 * moment, and Move, Wait and Turn check the state every frame so they stop early when that
 * happens. After END the model flash is stopped, the object is deactivated and the manager is
 * told, so its pool index can be reused.
 */
using UnityEngine;
using Common;
using System.Collections;

namespace MiniGame04
{
    /// <summary>
    /// Subclasses override Init, the trigger handler and the state coroutines. ACTION is never set
    /// by this class; only a subclass puts a character into that state.
    /// </summary>
    public class MiniGame04_CharacterBase : Common.ModelObjectBase
    {
        /// <summary> 当たり判定Collider /// </summary>
        [SerializeField, Header("当たり判定Collider")]
        protected Collider _Collider = null;
        /// <summary> CharacterAnimationEvent /// </summary>
        [SerializeField, Header("CharacterAnimationEvent")]
        protected Common.CharacterAnimationEvent _CharacterAnimationEvent = null;
        /// <summary> ミニゲーム04Data /// </summary>
        [SerializeField, Header("Minigame04Data")]
        protected MiniGame04Data _MiniGameData = null;
        /// <summary> ヒットパーティクルの位置オブジェクト /// </summary>
        [SerializeField, Header("ヒットパーティクルの位置オブジェクト")]
        protected GameObject _HitParticlePositionObject = null;

        /// <summary> キャラクター列挙(NONEでﾊﾞｹﾂ) /// </summary>
        public enum eCharacterType
        {
            /// <summary>
            /// The int values 0 to 2 of NORMAL, RAPID and DEFENCE are used by the manager as the
            /// model index when creating characters and as the index into the comma-separated hp
            /// list.
            /// </summary>
            NORMAL,
            RAPID,
            DEFENCE,
            MAX,
            /// <summary>
            /// NONE is what the manager's type picker returns when no type is chosen; no pool
            /// exists for it.
            /// </summary>
            NONE = -1,
        }
        /// <summary> キャラクターの種類 /// </summary>
        [SerializeField, Header("キャラクターの種類")]
        protected eCharacterType _CharacterType = eCharacterType.NONE;

        /// <summary> キャラクター状態 /// </summary>
        public enum eCharacterState
        {
            /// <summary>
            /// Usual flow is SHOW, then MOVE and WAIT in turn. DAMAGE goes back to MOVE, KNOCKOUT
            /// leads to END, and END ends StatusUpdate.
            /// </summary>
            SHOW,
            MOVE,
            WAIT,
            DAMAGE,
            KNOCKOUT,
            ACTION,
            END,
            NONE = -1,
        }
        /// <summary> キャラクターの状態 /// </summary>
        protected eCharacterState CharacterState_ = eCharacterState.NONE;

        /// <summary> キャラクターマネージャー /// </summary>
        protected MiniGame04_CharacterManager CharacterManager_ = null;
        /// <summary> 作られたListのID /// </summary>
        protected int CreateId_ = -1;
        /// <summary> 現在のレーン番号 /// </summary>
        protected int LaneId_ = -1;
        /// <summary> キャラクター体力 /// </summary>
        protected int Hp_ = 0;
        /// <summary> ステージレベルのスピードの値 /// </summary>
        protected float StageLevelSpeed_ = 0f;
        /// <summary> 現在の移動速度AValue /// </summary>
        protected float MoveSpeed_ = 0;
        /// <summary> 無敵時間フラグ /// </summary>
        protected bool InvisibleFlag_ = false;
        /// <summary> 終了回収時間 /// </summary>
        protected int RecoveryTimeVal_ = 0;

        //--ゲッター--//
        /// <summary> キャラクターのタイプを返す /// </summary>
        public eCharacterType getCharacterType_ { get { return _CharacterType; } }
        /// <summary> キャラクターステータスのゲット /// </summary>
        public eCharacterState getCharacterState_ { get { return CharacterState_; } }
        /// <summary> キャラクター体力を返す </summary>
        public int getHp_ { get { return Hp_; } }


        /// <summary> 当たり時の処理 /// </summary>
        /// <param name="other"></param>
        protected override void OnTriggerEnterAction(Collider other)
        {
            //プレイヤーに当たったらダメージ判定
            if (other.CompareTag("Player")&& CharacterState_ != eCharacterState.KNOCKOUT)
            {
                // The Player tag alone is not enough; only an object carrying an arrow component
                // in the SHOT state counts as a hit.
                MiniGame04_ArrowBase arrow_ = other.GetComponent<MiniGame04_ArrowBase>();
                if (arrow_ != null && arrow_.getArrowState_ == MiniGame04_ArrowBase.eArrowState.SHOT)
                {
                    // During the invincible flash the arrow is still stopped below, but no hp is
                    // lost.
                    if (InvisibleFlag_ == false) { SetDamage(); }

                    if (arrow_ != null) { arrow_.EndArrowMove();}
                }
            }
        }
        //----ステータス関数----//
        /// <summary> ステータス更新 /// </summary>
        public IEnumerator StatusUpdate()
        {
            // The state is read again after each state coroutine returns, so a state set during
            // one coroutine decides the next one.
            while (CharacterState_ != eCharacterState.END)
            {
                // A state whose coroutine sets no new state, such as ACTION in this class, is
                // simply run again on the next pass. The frame wait after the switch keeps that
                // from spinning within one frame.
                switch (CharacterState_)
                {
                    //スポーン
                    case eCharacterState.SHOW: yield return StartCoroutine(Show()); break;
                    case eCharacterState.MOVE: yield return StartCoroutine(Move()); break;
                    case eCharacterState.WAIT: yield return StartCoroutine(Wait()); break;
                    case eCharacterState.DAMAGE: yield return StartCoroutine(Damage()); break;
                    case eCharacterState.KNOCKOUT: yield return StartCoroutine(KnockOut()); break;
                    case eCharacterState.ACTION: yield return StartCoroutine(Action()); break;
                }
                yield return null;
            }

            //モデル点滅を終了させる
            _ModelFlash.FlashStop();
            yield return null;

            //削除、リストに入れる
            gameObject.SetActive(false);
            // Lane, pool index and type are passed so the manager can return the index to that
            // type's free list and spawn a replacement in the same lane.
            CharacterManager_.KnockOutCharacter(LaneId_, CreateId_, _CharacterType);
        }

        /// <summary> 初期化 /// </summary>
        public virtual void Init(int SetCreateListId_, int SetHp_,int SetLaneId_,float SetStageLevelSpeed_, int SetRecoveryTimeVal_, MiniGame04_CharacterManager SetCharacterManager_)
        {
            // Pooled characters are Init-ed again after each knockout, so every per-life value is
            // reset here.
            Hp_ = SetHp_;
            StageLevelSpeed_ = SetStageLevelSpeed_;
            // Speed is the level factor times the inherited _Speed, for example 1.5 × 2 = 3 units
            // per second, since Move multiplies it by Time.deltaTime.
            MoveSpeed_ = StageLevelSpeed_ * _Speed;
            LaneId_ = SetLaneId_;
            RecoveryTimeVal_ = SetRecoveryTimeVal_;

            CreateId_ = SetCreateListId_;
            // KnockOut disabled the collider and a hit may have left invisibility on, so both are
            // reset for the new life.
            InvisibleFlag_ = false;
            _Collider.enabled = true;
            CharacterManager_ = SetCharacterManager_;

            // The state must be SHOW before StatusUpdate starts; with END the loop would exit at
            // once.
            CharacterState_ = eCharacterState.SHOW;
            gameObject.SetActive(true);

            // The outer loop runs on PauseManager's instance. The state coroutines it starts are
            // still started on this object.
            PauseManager._Instance.StartCoroutine(StatusUpdate());
        }

        /// <summary> スポーン /// </summary>
        public IEnumerator Show()
        {
            _AnimationManager.AnimationChange("WAIT", false, true);
            _CharacterAnimationEvent.FaceTextureSet(0);
            //ゲームが始まるまで待機
            while (CharacterManager_.getGameStageContents_.getMainGameStatus_ != MainGameContents.eMAINGAME_STATUS.MAINGAME)
            {
                yield return null;
            }

            // Nothing happens until the stage reports the MAINGAME status.
            CharacterState_ = eCharacterState.MOVE;
        }

        /// <summary> 移動 /// </summary>
        protected virtual IEnumerator Move()
        {
            _AnimationManager.AnimationChange("RUN", false, true);
            _CharacterAnimationEvent.FaceTextureSet(0);

            //移動方向を決めて移動
            float TargetPosX_ = Random.Range(_MiniGameData._LowestMoveVal, _MiniGameData._OutPositionX[LaneId_] * 2f);
            // At this point TargetPosX_ is a distance between _LowestMoveVal and twice the lane's
            // edge value. For direction: at or past the right edge the character goes left;
            // between the edges it goes left or right at even odds; left of the left edge it goes
            // right.
            float MoveDir_ = 1f;
            if (transform.position.x >= _MiniGameData._OutPositionX[LaneId_])
            {
                MoveDir_ = -1f;
            }
            else if (transform.position.x >= _MiniGameData._OutPositionX[LaneId_] * -1f && Random.Range( 0, 2)== 0)
            {
                MoveDir_ = -1f;
            }

            // Example: edge 3, x = 3, so the direction is −1. A distance of 4 gives a target x of
            // 3 − 4 = −1.
            TargetPosX_ = (TargetPosX_ * MoveDir_) + transform.position.x ;
            Vector3 TargetPos_ = new Vector3(TargetPosX_, transform.position.y, transform.position.z);
            float MoveVal_ = (MoveSpeed_ * MoveDir_);
            // Facing the walk direction comes first. Turn returns early if the state changes
            // meanwhile.
            yield return StartCoroutine(Turn(new Vector3(MoveDir_, 0, 0)));

            // Movement stops within _MoveStopDistance of the target, on reaching the edge in the
            // direction of travel, or when the state changes. A character spawned exactly on the
            // left edge that picks left therefore stops on its first frame.
            while (CharacterState_ == eCharacterState.MOVE)
            {
                transform.position = new Vector3(transform.position.x + MoveVal_ * Time.deltaTime, transform.position.y, transform.position.z);

                if (Vector3.Distance(transform.position, TargetPos_) <= _MiniGameData._MoveStopDistance)
                {
                    break;
                }
                else if (transform.position.x <= _MiniGameData._OutPositionX[LaneId_] * -1f && MoveVal_ < 0) { break; }
                else if (transform.position.x >= _MiniGameData._OutPositionX[LaneId_] && MoveVal_ > 0) { break; }

                yield return null;
            }

            // Only a completed move leads to WAIT; a state set by SetDamage is kept.
            if (CharacterState_ == eCharacterState.MOVE)
            {
                CharacterState_ = eCharacterState.WAIT;
            }
        }
        /// <summary> 待ち /// </summary>
        protected virtual IEnumerator Wait()
        {
            // Turns to face −z before standing still.
            yield return StartCoroutine(Turn(Vector3.back));

            _AnimationManager.AnimationChange("WAIT", false, true);
            float WaitCount_ = 0;
            // This reduces to _WaitTime × (2 − StageLevelSpeed_). With _WaitTime 2 and speed 1.5
            // the wait is 1 second; with speed 1 it is 2 seconds. At speed 2 the loop runs one
            // frame, and above 2 it does not run.
            float WaitTime_ = _MiniGameData._WaitTime - ((_MiniGameData._WaitTime * StageLevelSpeed_) - _MiniGameData._WaitTime);

            // A hit during the wait ends it at once, because SetDamage changes the state.
            while (CharacterState_ == eCharacterState.WAIT && WaitCount_ <= WaitTime_)
            {
                WaitCount_ += Time.deltaTime;
                yield return null;
            }

            if (CharacterState_ == eCharacterState.WAIT) { CharacterState_ = eCharacterState.MOVE; }
        }

        /// <summary> ダメージ値あたえる /// </summary>
        protected void SetDamage()
        {
            Hp_--;
            // The flag is cleared by the flash's end callback after _InvincibleTime, so arrows do
            // no damage until then.
            InvisibleFlag_ = true;
            System.Action FlashEnd_ = () => { InvisibleFlag_ = false; return; };
            _ModelFlash.FlashStart(true, _MiniGameData._InvincibleTime, FlashEnd_);
            // Faces −z on every hit, whatever the direction of travel.
            transform.LookAt(transform.position + Vector3.back);
            ParticleManager.Instance_.SetParticle(0, Vector3.zero, _HitParticlePositionObject.transform);

            // For example, Hp 2 becomes 1 and leads to DAMAGE; the next hit makes it 0 and leads
            // to KNOCKOUT.
            if (Hp_ <= 0)
            {
                CharacterState_ = eCharacterState.KNOCKOUT;
            }
            else
            {
                CharacterState_ = eCharacterState.DAMAGE;
            }
        }

        /// <summary> ダメージを受けた時の動き /// </summary>
        protected virtual IEnumerator Damage()
        {
            _AnimationManager.AnimationChange("WAIT", false, true);
            _CharacterAnimationEvent.FaceTextureSet(1);

            //少し後ろにのけ反る
            bool MoveEndflag_ = false;
            System.Action CallBack_ = () => { MoveEndflag_ = true; return; };
            // Pushes back 0.25 in +z over half of _NockBackTime; the callback sets the flag when
            // the move finishes.
            _ConstantSpeedMove.TargetMoveForTimeStart(new Vector3(transform.position.x, transform.position.y, transform.position.z + 0.25f), _MiniGameData._NockBackTime / 2f,false, true, CallBack_);
            yield return null;

            while (MoveEndflag_ == false)
            {
                yield return null;
            }

            // The flag is cleared so the same callback can signal the end of the second move.
            MoveEndflag_ = false;

            // The return trip goes to the lane's z from the data, not to the z saved before the
            // push.
            _ConstantSpeedMove.TargetMoveForTimeStart(new Vector3(transform.position.x, transform.position.y, _MiniGameData._LanePositionZ[LaneId_]), _MiniGameData._NockBackTime / 2f, false,true, CallBack_);

             while (MoveEndflag_ == false)
             {
                yield return null;
             }        

            // DAMAGE goes back to MOVE only if no knockout was set during the push.
            if (CharacterState_ == eCharacterState.DAMAGE) { CharacterState_ = eCharacterState.MOVE; }
        }

        /// <summary> 死亡時の動き(回収するまでの待機) /// </summary>
        protected virtual IEnumerator KnockOut()
        {
            // With the collider off, no further arrow hits are taken; Init turns it back on.
            _Collider.enabled = false;
            _CharacterAnimationEvent.FaceTextureSet(1);

            //エンドレスモードの場合には残り時間を回復する
            if(CharacterManager_.getGameStageContents_.getStageParam_._StageType == StageParam.eSTAGE_TYPE.ENDRESS)
            {
                // In endless mode each knockout adds RecoveryTimeVal_ to the remaining time, with
                // TimeLimitSecond_ passed as the second argument.
                GameManager._Instance.getTimeManager_.AddNowTime(RecoveryTimeVal_, _MiniGameData.TimeLimitSecond_);
            }

            _AnimationManager.AnimationChange("DAMAGE", false, true);
            yield return null;
            //アニメーションが終わるまで待機
            yield return StartCoroutine(_AnimationManager.WaitAnimation());

            // END makes StatusUpdate leave its loop, deactivate the object and report to the
            // manager.
            CharacterState_ = eCharacterState.END;
        }

        /// <summary> キャラクター迎撃中の動き /// </summary>
        protected virtual IEnumerator Action()
        {
            // Waits one frame and leaves the state unchanged.
            yield return null;
        }
        /// <summary> 回転 /// </summary>
        /// <param name="TargetDir_"></param>
        /// <returns></returns>
        protected virtual IEnumerator Turn(Vector3 TargetDir_)
        {
            // The starting state is saved so the turn stops as soon as anything else changes the
            // state.
            eCharacterState PastCharacterState_ = CharacterState_;

            while (PastCharacterState_ == CharacterState_)
            {
                // The step is in radians: MoveSpeed_ × _TurnSpeed × deltaTime. For example, 3 × 2
                // × 0.016 ≈ 0.096 rad, about 5.5°. The magnitude step of 0 keeps the direction's
                // length.
                float step = MoveSpeed_ * _MiniGameData._TurnSpeed*Time.deltaTime;
                Vector3 newDir = Vector3.RotateTowards(transform.forward,TargetDir_, step, 0f);
                transform.rotation = Quaternion.LookRotation(newDir);
                // Vector3.Angle is in degrees, so _TurnStopDistance is a tolerance in degrees.
                if (Vector3.Angle(transform.forward, TargetDir_) <= _MiniGameData._TurnStopDistance)
                {
                    break;
                }
                yield return null;
            }
        }
    }
}
