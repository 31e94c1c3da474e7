/*
 * Drives one pooled enemy from spawn to removal. ShowStage reuses the object: it places it at the
 * spawn point, sets its speed to the given speed times the per-model value in _EnemySpeedList,
 * heads toward the player's position at that moment and starts PlayerDistanceCheck. Once within
 * _EnemyAtackDistance the enemy stops and attacks. If it is still attacking and the player still
 * has HP afterwards, it runs back to its spawn point and ArrivalGoal hides it. A trigger hit from
 * an object tagged Player while moving or attacking calls SetDamage, and KnockOut counts the kill.
 * Both endings hand the id back through ActiveEnemyListUpdate.
 */
using System.Collections;
using UnityEngine;
using Common;


namespace MiniGame03
{
    public class MiniGame03_Enemy : MiniGame03_CharacterBase
    {
        //Enemyの種類
        public enum eEnemyType
        {
            /// <summary>
            /// The manager passes the int value as the model id when it builds the pool, so NORMAL
            /// (0) and RAPID (1) pick model entries. MAX equals the number of types above it, and
            /// NONE is -1.
            /// </summary>
            NORMAL = 0,
            RAPID,
            MAX,
            NONE = -1
        }

        /// <summary>
        /// This value is the key used when the id is handed back, so it must match the type the
        /// manager created this enemy under, or the id lands in another type's lists.
        /// </summary>
        [SerializeField]
        [Header("敵の種類")]
        eEnemyType _EnemyType = eEnemyType.NONE;

        //生成Idx
        int CreateId_;
        //初回表示位置
        Vector3 FirstPosition_ = Vector3.zero;

        //プレイヤーデータ
        MiniGame03_Player PlayerObject_;

        public MiniGame03_Player setPlayerObject_
        {
            set { PlayerObject_ = value; }
        }

        //画面内にいる事を判定するフラグ
        bool InScreenFlag_;

        public bool isInScreenFlag_
        {
            get { return InScreenFlag_; }
            set { InScreenFlag_ = value; }
        }



        //コルーチン格納
        Coroutine PlayerDistanceCheckCoroutine_;

        public override void Init(int SetModelListId_, int SetCreateListId_, ModelObjectBase.eMODEL_TYPE SetType_, string FirstPlayAnimation_, ModelObjectManager SetModelObjectManager_)
        {
            //画面内にいることを判定するフラグをfalseに
            InScreenFlag_ = false;

            base.Init(SetModelListId_, SetCreateListId_, SetType_, FirstPlayAnimation_, SetModelObjectManager_);

            //体力を格納
            CharacterHp_ = _MiniGameData._EnemyHp;
        }

        //(衝突時処理)
        protected override void OnTriggerEnterAction(Collider other)
        {
            //プレイヤー設定
            if (other.CompareTag("Player"))
            {
                // Only the MOVE and ATACK statuses take damage from this contact; any other
                // status, such as REMOVE on the way back, ignores it.
                switch (CharacterStatus_)
                {
                    //移動中か攻撃コルーチンの最後の瞬間ならDamage判定
                    case eCHARACTER_STATUS.MOVE:
                    case eCHARACTER_STATUS.ATACK:
                        SetDamage();

                        break;
                }
            }
        }




        //(攻撃処理)
        protected override IEnumerator Atack()
        {

            //待機処理をスタートして、終わったら攻撃
            yield return StartCoroutine(base.Atack());


            //待機が終わった時に死んでいなかったら、あった位置に戻って非アクティブ化
            if (CharacterStatus_ == eCHARACTER_STATUS.ATACK &&
               PlayerObject_.getCharacterHp_ > 0 &&
               CharacterStatus_ != eCHARACTER_STATUS.SPECIAL_ATACK)
            {

                //あった位置に戻って非アクティブ化
                CharacterStatus_ = eCHARACTER_STATUS.REMOVE;

                //アニメーションを走りにチェンジ
                _AnimationManager.AnimationChange("RUN", true, true);

                // The return trip uses the approach speed scaled by _RemoveSpeed, so MoveVolume_ 2
                // and _RemoveSpeed 1.5 give 3. ArrivalGoal is passed as the arrival callback.
                float MoveSpeed_ = MoveVolume_ * _MiniGameData._RemoveSpeed;

                //元の場所に戻るように移動
                _ConstantSpeedMove.TargetMoveStart(FirstPosition_,
                                             MoveSpeed_,
                                             true,
                                             true,
                                             ArrivalGoal);
            }
        }



        //(初回表示位置到達時)
        protected override void ArrivalGoal()
        {
            //非アクティブ化処理
            gameObject.SetActive(false);

            // This runs when the enemy arrives back at its spawn point, so an enemy that retreats
            // is freed without counting as a kill.
            CharacterManager_.ActiveEnemyListUpdate(_EnemyType, CreateId_);
        }


        //Damage開始処理
        public override void SetDamage()
        {
            //攻撃コルーチンが働いていたら強制的に停止
            PlayerDistanceCheckStop();

            //移動中だったらここで停止
            _ConstantSpeedMove.TargetMoveStop();

            RandomSePlay();

            //あとはベースと同様
            base.SetDamage();
        }

        //やられた際の処理
        protected override IEnumerator KnockOut()
        {

            //ゲームマネージャーに倒した数をカウントを渡す
            CharacterManager_.KillCountPlus();

            // An enemy whose own status is SPECIAL_ATACK at knockout adds no special points.
            if (CharacterStatus_ != eCHARACTER_STATUS.SPECIAL_ATACK)
            {
                //必殺技ポイントを加算
                CharacterManager_.getSpecialAtack_.AddSpecialPoint();
            }


            // The kill is counted before the base knockout plays, so the stage can end while this
            // knockout is still running.
            yield return StartCoroutine(base.KnockOut());

            // The id is returned before the object is hidden. Deactivating the GameObject also
            // stops the coroutines running on it.
            CharacterManager_.ActiveEnemyListUpdate(_EnemyType, CreateId_);

            //非アクティブ化して終わり
            gameObject.SetActive(false);
        }




        //表示制御

        /// <param name="SetCreateId_">制作ID</param>
        /// <param name="SetCharacterManager_">キャラ制御用のクラス</param>
        /// <param name="CreatePos_">出現座標</param>
        /// <param name="SetMoveVolume_">移動速度</param>
        public void ShowStage(int SetCreateId_,
                             MiniGame03_CharacterManager SetCharacterManager_,
                             Vector3 CreatePos_,
                             float SetMoveVolume_)
        {


            //制作Id格納
            CreateId_ = SetCreateId_;



            //インスパイア用の色変えの初期化
            _ModelFlash.Init();

            //移動速度を停止処理
            _ConstantSpeedMove.TargetMoveStop();

            //コライダーを機能させる
            _Collider.enabled = true;

            //初回座標に移動
            transform.position = CreatePos_;

            //再度元の位置に戻シテルため、移動座標を格納
            FirstPosition_ = CreatePos_;

            //処理用にキャラ管理クラスを格納
            CharacterManager_ = SetCharacterManager_;

            //今回出す敵の移動速度を格納
            MoveVolume_ = SetMoveVolume_ * _MiniGameData._EnemySpeedList[ModelListId_];

            //アクティブ化
            gameObject.SetActive(true);

            //開始時に移動を開始するように作成
            CharacterStatus_ = eCHARACTER_STATUS.MOVE;

            //走りアニメーションを初期化
            _AnimationManager.AnimationManagerInit("RUN");

            //プレイヤーに移動
            _ConstantSpeedMove.TargetMoveStart(PlayerObject_.transform.position,
                                              MoveVolume_,
                                              true,
                                              false,
                                              null);

            //一定距離を切っていないかチェック
            PlayerDistanceCheckStart();


        }


        //プレイヤーとの距離がAtack_Distanceより近いかチェック
        public void PlayerDistanceCheckStart()
        {
            //攻撃距離にたどりつくまで処理を停止しない
            //についたらCheck_flagをfalse
            //それにより敵の移動距離、攻撃を停止、
            //Atack();をCallする

            //既にCheckが走っていたら止める
            PlayerDistanceCheckStop();

            // Stopping first means this method leaves only one check running, and the stored
            // handle lets SetDamage cancel it.
            PlayerDistanceCheckCoroutine_ = StartCoroutine(PlayerDistanceCheck());
        }

        /// <summary>
        /// Polls the move's remaining distance once per frame. When that distance falls below the
        /// attack distance, the enemy stops and attacks only if its status is still MOVE.
        /// </summary>
        IEnumerator PlayerDistanceCheck()
        {
            //プレイヤーとの距離が攻撃距離になるまで回す
            while (_ConstantSpeedMove.getTargetDistance_ >=
                  _MiniGameData._EnemyAtackDistance)
            {
                yield return null;
            }

            //攻撃開始
            //移動を停止
            _ConstantSpeedMove.TargetMoveStop();

            //行動が移動なら
            if (CharacterStatus_ == eCHARACTER_STATUS.MOVE)
            {
                // The attack coroutine is not stored, so PlayerDistanceCheckStop cannot stop it
                // once it has started.
                StartCoroutine(Atack());
            }
        }

        //攻撃距離判定コルーチンを停止する関数
        public void PlayerDistanceCheckStop()
        {
            if (PlayerDistanceCheckCoroutine_ != null)
            {
                StopCoroutine(PlayerDistanceCheckCoroutine_);

                // Clearing the handle makes further stop calls do nothing.
                PlayerDistanceCheckCoroutine_ = null;

            }
        }

        //攻撃対象の生存判断
        public void AtackDecision()
        {
            //まだ生きていたか判断して生きていたらダメージ、即時復活を行う

            if (CharacterStatus_ == eCHARACTER_STATUS.ATACK &&
              PlayerObject_ != null &&
              PlayerObject_.isCharacterStatus_ != eCHARACTER_STATUS.DAMAGE &&
              PlayerObject_.isCharacterStatus_ != eCHARACTER_STATUS.SPECIAL_ATACK &&
              PlayerObject_.getInvisibleFlag_ == false)
            {
                // The player is hurt only while this enemy is attacking and the player is not in
                // DAMAGE, not using the special attack and not invisible. The player is turned to
                // face the enemy before SetDamage.
                PlayerObject_.DamageRotate(transform.position);

                PlayerObject_.SetDamage();
            }
        }

        void RandomSePlay()
        {
        }
    }
}
