/*
 * Controls the player character through its attack, damage, knockout and special attack. Init sets
 * STAY and full HP, and a coroutine waits for the manager reference before matching the animation
 * speed to the game speed. AtackStart turns the player and runs the base attack; afterwards the
 * attack collider goes off and, if the status is still ATACK, an ATACK_AFTER wait leads back to
 * STAY. SetDamage takes one point off the HP gauge. KnockOut stops enemy spawns, freezes the
 * remaining enemies, waits out the base knockout, records the result and sets the main game status
 * to GAMEEND.
 */
using Common;
using System.Collections;
using UnityEngine;

namespace MiniGame03
{
    public class MiniGame03_Player : MiniGame03_CharacterBase
	{
        //------------------
        //攻撃判定に使うデータ
        //------------------

        //プレイヤーの攻撃範囲コライダー
        [SerializeField]
        [Header("攻撃範囲コライダー")]
        Collider _AtackCollider = null;
        public Collider getAtackCollider_
        {
            get { return _AtackCollider; }
        }



        //キャラ制御クラス格納
        public MiniGame03_CharacterManager setCharacterManager_
        {
            set { CharacterManager_ = value; }
        }

        public override void Init(int SetModelListId_, int SetCreateListId_, ModelObjectBase.eMODEL_TYPE SetType_, string FirstPlayAnimation_, ModelObjectManager SetModelObjectManager_)
        {
            base.Init(SetModelListId_, SetCreateListId_, SetType_, FirstPlayAnimation_, SetModelObjectManager_);


            CharacterStatus_ = eCHARACTER_STATUS.STAY;
            // CharacterManager_ can still be null at this point, since the manager sets it only
            // after creating the player, so the coroutine polls each frame until it is set.
            StartCoroutine(ChangeAnimationSpeedForWaitInit());


            CharacterHp_ = _MiniGameData._PlayerHpMax;
        }




        //攻撃
        protected override IEnumerator Atack()
        {
            yield return base.Atack();

            //当たり判定のコライダー停止
            _AtackCollider.enabled = false;

            

            //もし攻撃ステータスだったら攻撃終了後の待機を行う
            if (CharacterStatus_ == eCHARACTER_STATUS.ATACK)
            {
                StartCoroutine(AtackAfterWait());
            }


        }



        //やられた時の判断
        public override void SetDamage()
        {
            // The attack collider is switched off and the gauge is lowered before the base damage
            // handling runs. The gauge uses its current HP minus 1, so 3 becomes 2.
            _AtackCollider.enabled = false;

            //HPゲージを減らす
            CharacterManager_.getHpGauge_.SetHp(CharacterManager_.getHpGauge_.getNowHp_ - 1);
            base.SetDamage();
        }

        public void DamageRotate(Vector3 EnemyPosition_)
        {
            gameObject.transform.LookAt(EnemyPosition_);
        }

        //被弾処理
        protected override IEnumerator Damage()
        {

            yield return StartCoroutine(base.Damage());
        }

        //倒された時の処理
        protected override IEnumerator KnockOut()
        {
            //キャラクターの出現を停止する
            CharacterManager_.setCharacterShowFlag_ = false;

            

            // GetActiveCharacterList builds a new list on every call, here once per loop test and
            // once per element. The loop only changes the enemies' statuses and movement.
            for (int i = 0; i < CharacterManager_.GetActiveCharacterList().Count; i++)
            {
                MiniGame03_Enemy TargetCharacter = CharacterManager_.GetActiveCharacterList()[i];

                

                //停止して且つステータスを停止状態に
                TargetCharacter.getConstantSpeedMove_.TargetMoveStop();
                // Enemies already in DAMAGE or KNOCKOUT keep their status, so their knockout
                // carries on. The others become GAME_END, and of those, only the ones not
                // mid-attack switch to WAIT at game speed.
                if (TargetCharacter.isCharacterStatus_ != eCHARACTER_STATUS.DAMAGE &&
                    TargetCharacter.isCharacterStatus_ != eCHARACTER_STATUS.KNOCKOUT)
                {
                    if (TargetCharacter.isCharacterStatus_ != eCHARACTER_STATUS.ATACK)
                    {
                        TargetCharacter.getAnimationManager_.AnimationChange("WAIT", true, true);
                        TargetCharacter.getAnimationManager_.AnimationSpeedChange(CharacterManager_.isGameSpeed_);
                    }
                    TargetCharacter.isCharacterStatus_ = eCHARACTER_STATUS.GAME_END;
                }


            }

            //ゲーム要素の処理を終了させる

            //点滅処理を停止し、フラグも消す
            _ModelFlash.FlashStop();

            //Timeマネージャを停止
            GameManager._Instance.getTimeManager_.isCheckTimeFlag_ = false;

            //必殺技ボタンを停止させる
            CharacterManager_.getSpecialAtack_.getSpecialButton.ButtonLock();

            //アニメーションが働いている間少し待つ
            yield return StartCoroutine(base.KnockOut());

            //ゲーム結果を格納
            switch(CharacterManager_.getGameStageContent_.getStageParam_._StageType)
            {
                // Falling in a NORMAL stage is a loss, while in an ENDRESS stage it ends the run
                // as a win. Other stage types leave isWinLose_ as it was.
                case StageParam.eSTAGE_TYPE.NORMAL:
                    CharacterManager_.getGameStageContent_.isWinLose_ = CommonDefine.eWIN_LOSE.LOSE;
                    break;
                case StageParam.eSTAGE_TYPE.ENDRESS:
                    CharacterManager_.getGameStageContent_.isWinLose_ = CommonDefine.eWIN_LOSE.WIN;
                    break;

            }


            //MAINGAMECLをコールする
            CharacterManager_.getGameStageContent_.setMainGameStatus_ = MainGameContents.eMAINGAME_STATUS.GAMEEND;

            


        }

       


        IEnumerator ChangeAnimationSpeedForWaitInit()
        {
            //切り忘れ防止用のコルーチン

            //キャラマネージャーが起動するまで待機
            while (CharacterManager_ == null)
            {
                yield return null;
            }

            //スピードを上げる
            _AnimationManager.AnimationSpeedChange(CharacterManager_.isGameSpeed_);
        }


        //ステータスにより待機状態に移行する処理
        public void SetWait()
        {
            CharacterStatus_ = eCHARACTER_STATUS.STAY;
            _AnimationManager.AnimationChange("WAIT", true, true);
            _AnimationManager.AnimationSpeedChange(CharacterManager_.isGameSpeed_);


        }


        //攻撃開始処理
        public void AtackStart(float Dir_)
        {
            // Turns a direction in the spawn convention (x = cos, z = sin) into a yaw about the up
            // axis: Dir_ 0 gives 90 and faces +x, and Dir_ 90 gives 0 and faces +z.
            transform.rotation = Quaternion.AngleAxis(90 - Dir_, Vector3.up);

            StartCoroutine(Atack());
        }


        //攻撃後の待機処理
        IEnumerator AtackAfterWait()
        {


            //待機アニメーションに移行
            _AnimationManager.AnimationChange("WAIT", true, true);
            _AnimationManager.AnimationSpeedChange(CharacterManager_.isGameSpeed_);

            //ステータスを攻撃後に
            CharacterStatus_ = eCHARACTER_STATUS.ATACK_AFTER;

            // WaitTime_ below works out to W * (2 - speed) for a wait of W. W 0.5 at speed 1.2
            // gives 0.4, speed 1 keeps 0.5, and speed 2 or more gives 0 or less, so the loop ends
            // at once.
            float AtackAfterCount_ = 0;

            //前の状態から速度が何倍になったか確認し、今の待ち時間を短くする
            float WaitTime_ = _MiniGameData._PlayerAtackAfterWait - (_MiniGameData._PlayerAtackAfterWait * CharacterManager_.isGameSpeed_ - _MiniGameData._PlayerAtackAfterWait);

            //攻撃後のカウントが設定した時間になる、もしくは攻撃モーションで待機処理を抜けるまで回す
            while (CharacterStatus_ == eCHARACTER_STATUS.ATACK_AFTER &&
            AtackAfterCount_ < WaitTime_)
            {
                // The wait also ends early if the status stops being ATACK_AFTER, and STAY is set
                // only when it still is ATACK_AFTER.
                AtackAfterCount_ += Time.deltaTime;

                yield return null;

            }

            //攻撃後の待機が終わった後に、攻撃後の状態のままだったら待ち状態に移行
            if (CharacterStatus_ == eCHARACTER_STATUS.ATACK_AFTER)
            {
                CharacterStatus_ = eCHARACTER_STATUS.STAY;
            }
        }

        public IEnumerator SpecialAtack()
        {
            //攻撃チャージ中フラグ設定、アニメーション
            //開始時、アニメーションが終了した時に、プレイヤーの
            //マテリアル情報を初期化する（当たり判定が消えても、ヒットしていたら
            //判定なくなっていない為

            //点滅処理を停止し、透明化も解除する
            _ModelFlash.FlashStop();
            InvisibleFlag_ = false;

            // While the status is SPECIAL_ATACK, an enemy's AtackDecision does not damage the
            // player.
            CharacterStatus_ = eCHARACTER_STATUS.SPECIAL_ATACK;

            //プレイヤーをこっち向かすためだけの文
            transform.LookAt(transform.position + Vector3.back);

            //アニメーション開始
            _AnimationManager.AnimationChange("SPECIAL00", false, true);

            int ActivateParticleId_ = ParticleManager.Instance_.SetParticle((int)MiniGame03_SpecialAtackManager.eSpecialAtaclParticle.ACTIVATE, Vector3.zero, transform, false);
            DestroyParticle ActivateParticle = ParticleManager.Instance_.GetParticle((int)MiniGame03_SpecialAtackManager.eSpecialAtaclParticle.ACTIVATE, ActivateParticleId_);

            

            yield return null;


            //攻撃チャージ開始
            float TimeCount_ = 0;

            // Waits for a share of the activate particle's end time: an end time of 2 and a
            // _ShowChargeEfectWaitParcent of 0.5 give 1 second before the charge particle starts.
            while (TimeCount_ < ActivateParticle.getEndTime_ * _MiniGameData._ShowChargeEfectWaitParcent)
            {
                TimeCount_ += Time.deltaTime;

                yield return null;
            }

                    ParticleManager.Instance_.SetParticle((int)MiniGame03_SpecialAtackManager.eSpecialAtaclParticle.CHAGE, Vector3.zero, transform, false);

            


            //チャージされ終わるまで待機
            yield return StartCoroutine(_AnimationManager.WaitAnimation());
        }
    }
}
