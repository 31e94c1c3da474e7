/*
 * Base class for this mini game's characters. ShowStage brings a character in according to the
 * SHOW_ status set beforehand: a drop from 30 units above, or a run from 30 units beyond the left
 * or right line. Each entry ends in ArrivalLine, which switches to MOVE and sends the character 32
 * units along negative z to ArrivalGoal, which by default hides and deletes it. A touch fires the
 * gun manager along the character's line and spawns a particle. CharacterDamage disables movement
 * and collision, flashes for one second and deletes the character, and subclasses decide when
 * touches count and what the goal does.
 */
using Common;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame08 {
    /// <summary>
    /// ミニゲーム8キャラクタークラス
    /// </summary>
    public class MiniGame08_CharacterBase : ModelObjectBase {

        //--定数--//

        public enum eCHARACTER_STATUS {
            /// <summary>
            /// Entry statuses read by ShowStage. One of them must be set through isCharacterStatus_
            /// before ShowStage runs.
            /// </summary>
            SHOW_JUMP,
            SHOW_MOVE_L,
            SHOW_MOVE_R,
            /// <summary>
            /// The subclass touch handlers shown here accept hits only in MOVE.
            /// </summary>
            MOVE,
            /// <summary>
            /// Set by CharacterDamage. It ends touch acceptance in those subclasses.
            /// </summary>
            DAMAGE,
            /// <summary>
            /// Once the status is GAME_END, ArrivalLine no longer switches it to MOVE.
            /// </summary>
            GAME_END,
            /// <summary>
            /// Initial status. ShowStage only stores its arguments for it and starts no entry.
            /// </summary>
            NONE = -1,
        }

        public const int cSHOW_MAX = 3;
        /// <summary>
        /// Distance along z covered between the line and the goal.
        /// </summary>
        public const int cMOVE_DISTANCE = 32;
        /// <summary>
        /// Entry offset: left of the left line, right of the right line, or above the spawn point
        /// for the drop.
        /// </summary>
        private const int cSHOW_POSITION = 30;


        //--シリアライズ変数--//

        [SerializeField,Header("Collider")]
        protected Collider _Collider = null;

        [SerializeField, Header("キャラクターのHP")]
        protected int _CharacterHp = 0;

        [SerializeField, Header("エフェクトの配置位置")]
        protected GameObject _EfectPositionObject = null;

        //--フィールド変数--//
        protected MiniGame08_CharacterManager CharacterManager_ = null;


        /// <summary>
        /// Speed base stored by ShowStage and reused by ArrivalLine for the run to the goal.
        /// </summary>
        protected float MoveVolume_ = 0;

        /// <summary>
        /// Per-phase multipliers on MoveVolume_: x for side entries, y for the drop, z for the run
        /// to the goal.
        /// </summary>
        [SerializeField, Header("移動速度の倍率")]
        protected Vector3 _SpeedPercent = Vector3.zero;


        //--プロパティ変数--//

        /// <summary>
        /// キャラクターHP
        /// </summary>
        public int setCharacterHp_ { set => _CharacterHp = value; }

        /// <summary>
        /// キャラクターの状態
        /// </summary>
        public eCHARACTER_STATUS isCharacterStatus_ { get => CharacterStatus_; set => CharacterStatus_ = value; }


        /// <summary>
        /// Starts as NONE, so a character must be given a SHOW_ status before ShowStage.
        /// </summary>
        protected eCHARACTER_STATUS CharacterStatus_ = eCHARACTER_STATUS.NONE;
        /// <summary>
        /// Set by ShowStage; it selects the line the gun fires on.
        /// </summary>
        protected Minigame08_CharacterLine.eLINE_TYPE LineType_ = Minigame08_CharacterLine.eLINE_TYPE.NONE;



        #region メソッド


        #region 判定系

        /// <summary>
        /// タッチ
        /// </summary>
        protected override void TouchBegan(Vector3 TouchPosition_, TouchManager.TouchInfo TouchInfo_) {

            // Fires on this character's line, then places particle 0 at the touch point under the
            // effect position object.
            CharacterManager_.getGunManager_.Shot(LineType_);
            ParticleManager.Instance_.SetParticle(0, TouchPosition_, _EfectPositionObject.transform, false);

        }
        #endregion


        #region 特殊なRay判定



        #endregion

        #region 処理系
        #endregion

        #region アニメーション系
        #endregion


        #region コルーチン

        /// <summary>
        /// キャラクター演出開始
        /// </summary>
        /// <returns></returns>
        public IEnumerator ShowStage(MiniGame08_CharacterManager SetCharacterManager_, Minigame08_CharacterLine CharacterLine_,float SetMoveVolume_, Minigame08_CharacterLine.eLINE_TYPE SetLineType_) {

            //キャラクタマネージャーをセットする
            CharacterManager_ = SetCharacterManager_;

            // Captured before any repositioning, so every entry path ends at the spawn position.
            Vector3 TargetPosition_ = _ModelObject.transform.position;//目標座標を代入
            bool Dir_ = false;//移動方向
            MoveVolume_ = SetMoveVolume_;//移動速度
            float Speed_ = 0;

            //タイプの設定
            LineType_ = SetLineType_;


            //タイプによって処理を変える
            switch (CharacterStatus_) {
                // Jump is started without being awaited, so ShowStage returns at once in this
                // case.
                case eCHARACTER_STATUS.SHOW_JUMP:

                    Speed_ = MoveVolume_ * _SpeedPercent.y;
                    StartCoroutine(Jump(TargetPosition_, Speed_, Dir_));

                    break;
                case eCHARACTER_STATUS.SHOW_MOVE_L:

                    //座標、アニメーション、方向を調整
                    _ModelObject.transform.position = new Vector3(CharacterLine_.GetLinePosition(Minigame08_CharacterLine.eLINE_TYPE.LEFT).x - cSHOW_POSITION, _ModelObject.transform.position.y, _ModelObject.transform.position.z);
                    _AnimationManager.AnimationChange("RUN", true, true);
                    Speed_ = MoveVolume_ * _SpeedPercent.x;
                    // Dir_ is true for both side entries and stays false only for the drop.
                    Dir_ = true;
                    yield return null;//座標調整のために一フレーム待つ

                    //移動開始
                    _ConstantSpeedMove.TargetMoveStart(TargetPosition_, Speed_, Dir_, true, new System.Action(ArrivalLine));

                    break;
                case eCHARACTER_STATUS.SHOW_MOVE_R:

                    //座標、アニメーション、方向を調整
                    _ModelObject.transform.position = new Vector3(CharacterLine_.GetLinePosition(Minigame08_CharacterLine.eLINE_TYPE.RIGHT).x + cSHOW_POSITION, _ModelObject.transform.position.y, _ModelObject.transform.position.z);
                    _AnimationManager.AnimationChange("RUN", true, true);
                    Speed_ = MoveVolume_ * _SpeedPercent.x;
                    Dir_ = true;
                    yield return null;      //座標調整のために一フレーム待つ

                    //移動開始
                    _ConstantSpeedMove.TargetMoveStart(TargetPosition_, Speed_, Dir_, true, new System.Action(ArrivalLine));

                    break;
            }


        }

        /// <summary>
        /// ジャンプ表示
        /// </summary>
        protected virtual IEnumerator Jump(Vector3 TargetPosition_, float Speed_, bool Dir_) {

            //座標、アニメーションを調整
            _ModelObject.transform.position = new Vector3(_ModelObject.transform.position.x, _ModelObject.transform.position.y + cSHOW_POSITION, _ModelObject.transform.position.z);
            _AnimationManager.AnimationChange("JUMP", false, true);


            // The speed passed in is replaced by _SpeedPercent.y alone, without MoveVolume_.
            Speed_ = _SpeedPercent.y;

            //移動開始
            _ConstantSpeedMove.TargetMoveStart(TargetPosition_, Speed_, Dir_, true, new System.Action(ArrivalLine));
            yield return null;//移動開始まで一フレーム待つ
        }

        /// <summary>
        /// キャラクターのHPが削れた瞬間の処理
        /// </summary>
        public virtual IEnumerator CharacterDamage(System.Action CallBack_ = null) {

            //被弾状態になるので移動を無効に
            CharacterStatus_ = eCHARACTER_STATUS.DAMAGE;
            _ConstantSpeedMove.TargetMoveStop();

            //Colliderを切る
            _Collider.enabled = false;

            //フラッシュ
            _ModelFlash.FlashStart(false, 0, null);


            //ヒットアニメーション
            _AnimationManager.AnimationChange("HIT", true, true);

            //1秒待機
            yield return new WaitForSeconds(1);

            // The flash stops after the one-second wait. Deletion follows a frame later, then the
            // callback runs.
            _ModelFlash.FlashStop();

            yield return null;

            //キャラクター削除
            ModelObjectManager_.ModelObjectDelete(Type_, isCreateListId_);

            //もし何かあったら処理
            CallBack_?.Invoke();
        }


        #endregion


        #region 移動関連

        /// <summary>
        /// キャラクターがラインに到着したときの処理
        /// </summary>
        protected virtual void ArrivalLine() {

            //移動処理
            if (CharacterStatus_ != eCHARACTER_STATUS.GAME_END) {
                // A character already in GAME_END keeps that status but still runs on toward the
                // goal.
                CharacterStatus_ = eCHARACTER_STATUS.MOVE;
            }
            //アニメーション
            _AnimationManager.AnimationChange("RUN", false, true);


            // Example: from z = 10 the target is z = -22. The speed is MoveVolume_ ×
            // _SpeedPercent.z, so 2 × 1.5 gives 3.
            Vector3 TargetPosition_ = new Vector3(_ModelObject.transform.position.x, _ModelObject.transform.position.y, _ModelObject.transform.position.z - cMOVE_DISTANCE);//目標座標を代入
            _ConstantSpeedMove.TargetMoveStart(TargetPosition_, MoveVolume_ * _SpeedPercent.z, true, true, new System.Action(ArrivalGoal));

        }

        /// <summary>
        /// キャラクターがゴールに到着したときの処理
        /// </summary>
        protected virtual void ArrivalGoal() {
            //オブジェクトを無効にしてリストから削除
            gameObject.SetActive(false);
            // The object is deactivated before being removed from the model object manager.
            ModelObjectManager_.ModelObjectDelete(Type_, isCreateListId_);
        }


        #endregion



        #endregion

    }
}
