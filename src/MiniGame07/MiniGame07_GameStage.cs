/*
 * Runs one play session of the mini-game as a content. ContentsSetting picks the stage from stored
 * stage data, or from the first master entry if there is none, and then sets up the header,
 * background and BGM. Initialize plays the start effect, then starts the timer and the GameMain
 * loop; Uninitialize stops them. GameMain repeats move, wait and attack through the character
 * manager until GameMainFlag_ is cleared, then hands off to StageEnd. StageEnd judges win or loss
 * from the player's HP: a normal stage records the time and the clear, while an endless stage
 * loops to the next level on each win.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SelraRia;
using Common;
using MiniGame07;

namespace MiniGame07
{
    /// <summary>
    /// The serialized master data, managers and background are assigned in the Inspector; the
    /// private fields below hold the current session's stage, level, ranking slot and result, and
    /// are filled in by ContentsSetting and StageEnd.
    /// </summary>
    public class MiniGame07_GameStage : ContentsBase
    {
        [SerializeField, Header("ステージマスターデータ")]
        private StageMasterData _StageMasterData = null;
        [SerializeField, Header("ランキングマスターデータ")]
        private RankingMasterData _RankingMasterData = null;
        [SerializeField, Header("キャラクター管理マネージャー")]
        private MiniGame07_CharacterManager _CharacterManager = null;
        [SerializeField,Header("タッチサークル管理マネージャー")]
        private MiniGame07_TouchCircleManager _TouchCircleManager = null;
        /// <summary>
        /// Level rows are read through sheets[0].list, indexed by NowStageLevel_, both in the
        /// endless win branch here and by the dummy circle.
        /// </summary>
        [SerializeField, Header("ステージレベルマスターデータ")]
        private MiniGame07_StageLevelData _StageLevelData = null;

        [SerializeField, Header("背景Image")]
        private Image _Background = null;


        [SerializeField, Header("敗北時のフラッシュの色")]
        private Color _LoseFlashColor = default(Color);

        /// <summary>
        /// Set in ContentsSetting from the stage master list; StageEnd reads its _StageType to
        /// choose which result flow runs.
        /// </summary>
        private StageParam StageParam_ = null;
        /// <summary>
        /// Starts at the stage's _LevelId and rises by one per endless win, capped at the last row
        /// of the level sheet.
        /// </summary>
        private int NowStageLevel_ = 0;
        //ランキングID
        private int RankingId_ = -1;
        //勝敗
        private CommonDefine.eWIN_LOSE WinLose_ = CommonDefine.eWIN_LOSE.NONE;
        //エンドレスモードスコア
        private int EndlessScore_ = 0;
        //メインループ制御
        private bool GameMainFlag_ = true;
        //ゲームメインループ
        private Coroutine _GameMain = null;
        //新記録リストナンバー
        private int NewRecordListNum_ = -1;
        //新規作成ステージデータ
        private StageData StageData_ = null;


        /// <summary>
        /// StageLevelデータ
        /// </summary>
        public MiniGame07_StageLevelData getStageLevelData
        {
            get { return _StageLevelData; }
        }
        /// <summary>
        /// 敗北時のフラッシュの色
        /// </summary>
        public Color getLoseFlashColor_
        {
            get { return _LoseFlashColor; }
        }
        /// <summary>
        /// StageParamデータ
        /// </summary>
        public StageParam getStageParam_
        {
            get { return StageParam_; }
        }

        /// <summary>
        /// 現在のStageLevelデータ
        /// </summary>
        public int getNowStageLevel_
        {
            get { return NowStageLevel_; }
        }
        /// <summary>
        /// 途中で抜ける用
        /// </summary>
        public bool setGameMainFlag_
        {
            // Setting this to false makes GameMain leave its loop after the current step and run
            // the end sequence; if it turns false during the wait, the attack step is skipped too.
            set { GameMainFlag_ = value; }
        }


        /// <summary>
        /// ゲームステージの設定
        /// </summary>
        /// <returns></returns>
        public override IEnumerator ContentsSetting()
        {
            // BGM starts at half of the configured BgmVolume_; the endless loop fades back to this
            // same half level at each restart.
            OBVIVEXSoundManager.Instance.SettingBgmVolume(OBVIVEXSoundManager.Instance.volume.BgmVolume_ / 2);

            //BGM
            OBVIVEXSoundManager.Instance.PlayBgm("game_bgm");
            //ポーズボタン挙動で一時停止
            CommonCanvas._Instance.GetHeader.SettingRightButton(CommonCanvas._Instance.GetHeader.getPauseSprite
                ,new UnityEngine.Events.UnityAction(CommonCanvas._Instance.OnClickPouseStart));


            //ステージデータがない場合は新規作成
            if (StageData_ == null)
            {
                // Stored stage data selects the stage by using _StageId as an index into the
                // master list, so stage ids and list positions must line up.
                StageData_ = StorageDataSystem._Instance.DataRetrieve(StorageDataSystem.eDataType.STAGE_DATA) as StageData;
                //ステージデータがある場合は
                if (StageData_ != null)
                {
                    //ステージデータを格納
                    StageParam_ = this._StageMasterData._StageList[StageData_._StageId];
                    //ステージレベルを格納
                    NowStageLevel_ = StageParam_._LevelId;
                    //ランキングIdを格納
                    RankingId_ = this._RankingMasterData.GetRankingIdForStageId(StageParam_._StageId);
                }
                else
                {
                    //初期データをセットする
                    StageParam_ = this._StageMasterData._StageList[0];
                    //ステージレベルを格納
                    NowStageLevel_ = StageParam_._LevelId;
                    //ランキングIdを格納
                    RankingId_ = 0;

                    // With no stored data, a fresh StageData pointing at stage 0 and ranking 0 is
                    // made, so StageData_ is never null after this block.
                    StageData_ = new StageData();
                    StageData_._RankingId = RankingId_;
                    StageData_._StageId = 0;
                }
                // The chosen stage data is handed to the GameManager in both branches.
                GameManager._Instance.setStageData_ = StageData_;

                CommonCanvas._Instance.GetHeader.setTitleText = StageParam_._StageNameText;

            }

            //背景画像を指定
            this._Background.sprite = StageParam_._Background;


            //ステージのタイプによって表示要素を変更
            switch (StageParam_._StageType)
            {
                    //タイムを計測するモード
                case StageParam.eSTAGE_TYPE.NORMAL:
                    // These flags are set before base.ContentsSetting is yielded below; normal
                    // stages show the time sub-header and the stage name image.
                    _CommonSettingParameter._SubTime = true;
                    CommonCanvas._Instance.GetSubHeader_.SetTitleNameImage(StageParam_._StageNameImage);
                    break;
                    //敵をひたすら倒すモード
                case StageParam.eSTAGE_TYPE.ENDRESS:

                    // Endless stages show a score instead of a time and hide the stage name.
                    _CommonSettingParameter._SubScore = true;

                    _CommonSettingParameter._StageName = false;
                    break;
            }
            //commonCanvasの設定
            yield return base.ContentsSetting();

            //キャラクター初期化
            _CharacterManager.CharacterInit();

            // The pause button assigned above is made non-interactive here, after the base setup
            // has run.
            CommonCanvas._Instance.GetHeader.getRightButton.GetButton.interactable = false;

            //ゲーム時間計算クラス初期化
            GameManager._Instance.getTimeManager_.Init(TimeManager.eCheckTimeType.TIME_ATACK_COUNT, 0f, 0f);



        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <returns></returns>
        public override IEnumerator Initialize()
        {
            //基底の初期化
            yield return base.Initialize();

            //ゲーム開始演出SE
            OBVIVEXSoundManager.Instance.PlaySe("321go_se");
            //ゲーム開始演出
            yield return StartCoroutine(PauseManager._Instance.StartCoroutineForPause(CommonCanvas._Instance.GameStartEfect("GameStart")));

            //ゲーム時間計測開始
            StartCoroutine(PauseManager._Instance.StartCoroutineForPause(GameManager._Instance.getTimeManager_.CheckTime()));
            //ゲーム処理呼び出し
            _GameMain = StartCoroutine(GameMain());
            
        }

        /// <summary>
        /// 破棄処理
        /// </summary>
        /// <returns></returns>
        public override IEnumerator Uninitialize()
        {
            //呼び出しコルーチンの停止
            if (_GameMain != null)
            {
                StopCoroutine(_GameMain);
            }

            //呼び出しコルーチンの停止
            PauseManager._Instance.DestroyCoroutine();

            _TouchCircleManager.EndTouchCircle();

            yield return null;

            GameManager._Instance.getTimeManager_.isCheckTimeFlag_ = false;
            _CharacterManager.Uninitialize();

            yield return base.Uninitialize();
        }



        /// <summary>
        /// ゲームのメインループ
        /// サークル操作の待機などはCircleTouchManagerで実装
        /// このメソッドは次のゲームループに移行するタイミングでのみ呼び出し
        /// </summary>
        /// <returns></returns>
        private IEnumerator GameMain()
        {
            // Each pass is one round: the characters move, the enemy's attack wait runs under
            // pause control, and then the attack plays.
            while (this.GameMainFlag_)
            {
                //移動処理
                yield return StartCoroutine(_CharacterManager.MoveAction());

                //時間待機処理
                yield return StartCoroutine(PauseManager._Instance.StartCoroutineForPause(_CharacterManager.AtackWait()));
                // The flag is checked again because it can be cleared during the wait; in that
                // case the round ends without the attack and the loop exits.
                if (GameMainFlag_)
                {
                    //攻撃処理
                    yield return PauseManager._Instance.StartCoroutine(_CharacterManager.AtackAction()); 

                }
                
            }

            //リザルト共通演出
            yield return PauseManager._Instance.StartCoroutine(_CharacterManager.EndCharacter());

            // StageEnd runs as its own coroutine while this one finishes; it is not stored in
            // _GameMain, so Uninitialize cannot stop it through that handle.
            StartCoroutine(StageEnd());
            yield break;
        }


        /// <summary>
        /// ゲーム終了演出
        /// </summary>
        /// <returns></returns>
        public IEnumerator StageEnd()
        {
            //勝敗を判定
            this.WinLose();

            //リザルト演出
            switch (StageParam_._StageType)
            {
                // Normal stage: on a win the timer stops, the time is submitted as a score and the
                // clear is saved. Either result then saves user data, plays the end effect, shows
                // the rank-in window if a record was set, and returns to stage select.
                case StageParam.eSTAGE_TYPE.NORMAL:
                    //勝利時
                    if (WinLose_==CommonDefine.eWIN_LOSE.WIN)
                    {
                        //計測時間を止める
                        GameManager._Instance.getTimeManager_.isCheckTimeFlag_ = false;
                        //一旦処理を1F挟む
                        yield return null;

                        //過去の新記録数
                        int PastNewRecord_ = GameManager._Instance.GetUserDataManager.IsUserData._NewRecordNumList[RankingId_];

                        //ユーザーデータを更新
                        NewRecordListNum_ = GameManager._Instance.GetUserDataManager.IsUserData.
                            AddScore(GameManager._Instance.getTimeManager_.getTimeDifference_, RankingId_,
                            _RankingMasterData._DataList[RankingId_]._RankingType);


                        // Stage-unlock data for the stage select screen is prepared only when
                        // ClearStageSave returns true.
                        if (GameManager._Instance.GetUserDataManager.IsUserData.ClearStageSave(StageParam_._StageId))
                        {
                            int ClearStageId_ = StageParam_._StageId;
                            // The next stage is taken as the next id. Example: with 5 stages,
                            // clearing stage 3 offers stage 4 if it is not yet cleared; clearing
                            // stage 4 gives 5, which fails the Count check and leaves -1.
                            int OpenStageId_ = StageParam_._StageId + 1;

                            GameToStageSelectData GameToStageSelectData_ = new GameToStageSelectData();
                            // -1 marks that no stage is newly opened.
                            GameToStageSelectData_._OpenStageId = -1;
                            GameToStageSelectData_._IsAllStageClear = false;

                            UserData ud_ = GameManager._Instance.GetUserDataManager.IsUserData;

                            //新規開放データがある場合は格納の用意　　ゲットしたステージIDよりステージマスターが1つ大きく、
                            //対象ステージがクリア未踏かどうかをみる
                            //条件３つ
                            if (OpenStageId_ < this._StageMasterData._StageList.Count &&
                                ud_._ClearStageList.ContainsKey(ClearStageId_) &&
                                !ud_._ClearStageList.ContainsKey(OpenStageId_))
                            {
                                GameToStageSelectData_._OpenStageId = OpenStageId_;
                            }

                            //全ステージクリアか
                            //クリアしてたらフラグを立てる
                            if (IsAllNormalStageClear() == true)
                            {
                                // When every normal stage is cleared, the all-clear flag takes
                                // priority and the unlock id goes back to -1.
                                GameToStageSelectData_._IsAllStageClear = true;
                                GameToStageSelectData_._OpenStageId = -1;
                            }
                            //ステージセレクトにデータの受け渡し
                            StorageDataSystem._Instance.DataStorage
                                (StorageDataSystem.eDataType.GAME_TO_STAGESELECT_DATA, GameToStageSelectData_);
                        }

                        //BGM音量を下げる
                        yield return StartCoroutine(BgmFade(OBVIVEXSoundManager.Instance.volume.isNowBgmVolume_ * 0.3f));

                        //効果音再生
                        OBVIVEXSoundManager.Instance.PlaySe("dodon");

                    }
                    //敗北時
                    else
                    {
                        //BGM音量を下げる
                        yield return StartCoroutine(BgmFade(OBVIVEXSoundManager.Instance.volume.isNowBgmVolume_ * 0.3f));

                        //挑戦失敗SE
                        OBVIVEXSoundManager.Instance.PlaySe("beben");

                    }
                    //ユーザーデータセーブ処理
                    StartCoroutine(GameManager._Instance.GetUserDataManager.SaveUd(GameManager._Instance.GetUserDataManager.IsUserData));


                    //リザルト表示
                    //ゲーム終了演出
                    yield return StartCoroutine(PauseManager._Instance.StartCoroutineForPause(CommonCanvas._Instance.GameStartEfect("GameEnd")));
                    //新記録の場合
                    if(NewRecordListNum_ != -1)
                    {
                        // AddScore's result is kept in NewRecordListNum_; any value other than -1
                        // opens the rank-in window before the return to stage select.
                        yield return StartCoroutine(RankInShowWindow());
                    }

                    //ステージセレクトに戻る
                    ContentsManager._Instance.ChangeContent(ContentsManager.eContent.StageSelect);

                    break;

                // Endless stage: a win adds a point, advances the level, plays the kill effect and
                // restarts GameMain behind a black flash; a loss submits the knockout count as the
                // score, saves, and returns to stage select.
                case StageParam.eSTAGE_TYPE.ENDRESS:

                    switch (WinLose_)
                    {
                        //勝利時
                        case CommonDefine.eWIN_LOSE.WIN:

                            //残りHPの基礎ポイントを加算
                            AddScore(1);

                            //ステージレベルを加算
                            if (NowStageLevel_ < _StageLevelData.sheets[0].list.Count-1)
                            {
                                // The level stops at the last row. Example: with 10 rows, level 9
                                // is the cap and further wins stay on 9.
                                NowStageLevel_++;
                            }

                            //BGM音量を下げる
                            yield return StartCoroutine(BgmFade(OBVIVEXSoundManager.Instance.volume.isNowBgmVolume_ * 0.3f));

                            //効果音再生
                            OBVIVEXSoundManager.Instance.PlaySe("dodon");



                            //打破時のエフェクト再生
                            StartCoroutine(PauseManager._Instance.StartCoroutineForPause(CommonCanvas._Instance.GameStartEfect("EnemyKill")));
                            
                            //黒フェード
                            yield return StartCoroutine(CommonCanvas._Instance.SetFlash(Color.black,1));

                            // The characters are re-initialised while the black flash covers the
                            // screen.
                            _CharacterManager.CharacterInit();

                            //ゴミ取り
                            System.GC.Collect();
                            // A full garbage collection and an unload of unused assets run here,
                            // while the screen is still black.
                            Resources.UnloadUnusedAssets();

                            // This knockout counter in the sub-header is the value the loss branch
                            // later submits as the ranking score.
                            CommonCanvas._Instance.GetSubHeader_.getHeaderKnockoutCount.AddScore(1);


                            // A 1.5 second wait, run through the pause manager, holds the black
                            // screen before it fades out.
                            yield return PauseManager._Instance.StartCoroutine(PauseManager._Instance.
                                StartCoroutineForPause(PauseManager._Instance.CoroutineWaitForSecond(1.5f)));


                            StartCoroutine(
                                CommonCanvas._Instance.FlashOut(Color.black, 1));
                            

                            // The fade is not awaited; BGM climbs back to half of BgmVolume_ while
                            // the start effect plays.
                            StartCoroutine(BgmFade(OBVIVEXSoundManager.Instance.volume.BgmVolume_ / 2));

                            //開始合図SE
                            OBVIVEXSoundManager.Instance.PlaySe("321go_se");

                            //ゲーム開始演出
                            yield return StartCoroutine(PauseManager._Instance.StartCoroutineForPause(CommonCanvas._Instance.GameStartEfect("GameStart")));

                            // The flag is set back to true before the loop restarts; without it
                            // GameMain would exit at once. The new loop is kept so Uninitialize
                            // stops it.
                            GameMainFlag_ = true;
                            _GameMain = StartCoroutine(GameMain());

                            break;

                        //敗北時
                        case CommonDefine.eWIN_LOSE.LOSE:

                            //過去の新記録数
                            int PastNewRecord_ = GameManager._Instance.GetUserDataManager.IsUserData._NewRecordNumList[RankingId_];

                            // On a loss the submitted score is the knockout count, not
                            // EndlessScore_.
                            NewRecordListNum_ = GameManager._Instance.GetUserDataManager.IsUserData.
                            AddScore(CommonCanvas._Instance.GetSubHeader_.getHeaderKnockoutCount.getScoreCount_,
                            RankingId_, _RankingMasterData._DataList[RankingId_]._RankingType);

                            // The save is started without waiting, so the fade and end effect run
                            // alongside it.
                            StartCoroutine(GameManager._Instance.GetUserDataManager.SaveUd(GameManager._Instance.GetUserDataManager.IsUserData));

                            //BGM音量を下げる
                            yield return StartCoroutine(BgmFade(OBVIVEXSoundManager.Instance.volume.isNowBgmVolume_ * 0.3f));

                            //効果音再生
                            OBVIVEXSoundManager.Instance.PlaySe("dodon");


                            //ゲーム終了演出
                            yield return StartCoroutine(PauseManager._Instance.StartCoroutineForPause(CommonCanvas._Instance.GameStartEfect("GameEnd")));

                            //新記録
                            if (NewRecordListNum_ != -1)
                            {
                                yield return StartCoroutine(RankInShowWindow());
                            }

                            ContentsManager._Instance.ChangeContent(ContentsManager.eContent.StageSelect);

                            break;
                    }
                    break;
            }

        }
        /// <summary>
        /// BGMフェードコルーチン
        /// </summary>
        /// <param name="TargetVolume_"></param>
        /// <returns></returns>
        private IEnumerator BgmFade(float TargetVolume_)
        {
            // The volume moves by one unit per second, one step per frame, then snaps to the
            // target. Example: from 1.0 to 0.3 at 60 fps each step is about 0.0167, so the fade
            // takes about 42 frames (0.7 s).
            float NowVolume_ = OBVIVEXSoundManager.Instance.volume.isNowBgmVolume_;

            //現在のボリュームよりターゲットボリュームの方が小さいと判定
            if (TargetVolume_ < NowVolume_)
            {
                while ( TargetVolume_ < NowVolume_)
                {
                    NowVolume_ -= Time.deltaTime;
                    OBVIVEXSoundManager.Instance.SettingBgmVolume(NowVolume_);
                    yield return null;
                }
            }
            //現在のボリュームよりターゲットボリュームの方が大きいと判定
            else
            {
                while (TargetVolume_ > NowVolume_)
                {
                    NowVolume_ += Time.deltaTime;
                    OBVIVEXSoundManager.Instance.SettingBgmVolume(NowVolume_);
                    yield return null;
                }
            }
            // Set exactly because the last step can pass the target by up to one frame's
            // deltaTime.
            NowVolume_ = TargetVolume_;
            OBVIVEXSoundManager.Instance.SettingBgmVolume(NowVolume_);

        }
        /// <summary>
        /// エンドレスモード時のスコアを加算メソッド
        /// </summary>
        public void AddScore(int AddScore_)
        {
            // Adds to EndlessScore_; an endless win adds 1.
            EndlessScore_ += AddScore_;
        }


        /// <summary>
        /// 勝敗を判定する
        /// </summary>
        public void WinLose()
        {
            //プレイヤーのHPによって判定
            if (_CharacterManager.getShowPlayer_.isHp_ <= 0)
            {
                // HP of zero or below is a loss; any positive HP counts as a win.
                WinLose_ = CommonDefine.eWIN_LOSE.LOSE;
            }
            else
            {
                WinLose_ = CommonDefine.eWIN_LOSE.WIN;
            }

        }

        /// <summary>
        /// 全てのノーマルステージをクリアしてるか否か
        /// </summary>
        /// <returns></returns>
        public bool IsAllNormalStageClear()
        {
            // Returns false when no master data is set; otherwise it returns true only if every
            // NORMAL stage id is in the user's clear list, so endless stages do not count.
            if(_StageMasterData!=null) {

                //ユーザードーデータ格納
                UserData ud_ = GameManager._Instance.GetUserDataManager.IsUserData;
               
                //ユーザーのクリアステージリストを走査
                foreach(StageParam StageParam_ in _StageMasterData._StageList)     //ステージマスターの中身分回す
                {
                    //ノーマルステージかつクリアしてないステージがあるか
                    if (StageParam_._StageType == StageParam.eSTAGE_TYPE.NORMAL&&
                       !ud_._ClearStageList.ContainsKey(StageParam_._StageId))
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                return false;
            }

        }

        //ランキング演出
        private IEnumerator RankInShowWindow()
        {
            //ランクインデータクラス
            RankingMasterData.RankInData RankInData_ = new RankingMasterData.RankInData();
            // The rank-in data is stored in StorageDataSystem before WindowShow is called.
            RankInData_._RankInListNum = NewRecordListNum_;
            RankInData_._RankingId = RankingId_;
            RankInData_._RankingMasterData = _RankingMasterData;
            StorageDataSystem._Instance.DataStorage(StorageDataSystem.eDataType.RANKIN_WINDOW_DATA, RankInData_);
            WindowSystem._Instance.WindowShow(WindowSystem.eWindowListId.RANKIN_WINDOW) ;

            //ウィンドウ表示待ち
            while (WindowSystem._Instance.GetWindowShow|| WindowSystem._Instance.getLastOpenWindowId_ != WindowSystem.eWindowListId.RANKING_WINDOW)
            {
                // The loop ends only when no window is showing and the last opened one is
                // RANKING_WINDOW, so the caller resumes after the ranking window has been reached
                // and closed.
                yield return null;
            }

        }

    }

    }
