/*
 * Runs the minigame's state machine: GameControlInit subscribes one handler per state, then
 * GameMain calls SequenceUpdate every frame and the handler for the current _SeqIndex runs. Story
 * mode starts from SetScroll, whose camera move enters INIT on arrival; endless mode starts at
 * INIT and starts the player after a delay. INIT shows the start effect, COUNTDOWN waits for it
 * and starts field, player and timer, and EXEC checks for game over or clear. SetGameover and
 * SetClear save, fade the BGM, and pass through the end effect and GAMEOUT to stage select.
 */
using NL.Module.Sound;
using OBVIVEX_DataSave;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace MiniGame01
{
    public class MiniGame01_GameControl : Common.SequenceMonoBehaviour
    {
        // シーケンス のインデックス値
        public enum GameSequence
        {
            GSEQ_INIT = 0,// 初期化入り
            GSEQ_SCROOL,// フィールドスクロール
            GSEQ_SCROOL_EXEC,//フィールドスクロール中
            GSEQ_COUNTDOWN,// カウントダウン
            GSEQ_EXEC,// 実行中
            GSEQ_GAMEEND_EFECT,//ゲームの終了演出
            GSEQ_GAMEOUT,//ゲーム終了後の動作
            GSEQ_GAMEEND,// ゲーム終了
            GSEQ_MAX,//最大
        }

        [SerializeField]
        [Header("プレイヤーマネージャ オブジェクト")]
        private PlayerManager _PlayerManager = default;

        [SerializeField]
        [Header("フィールドマネージャ オブジェクト")]
        private FieldManager _FieldManager = default;

        [SerializeField]
        [Header("MiniGame01 StageContents")]
        Minigame01_GameStage _GameStage = default;

        [SerializeField]
        [Header("カメラの移動Component")]
        ConstantSpeedMove _3DCameraMove = default;

        [SerializeField]
        [Header("ミニゲーム01データ")]
        MiniGame01Data _MinigameData = default;

        [SerializeField]
        [Header("橋設置ボタン")]
        private SettingBridgeButton _SettingBridgeButton = default;

        int GetItemVal_ = 0;
        bool PlayItemFlag_ = false;

        /// <summary>
        /// Story-mode camera start, saved before the camera is pulled back so GameSeqInit can tween
        /// it back to this z.
        /// </summary>
        Vector3 CameraPosition_ = new Vector3();

        /// <summary>
        /// Set by SetGameover or SetClear; picks the end sound in GameSeqGameEndEfect.
        /// </summary>
        Common.CommonDefine.eWIN_LOSE WinLose_ = Common.CommonDefine.eWIN_LOSE.NONE;

        UserDataManager _userDataManager;

        Common.PauseManager _pauseManager;

        /// <summary>
        /// ゲームの初期化処理経由
        /// </summary>
        public void GameControlInit()
        {
            // Story mode pulls the camera back along −z: with LaneValue_ 10,
            // FirstCameraPositionPlus 4 and FieldDistance_Load 2 it sits at z = (10 + 2) × −2 =
            // −24.
            if (_GameStage.getStageParam_._StageType == StageParam.eSTAGE_TYPE.STORY)
            {
                //カメラの移動
                CameraPosition_ = _3DCameraMove.transform.position;
                _3DCameraMove.transform.position = new Vector3(_3DCameraMove.transform.position.x, _3DCameraMove.transform.position.y,
                    (_GameStage.getStageLevelData_.LaneValue_ + _MinigameData.FirstCameraPositionPlus / 2) * -_MinigameData.FieldDistance_Load);
            }
            else
            {
                // Endless mode skips the scroll: bridge setting is enabled at once, the sequence
                // starts at INIT and the player starts after EndlessModePlayerStartTime_.
                _SettingBridgeButton.setSettingFlag_ = true;
                _SeqIndex = (int)GameSequence.GSEQ_INIT;
                StartCoroutine(EndlessModePlayerStart());
            }
            _FieldManager.FieldManagerStart();

            //ユーザーデータマネージャの取得
            _userDataManager = Common.GameManager._Instance.GetUserDataManager;

            //ポーズマネージャの取得
            _pauseManager = Common.PauseManager._Instance;

            // Creating bridges stays off until COUNTDOWN finishes.
            _SettingBridgeButton.setCreateFlag_ =false;

            // One filtered subscription per state; GAMEEND has none, and reaching it ends
            // GameMain's loop. AddTo ties each subscription to this object's lifetime, and calling
            // this method again would add a second handler per state.
            OnUpdateSequence.Where(_ => _ == (int)GameSequence.GSEQ_INIT).Subscribe(_ => {
                GameSeqInit();
            }).AddTo(this.gameObject);

            OnUpdateSequence.Where(_ => _ == (int)GameSequence.GSEQ_SCROOL).Subscribe(_ => {
                GameSeqScrool();
            }).AddTo(this.gameObject);

            OnUpdateSequence.Where(_ => _ == (int)GameSequence.GSEQ_SCROOL_EXEC).Subscribe(_ => {
                GameSeqScroolExec();
            }).AddTo(this.gameObject);

            OnUpdateSequence.Where(_ => _ == (int)GameSequence.GSEQ_COUNTDOWN).Subscribe(_ => {
                GameSeqCountdown();
            }).AddTo(this.gameObject);

            OnUpdateSequence.Where(_ => _ == (int)GameSequence.GSEQ_EXEC).Subscribe(_ => {
                GameSeqExec();
            }).AddTo(this.gameObject);

            OnUpdateSequence.Where(_ => _ == (int)GameSequence.GSEQ_GAMEEND_EFECT).Subscribe(_ => {
                GameSeqGameEndEfect();
            }).AddTo(this.gameObject);

            OnUpdateSequence.Where(_ => _ == (int)GameSequence.GSEQ_GAMEOUT).Subscribe(_ => {
                GameSeqGameOut();
            }).AddTo(this.gameObject);
            // Save data loading runs as a coroutine on the pause manager.
            _pauseManager.StartCoroutine(_userDataManager.SaveDataLoad());
        }


        /// <summary>
        /// ゲームのメイン処理
        /// </summary>
        /// <returns></returns>
        public IEnumerator GameMain()
        {
            // Runs until a handler sets GSEQ_GAMEEND, which GameSeqGameOut does.
            while (_SeqIndex != (int)GameSequence.GSEQ_GAMEEND)
            {
                SequenceUpdate();
                yield return null;
            }
        }
        public void SetScroll()
        {
            // Starts story mode's camera scroll.
            _SeqIndex = (int)GameSequence.GSEQ_SCROOL;
        }
        /// <summary>
        /// ゲームオーバーの処理
        /// </summary>
        public void SetGameover()
        {
            // Stops the field, disables and removes the bridge being placed, and stops the timer.
            // In endless mode a game over is how a run ends, so the score is saved and it counts
            // as a WIN; in story mode it is a LOSE and nothing is saved.
            _FieldManager.SetMoveStop();
            _SettingBridgeButton.setCreateFlag_ = false;
            _SettingBridgeButton.DestroyBridge();
            Common.GameManager._Instance.getTimeManager_.isCheckTimeFlag_ = false;
            if (_GameStage.getStageParam_._StageType == StageParam.eSTAGE_TYPE.ENDRESS)
            {
                //エンドレスのスコアを保存
                SaveScore();
                WinLose_ = Common.CommonDefine.eWIN_LOSE.WIN;
            }
            else
            {
                WinLose_ = Common.CommonDefine.eWIN_LOSE.LOSE;
            }
            _SeqIndex = (int)GameSequence.GSEQ_GAMEEND_EFECT;

            // GameSeqGameEndEfect waits for this fade to finish.
            StartCoroutine(BgmFade());
            


        }
        /// <summary>
        /// ゲームクリアの処理
        /// </summary>
        public void SetClear()
        {
            // Same shutdown as SetGameover, but the score is saved and the result is a WIN in both
            // modes.
            _FieldManager.SetMoveStop();
            _SettingBridgeButton.setCreateFlag_ = false;
            _SettingBridgeButton.DestroyBridge();
            Common.GameManager._Instance.getTimeManager_.isCheckTimeFlag_ = false;
            SaveScore();

            _SeqIndex = (int)GameSequence.GSEQ_GAMEEND_EFECT;
            WinLose_ = Common.CommonDefine.eWIN_LOSE.WIN;
            StartCoroutine(BgmFade());
        }
        /// <summary>
        /// In story mode, records the stage as cleared and, on a first clear, passes stage select
        /// the next stage to unlock, or an all-clear flag with id −1 once every normal stage is
        /// cleared; clearing stage 4 for the first time while 5 is not cleared passes 5. User data
        /// is saved in both modes.
        /// </summary>
        private void SaveScore()
        {
            if (_GameStage.getStageParam_._StageType == StageParam.eSTAGE_TYPE.STORY)
            {
                bool isFirstClear = _userDataManager.IsUserData.ClearStageSave(_GameStage.getStageParam_._StageId);
                if (isFirstClear)
                {
                }

                if (!PlayItemFlag_)
                {
                }

                //ここから下は初回クリアした場合のみ

                //解禁されたステージの取得
                if (isFirstClear)
                {
                    int OpenStageId = _GameStage.getStageParam_._StageId;
                    int AddStageId = _GameStage.getStageParam_._StageId + 1;
                    GameToStageSelectData StageSelectData = new GameToStageSelectData();
                    StageSelectData._OpenStageId = -1;
                    StageSelectData._IsAllStageClear = false;
                    //開いたステージIDを取得
                    UserData userData = Common.GameManager._Instance.GetUserDataManager.IsUserData;

                    if (userData._ClearStageList.ContainsKey(OpenStageId))
                    {
                        if (!userData._ClearStageList.ContainsKey(AddStageId))
                        {
                            StageSelectData._OpenStageId = AddStageId;
                        }
                    }

                    //ノーマルステージがすべてクリアした場合
                    if (_GameStage.IsAllNormalStageClear())
                    {
                        StageSelectData._IsAllStageClear = true;
                        StageSelectData._OpenStageId = -1;
                    }
                    SelraRia.StorageDataSystem._Instance.DataStorage(SelraRia.StorageDataSystem.eDataType.GAME_TO_STAGESELECT_DATA, StageSelectData);
                }
            }
            else if (_GameStage.getStageParam_._StageType == StageParam.eSTAGE_TYPE.ENDRESS)
            {
            }
            _pauseManager.StartCoroutine(_userDataManager.SaveUd(_userDataManager.IsUserData));
        }
        void GameSeqScrool()
        {
            System.Action onArrive = () => {
                _SeqIndex = (int)GameSequence.GSEQ_INIT;
            };
            // Camera speed scales with the stage level's MoveSpeed_; onArrive moves on to INIT
            // when the camera reaches CountDownPosition_.
            _3DCameraMove.TargetMoveStart(_MinigameData.CountDownPosition_, _MinigameData.CameraMoveSpeed * _GameStage.getStageLevelData_.MoveSpeed_, false, false, onArrive);//カメラの移動
            _SeqIndex = (int)GameSequence.GSEQ_SCROOL_EXEC;
        }
        /// <summary>
        /// Waiting state while the camera moves; the onArrive callback from GameSeqScrool leaves
        /// it.
        /// </summary>
        void GameSeqScroolExec()
        {
        }
        void GameSeqInit()
        {
            _SettingBridgeButton.setSettingFlag_ = true;
            if (_GameStage.getStageParam_._StageType == StageParam.eSTAGE_TYPE.STORY)
            {
                // Story mode tweens the camera back to its saved z over 2 seconds and then calls
                // PlayerStart by name, so that method must keep its name.
                iTween.MoveTo(_3DCameraMove.gameObject, iTween.Hash("z", CameraPosition_.z, "time", 2.0f, "easeType", "easeOutQuad", "oncompletetarget", this.gameObject, "oncomplete", "PlayerStart"));
            }

            //GameStart演出の表示
            StartCoroutine(Common.CommonCanvas._Instance.GameStartEfect("GameStart"));
            // Moves on at once; the countdown state itself waits for the start effect.
            _SeqIndex = (int)GameSequence.GSEQ_COUNTDOWN;
        }

        IEnumerator EndlessModePlayerStart()
        {
            yield return Common.PauseManager._Instance.StartCoroutine(Common.PauseManager._Instance.CoroutineWaitForSecond(_MinigameData.EndlessModePlayerStartTime_));
            _PlayerManager.getPlayerObj_.SetPlayerStateStart();
        }

        void GameSeqCountdown()
        {
            _SettingBridgeButton.ProcDragBridge();
            // Repeats each frame until the start effect ends, processing bridge dragging
            // meanwhile.
            if (Common.CommonCanvas._Instance.getShowEfect_ == false)
            {
                //カメラを移動させる
                _FieldManager.SetMoveStart();
                //プレイヤーの動作開始
                _PlayerManager.SetPlayerStateRun();
                _SeqIndex = (int)GameSequence.GSEQ_EXEC;
                _SettingBridgeButton.setCreateFlag_ = true;

                //時間測定開始
                StartCoroutine(Common.GameManager._Instance.getTimeManager_.CheckTime());
            }
        }
        void GameSeqExec()
        {
            //橋の設置
            _SettingBridgeButton.ProcDragBridge();
            // Checked every frame; either result moves the state to the end effect.
            if (_PlayerManager._IsGameover == true)
            {
                SetGameover();
            }
            if (_PlayerManager.IsClear() == true)
            {
                SetClear();
            }
        }

        IEnumerator BgmFade()
        {
            // Lowers the BGM to 30% of its current level at one volume unit per second: from 1.0
            // it reaches 0.3 after about 0.7 s, then snaps to the target and sets BgmFade_. At
            // volume 0 it finishes at once.
            float TargetVolume_ = SelraRia.OBVIVEXSoundManager.Instance.volume.isNowBgmVolume_ * 0.3f;
            float NowVolume_ = SelraRia.OBVIVEXSoundManager.Instance.volume.isNowBgmVolume_;
            while (TargetVolume_ < NowVolume_)
            {
                NowVolume_-= Time.deltaTime;
                SelraRia.OBVIVEXSoundManager.Instance.SettingBgmVolume(NowVolume_);
                yield return null;
            }
            NowVolume_ = TargetVolume_;
            SelraRia.OBVIVEXSoundManager.Instance.SettingBgmVolume(NowVolume_);
            BgmFade_ = true;
        }

        bool BgmFade_=false;

        void GameSeqGameEndEfect()
        {
            // Waits for both the player's animation wait flag to clear and the BGM fade before
            // playing the win or lose sound and the end effect.
            if (_PlayerManager.getPlayerObj_.getAnimationManager.getWaitEndFlag_ == false && BgmFade_)
            {
                if (WinLose_ == Common.CommonDefine.eWIN_LOSE.WIN)
                {
                    SelraRia.OBVIVEXSoundManager.Instance.PlaySe("dodon");

                }
                else
                {
                    SelraRia.OBVIVEXSoundManager.Instance.PlaySe("beben");
                }
                StartCoroutine(Common.CommonCanvas._Instance.GameStartEfect("GameEnd"));
                _SeqIndex = (int)GameSequence.GSEQ_GAMEOUT;
            }
        }

        void GameSeqGameOut()
        {
            // Switches to stage select once the end effect has finished.
            if (Common.CommonCanvas._Instance.getShowEfect_ == false)
            {
                _SeqIndex = (int)GameSequence.GSEQ_GAMEEND;

                ContentsManager._Instance.ChangeContent(ContentsManager.eContent.StageSelect);
            }
        }


        /// <summary>
        /// The setter ignores the assigned value and adds one to GetItemVal_ on every assignment.
        /// </summary>
        public int addGetItemVal_ { set { GetItemVal_++; } }
        public bool setPlayItemFlag_ { set { PlayItemFlag_ = value; } }



        /// <summary>
        /// Target of the tween's oncomplete message in story mode; starts the player.
        /// </summary>
        public void PlayerStart()
        {
            _PlayerManager.getPlayerObj_.SetPlayerStateStart();
        }
    }
}
