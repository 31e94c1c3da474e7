/*
 * Runs the special attack as a chain of coroutines. AddSpecialPoint counts points until the gauge
 * is full and the button unlocks. A press while the player is in STAY starts SpecialAtack, which
 * freezes the active enemies, stops the timer check, darkens the background and plays the player
 * motion and flash. FlashInAfter then splits the frozen enemies into on-screen ones, which are
 * damaged and waited on until inactive, and off-screen ones. SpecialEnd sends the off-screen
 * enemies running and restores the display and timer. SpecialEnd also clears SpecialAtack_, which
 * is what allows the next activation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGame03
{

    /// <summary>
    /// 必殺技委の処理
    /// </summary>
    public class MiniGame03_SpecialAtackManager : MonoBehaviour
    {

        [SerializeField]
        [Header("3Dモデルマネージャー")]
        private Common.ModelObjectManager _ModelObjectManager;

        [SerializeField]
        [Header("キャラクター管理マネージャー")]
        private MiniGame03_CharacterManager _CharacterManager;

        [SerializeField]
        [Header("StageContents")]
        private MiniGame03_GameStage _GameStageContents;

        [SerializeField]
        [Header("必殺技発動ボタン")]
        private ButtonBase _SpecialButton;

        [SerializeField]
        [Header("MiniGameData")]
        private MiniGame03Data _MiniGameData;

        [SerializeField]
        [Header("背景Image")]
        private Image _BackgroundImage;

        /// <summary>
        /// 必殺技ポイント
        /// </summary>
        private int SpecialAtackPoint_;

        /// <summary>
        /// 必殺技が発動中かどうか
        /// </summary>
        private Coroutine SpecialAtack_;

        /// <summary>
        /// プレイヤーのゲームオブジェクト 
        /// </summary>
        private MiniGame03_Player PlayerObject_;

        /// <summary>
        /// 発動された回数
        /// </summary>
        private int PlaySpecialAtackVal_;

        /// <summary>
        /// アクティブになっている敵
        /// </summary>
        private List<MiniGame03_Enemy> ActiveEnemyList_;

        /// <summary>
        /// 画面内の敵
        /// </summary>
        

        private List<MiniGame03_Enemy> ScreenInEnemyList_ = new List<MiniGame03_Enemy>();

        /// <summary>
        /// 画面外の敵
        /// </summary>
        private List<MiniGame03_Enemy> ScreenOutEnemyList_ = new List<MiniGame03_Enemy>();

        /// <summary>
        /// Particleのリスト化
        /// </summary>
        public enum eSpecialAtaclParticle
        {
            /// <summary>
            /// The casts to int fix the particle numbers used below: CHAGE 0, AURA 1, ACTIVATE 2,
            /// WAVE 3. Reordering the members changes which particle is addressed.
            /// </summary>
            CHAGE ,
            AURA,
            ACTIVATE,
            WAVE,
            NONE = -1
        }

        /// <summary>
        /// 必殺技ボタンの情報
        /// </summary>
        public ButtonBase getSpecialButton
        {
            get
            {

                return _SpecialButton;
            }
        }

        /// <summary>
        /// プレイヤーの情報を設定
        /// </summary>
        public MiniGame03_Player setPlayerObject_
        {
            set
            {

                PlayerObject_ = value;
            }
        }

        /// <summary>
        /// 発動された回数の情報
        /// </summary>
        public int getPlaySpecialAtackVal_
        {
            get
            {

                return PlaySpecialAtackVal_;
            }
        }


        /// <summary>
        /// 必殺技の初期化
        /// </summary>
        public void Init()
        {

            // Init runs at the start of every activation, so the gauge must be refilled from zero
            // before the next one.
            SpecialAtackPoint_ = 0;
            _SpecialButton.ButtonLock();
        }

        /// <summary>
        /// 必殺技ポイントの追加
        /// </summary>
        public void AddSpecialPoint()
        {
          
            // The counter stops at the maximum. With a max of 10, the call that moves the counter
            // from 9 to 10 unlocks the button and later calls change nothing. A max of 0 or less
            // never increments and never unlocks here.
            if( SpecialAtackPoint_ < _MiniGameData._SpecialGaugeMax )
            {

                SpecialAtackPoint_++;

                if( SpecialAtackPoint_ >= _MiniGameData._SpecialGaugeMax )
                {

                    _SpecialButton.ButtonUnLock();
                }
            }
        }

        /// <summary>
        /// 必殺技発動処理の開始
        /// </summary>
        public void OnButtonSpecialAtack()
        {

            // All three conditions must hold. SpecialAtack_ stays non-null from this start until
            // the last line of SpecialEnd, so a second press cannot overlap a running sequence.
            if( ( SpecialAtack_ == null ) && 
                ( PlayerObject_.isCharacterStatus_ == MiniGame03_CharacterBase.eCHARACTER_STATUS.STAY) &&
                ( SpecialAtackPoint_ >= _MiniGameData._SpecialGaugeMax ) )
            {

                // Resetting the points and relocking the button before starting also makes presses
                // fail the gauge check for the rest of the sequence.
                Init();
                SpecialAtack_ = StartCoroutine( SpecialAtack()  );
               
            }
        }

        /// <summary>
        /// 必殺技の発動待ちの処理
        /// </summary>
        IEnumerator SpecialAtack()
        {

            // This count is exposed through getPlaySpecialAtackVal_.
            PlaySpecialAtackVal_++;

            // プレイヤー以外の敵を非表示に
            _CharacterManager.setCharacterShowFlag_ = false;
            // The timer check stays off for the whole sequence. SpecialEnd restarts it only when
            // the stage has no result yet.
            Common.GameManager._Instance.getTimeManager_.isCheckTimeFlag_ = false;

            // アクティブになっているキャラクターの取得
            ActiveEnemyList_ = _CharacterManager.GetActiveCharacterList();

            // 取得したキャラクターに対しての処理
            for ( int a = 0; a < ActiveEnemyList_.Count; ++a )
            {

                // キャラクターの状態をチェック
                if ( ActiveEnemyList_[a].isCharacterStatus_ != MiniGame03_CharacterBase.eCHARACTER_STATUS.DAMAGE &&
                     ActiveEnemyList_[a].isCharacterStatus_ != MiniGame03_CharacterBase.eCHARACTER_STATUS.KNOCKOUT &&
                     ActiveEnemyList_[a].isCharacterStatus_ != MiniGame03_CharacterBase.eCHARACTER_STATUS.REMOVE )
                {

                    // ステータス変更
                    ActiveEnemyList_[a].isCharacterStatus_ = MiniGame03_CharacterBase.eCHARACTER_STATUS.SPECIAL_ATACK;
                }

                // 移動処理を止める
                ActiveEnemyList_[a].getConstantSpeedMove_.TargetMovePause();
                
                // アニメーションを止める
                ActiveEnemyList_[a].getAnimationManager_.AnimationSpeedChange( 0f );

                // フラッシュを停止
                ActiveEnemyList_[a].getModelFlash_.setPauseFlag_ = true;
            }

            // Started without waiting, so the darkening runs alongside the player motion.
            StartCoroutine( BackgroundFade() );

            // プレイヤーのモーション
            yield return StartCoroutine( _CharacterManager.getPlayer_.SpecialAtack() );

            // 画面がフラッシュするタイミングまで待機
            yield return StartCoroutine( Common.CommonCanvas._Instance.SetFlash( Color.white, 0.01f ) );

            // Started separately, so this coroutine finishes here while SpecialAtack_ still holds
            // its handle until SpecialEnd clears it.
            StartCoroutine( FlashInAfter() );
          
        }

        /// <summary>
        /// プレイヤーの必殺技のエフェクトとフラッシュが終わった後の処理
        /// </summary>
        IEnumerator FlashInAfter()
        {

            // The AURA particle with id 0 is switched off once the flash has covered the screen.
            Common.ParticleManager.Instance_.NotActiveParticle( (int)eSpecialAtaclParticle.AURA, 0 );
            // 状態チェック用変数の初期化
            ScreenInEnemyList_ = new List<MiniGame03_Enemy>();
            // Fresh lists for each activation keep enemies sorted by the previous one out of this
            // one. SpecialEnemySetting fills them.
            ScreenOutEnemyList_ = new List<MiniGame03_Enemy>();

            SpecialEnemySetting();

            // Resets the background from the darkened grey to white while the flash hides the
            // screen.
            _BackgroundImage.color = Color.white;

            // フラッシュアウトしながら画面を見えるようにする
            StartCoroutine( Common.CommonCanvas._Instance.FlashOut( Color.white, _MiniGameData._SpecialFlashOutTime ) );

            // プレイヤーのモーション
            _CharacterManager.getPlayer_.getAnimationManager_.AnimationChange( "SPECIAL_AFTER", false, true );
            // Not waited on here. SpecialEnd later polls getWaitEndFlag_ to know when this
            // animation has finished.
            StartCoroutine( _CharacterManager.getPlayer_.getAnimationManager_.WaitAnimation() );

            // The WAVE particle is placed at local zero under this object's transform.
            int WaveParticleId_ = Common.ParticleManager.Instance_.SetParticle( (int)eSpecialAtaclParticle.WAVE, Vector3.zero, transform, false );
            var WaveParticle_ = Common.ParticleManager.Instance_.GetParticle( (int)eSpecialAtaclParticle.WAVE, WaveParticleId_ );

            // 画面に居る敵が討伐されるのを待つ
            yield return StartCoroutine( WaitScreenInEnemyKnockOut() );

            StartCoroutine( SpecialEnd() );
        }

        /// <summary>
        /// 画面に映っていた敵が討伐されるのを待つ
        /// </summary>
        IEnumerator WaitScreenInEnemyKnockOut()
        {

            // 討伐されたかどうか
            bool InScreenEnemyAllKill_ = false;

            // Each pass assumes every on-screen enemy is gone, then checks the enemies in order.
            // It yields one frame per enemy checked and one more per pass, so a pass over three
            // inactive enemies takes four frames. An empty list finishes after a single frame.
            while( InScreenEnemyAllKill_ == false )
            {

                InScreenEnemyAllKill_ = true;

                for(int a = 0;a < ScreenInEnemyList_.Count; ++a )
                {

                    if( ScreenInEnemyList_[a].gameObject.activeSelf == true )
                    {

                        InScreenEnemyAllKill_ = false;
                        // Pushing the index past the end leaves the loop at the first active
                        // enemy. The yield below still runs first.
                        a = ScreenInEnemyList_.Count;
                    }
                    yield return null;
                }

                yield return null;
            }
        }

        /// <summary>
        /// バトルしてる敵に対しての処理
        /// </summary>
        private void SpecialEnemySetting()
        {

            // 取得したキャラクターに対しての処理
            for ( int a = 0; a < ActiveEnemyList_.Count; ++a )
            {

                // Every non-null enemy gets its animation speed back to 1 after the switch,
                // including the REMOVE ones whose movement stays paused.
                if ( ActiveEnemyList_[a] != null )
                {

                    // 別で処理しているなら処理しない
                    switch ( ActiveEnemyList_[a].isCharacterStatus_ )
                    {

                        // Only enemies frozen as SPECIAL_ATACK by SpecialAtack land here. They are
                        // damaged if their position is on screen and otherwise put in the
                        // off-screen list.
                        case MiniGame03_CharacterBase.eCHARACTER_STATUS.SPECIAL_ATACK:

                            // ステータスがペンディング状態でかつ画面内なら
                            if ( !Common.GameManager._Instance.CheckScreenOut(ActiveEnemyList_[a].transform.position ) && ActiveEnemyList_[a].isCharacterStatus_ == MiniGame03_CharacterBase.eCHARACTER_STATUS.SPECIAL_ATACK )
                            {

                                // 画面内の敵のリストに追加
                                ScreenInEnemyList_.Add( ActiveEnemyList_[a] );

                                // 移動処理を止める
                                ActiveEnemyList_[a].getConstantSpeedMove_.TargetMoveStop();

                                // WaitScreenInEnemyKnockOut waits until each enemy damaged here
                                // has its GameObject deactivated.
                                ActiveEnemyList_[a].SetDamage();
                            }
                            else
                            {

                                // 画面外の敵のリストに追加
                                ScreenOutEnemyList_.Add( ActiveEnemyList_[a] );
                            }
                            break;

                        // Retreating enemies go into neither list, so SpecialEnd does not switch
                        // them to MOVE.
                        case MiniGame03_CharacterBase.eCHARACTER_STATUS.REMOVE:

                            // 移動処理を止める
                            ActiveEnemyList_[a].getConstantSpeedMove_.TargetMovePause();

                            break;

                        // Enemies already in DAMAGE or KNOCKOUT only have their flash unpaused, so
                        // their own hit sequence carries on.
                        case MiniGame03_CharacterBase.eCHARACTER_STATUS.DAMAGE:
                        case MiniGame03_CharacterBase.eCHARACTER_STATUS.KNOCKOUT:

                            // フラッシュ解除
                            ActiveEnemyList_[a].getModelFlash_.setPauseFlag_ = false;

                            break;
                    }

                    // アニメーションの開始
                    ActiveEnemyList_[a].getAnimationManager_.AnimationSpeedChange( 1f );
                }
            }
        }

        /// <summary>
        ///  必殺技終了後の処理 
        /// </summary>
        IEnumerator SpecialEnd()
        {

            // 余韻時間
            float SpecialAtackAfterCount_ = 0;
            // Counts real frame time up to _SpecialAtackAfterTime. A value of 0 or less skips this
            // wait.
            while( SpecialAtackAfterCount_ < _MiniGameData._SpecialAtackAfterTime )
            {

                SpecialAtackAfterCount_ += Time.deltaTime;

                yield return null;
            }

            // アニメーションの終了を待つ
            while( _CharacterManager.getPlayer_.getAnimationManager_.getWaitEndFlag_ )
            {

                // Continues only once the player's animation wait flag started in FlashInAfter has
                // cleared.
                yield return null;
            }

            // プレイヤーの状態を通常状態に
            _CharacterManager.getPlayer_.SetWait();

            // 画面外の敵を逃走状態に
            for ( int a = 0; a < ScreenOutEnemyList_.Count; ++a )
            {

                // Off-screen enemies frozen by the special attack are switched to MOVE with a
                // looping RUN animation.
                ScreenOutEnemyList_[a].isCharacterStatus_ = MiniGame03_CharacterBase.eCHARACTER_STATUS.MOVE;

                // 移動処理を止める
                ScreenOutEnemyList_[a].getConstantSpeedMove_.TargetMovePause();

                ScreenOutEnemyList_[a].getAnimationManager_.AnimationChange( "RUN", true, true );
               
            }

            // Shows the characters that were hidden at the start of SpecialAtack again.
            _CharacterManager.setCharacterShowFlag_ = true;

            // 決着がついていなかったら
            if ( _GameStageContents.isWinLose_ == Common.CommonDefine.eWIN_LOSE.NONE )
            {

                // タイマーチェック開始
                StartCoroutine( Common.GameManager._Instance.getTimeManager_.CheckTime() );
            }

            // Clearing the handle is what lets OnButtonSpecialAtack accept the next activation.
            SpecialAtack_ = null;
        }

        /// <summary>
        /// 背景を黒くする
        /// </summary>
        IEnumerator BackgroundFade()
        {

            // バトル中の背景みたいに黒くする
            float TimeCount_ = 0;

            // Only the red channel of the current colour is used as the starting grey.
            Color StartColor = _BackgroundImage.color;
            // With a start of 1, a target of 0.3 and a time of 0.5s, the grey is 0.65 after 0.25s.
            // A time of 0 skips the loop and avoids the division, and the line after the loop sets
            // the exact target grey.
            while ( TimeCount_ < _MiniGameData._SpecialBlackOutTime )
            {

                TimeCount_ += Time.deltaTime;

                float SetColor_ = Mathf.Lerp( StartColor.r, _MiniGameData._SpecialBlackOutColor, TimeCount_ / _MiniGameData._SpecialBlackOutTime );
                _BackgroundImage.color = new Color( SetColor_, SetColor_, SetColor_ );

                yield return null;
            }

            // ここに入ってきてて欲しい場合の時の場合
            _BackgroundImage.color = new Color( _MiniGameData._SpecialBlackOutColor, _MiniGameData._SpecialBlackOutColor, _MiniGameData._SpecialBlackOutColor );
        }

    }
}
