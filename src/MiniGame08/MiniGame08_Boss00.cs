/*
 * Boss character with a two-digit HP display. Each touch while MOVE fires the base shot, removes
 * one HP and redraws the digits. The lethal touch stops the kill timer, keeps the fastest kill
 * time on the character manager, counts the kill and runs the damage sequence followed by a
 * game-end check. The timer starts when the boss reaches its line. If the boss reaches the goal
 * instead, every character stops, the HP gauge drops to 0 after the attack clip and a flash, and
 * the game ends as a loss on normal stages or a win on endless ones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGame08 {
    public class MiniGame08_Boss00 : MiniGame08_CharacterBase {

        //--定数--//



        //--シリアライズ変数--//


        [SerializeField, Header("HPカウントImage1桁目")]
        private Image _CountImage01 = null;

        /// <summary>
        /// Tens digit of the HP; _CountImage01 holds the ones digit.
        /// </summary>
        [SerializeField, Header("HPカウントImage2桁目")]
        private Image _CountImage10 = null;

        /// <summary>
        /// Indexed by digit value, so entry n must be the sprite for digit n.
        /// </summary>
        [SerializeField, Header("HPカウント画像リスト")]
        private List<Sprite> _CountSpriteList = null;

        [SerializeField, Header("キャラクターのアニメーションイベント")]
        private Common.CharacterAnimationEvent _CharacterAnimationEvent = null;


        //--フィールド変数--//



        /// <summary>
        /// ボスを倒すまでにかかる時間
        /// </summary>
        private float BossKillTime_ = 0;

        //ボスを倒すまでの時間を計測していいかどうか
        private bool CheckKillTime_ = false;



        #region メソッド


        #region Unityイベント



        #endregion

        #region コルーチン



        #endregion


        #region 判定系

        /// <summary>
        /// 触った時のイベント
        /// </summary>
        protected override void TouchBegan(Vector3 TouchPosition_,Common.TouchManager.TouchInfo TouchInfo_) {

            // Only MOVE counts. After the lethal touch, CharacterDamage sets DAMAGE, so further
            // touches do nothing.
            if(CharacterStatus_ == eCHARACTER_STATUS.MOVE) {
                
                base.TouchBegan(TouchPosition_, TouchInfo_);

                _CharacterHp--;
                HpTextUpdate();

                //悲鳴チェック
                if (_CharacterHp <= 0) {

                    //計測を終了
                    CheckKillTime_ = false;

                    //時間がすでに登録したいる時間か、登録している時間より早かったら
                    if (CharacterManager_.isKillBossTime_ == 0 || BossKillTime_ < CharacterManager_.isKillBossTime_)
                    {
                        //登録をさせる
                        CharacterManager_.isKillBossTime_ = BossKillTime_;
                        // A stored 0 counts as no record, so the first kill always sets
                        // isKillBossTime_; later kills replace it only when they are faster.
                        Debug.Log(CharacterManager_.isKillBossTime_);
                    }


                    // Face texture 1 is set before the damage sequence starts.
                    _CharacterAnimationEvent.FaceTextureSet(1);
                    CharacterManager_.KillCountPlus();
                    System.Action Call_ = () => {
                        // CheckGameEnd runs only after CharacterDamage has waited its second and
                        // deleted the boss.
                        CharacterManager_.getGameStageContent_.CheckGameEnd();
                    };

                    StartCoroutine(CharacterDamage(Call_));

                }

            }
        }

        /// <summary>
        /// ライン到達
        /// </summary>
        protected override void ArrivalLine() {
            base.ArrivalLine();
            // The kill timer starts once the boss reaches its line and runs until the lethal touch
            // clears CheckKillTime_.
            StartCoroutine(KillTimeCount_());
        }


        /// <summary>
        /// ゴール到達
        /// </summary>
        protected override void ArrivalGoal() {

            // Unlike the base version, the boss is neither hidden nor deleted at the goal.
            _AnimationManager.AnimationChange("ATACK", true, true);
            CharacterManager_.AllCharacterStop();


            StartCoroutine(BossAtackWait());
        }


        #endregion


        #region 処理系

        /// <summary>
        /// 残りHP表示
        /// </summary>
        public void HpTextUpdate() {

            // Negative HP leaves the digits as they were.
            if (_CharacterHp < 0) {
                return;
            }

            // Integer digit split: HP 27 selects sprite 7 for the ones image and sprite 2 for the
            // tens image.
            _CountImage01.sprite = _CountSpriteList[Mathf.FloorToInt(_CharacterHp % 10)];
            _CountImage10.sprite = _CountSpriteList[Mathf.FloorToInt(_CharacterHp / 10)];
        }


        #endregion


        #region コルーチン

        /// <summary>
        /// ボスを倒すまでの時間計測
        /// </summary>
        private IEnumerator KillTimeCount_() {

            CheckKillTime_ = true;
            while (CheckKillTime_) {

                // BossKillTime_ is not reset when timing starts.
                BossKillTime_ += Time.deltaTime;
                yield return null;
            }

        }




        /// <summary>
        /// ボスが攻撃しターンプレイヤーのHPゲージを0にする
        /// </summary>
        private IEnumerator BossAtackWait() {


            //攻撃するまで待機
            yield return StartCoroutine(_AnimationManager.WaitAnimation());

            //HPゲージを0にする
            CharacterManager_.isHpGauge_.SetHp(0);

            //フラッシュ
            Common.CommonCanvas._Instance.FlashInOutStart(CharacterManager_.getGameStageContent_.getLoseFlashColor_, 0.01f, 1.0f);

            // The result is decided only after the flash has finished.
            while (Common.CommonCanvas._Instance.getNowFlashFlag_)
            {
                yield return null;
            }

            //HPがなくなったプレイヤーは負けになる
            switch (CharacterManager_.getGameStageContent_.getStageParam_._StageType)
            {
                case StageParam.eSTAGE_TYPE.NORMAL:
                    CharacterManager_.getGameStageContent_.isWinLose_ = Common.CommonDefine.eWIN_LOSE.LOSE;
                    break;
                case StageParam.eSTAGE_TYPE.ENDRESS:
                    CharacterManager_.getGameStageContent_.isWinLose_ = Common.CommonDefine.eWIN_LOSE.WIN;
                    break;
            }
            // Any other stage type passes the current isWinLose_ on unchanged.
            CharacterManager_.GameEnd(CharacterManager_.getGameStageContent_.isWinLose_);

        }



        #endregion




        #endregion
    }
}
