/*
 * Runs one stage of the timing duel. ContentsSetting loads the saved stage (or stage 0 when there
 * is none), picks the touch-timing class whose stage type matches, and sets up the header,
 * background, battle banner and characters. Initialize shows the battle banner when needed, plays
 * the start effect and launches GameMain. GameMain repeats rounds until the character manager
 * clears GameMain_ on a match win: wait for the timing icon, flash white unless someone
 * false-started, let the manager resolve the touches, then fade to black and reset. GameEnd saves
 * user data, lowers the BGM, plays the end effect and returns to stage select.
 */
using SelraRia;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame09
{
    /// <summary>
    /// ゲームステージコンテンツ
    /// </summary>
    public class MiniGame09_GameStage : ContentsBase
    {
        /// <summary>
        /// ステージマスターデータ
        /// </summary>
        [SerializeField, Header("ステージマスターデータ")]
        private StageMasterData _StageMasterData = null;

        /// <summary>
        /// ステージレベルマスターデータ
        /// </summary>
        [SerializeField, Header("ステージレベルマスターデータ")]
        private MiniGame09_StageLevelData _StageLevelMasterData = null;

        /// <summary>
        /// キャラクターマネージャー
        /// </summary>
        [SerializeField, Header("キャラクターマネージャー")]
        private MiniGame09_CharacterManager _CharacterManager = null;

        /// <summary>
        /// タッチタイミングリスト
        /// </summary>
        [SerializeField, Header("タッチタイミングリスト")]
        private List<ToutchTimingToStageType> _TouchTimingList = null;

        /// <summary>
        /// 対戦モードで表示する画像
        /// </summary>
        [SerializeField, Header("対戦モードで表示する画像")]
        private Animator _PlayerButtleView = null;

        /// <summary>
        /// 対戦モード時の領域表示時間
        /// </summary>
        [SerializeField, Header("対戦モード時の領域表示時間")]
        private float _ViewButtleModeAreaTime = 1.0f;

        /// <summary>
        /// お手つきオブジェクトマネージャー
        /// </summary>
        [SerializeField, Header("お手つきオブジェクトマネージャー")]
        private MiniGame09_TouchMissManager _TouchMissManager = null;

        /// <summary>
        /// タッチ判定オブジェクト
        /// </summary>
        [SerializeField, Header("タッチ判定オブジェクト")]
        private MiniGame09_TouchHitObject _TouchHitObject = null;

        /// <summary>
        /// 背景画像
        /// </summary>
        [SerializeField, Header("背景画像")]
        private UnityEngine.UI.Image _BackgroundImage = null;

        /// <summary>
        /// ランダムSE再生
        /// </summary>
        [SerializeField, Header("ランダムSE再生")]
        private MiniGame09_RandomPlaySe _RandomPlaySe = null;

        /// <summary>
        /// 終了エフェクトの画像リスト
        /// </summary>
        [SerializeField, Header("終了エフェクトの画像リスト")]
        private List<EndEfectImages> _EndEfectImageList = null;

        /// <summary>
        /// ステージ用のパラメータ
        /// </summary>
        private StageParam StageParam_ = null;

        /// <summary>
        /// ステージレベルのパラメータ
        /// </summary>
        private MiniGame09_StageLevelData.Param StageLevelData_ = null;

        /// <summary>
        /// ゲームを実行するフラグ
        /// </summary>
        private bool GameMain_ = false;

        /// <summary>
        /// タイミングを取るクラス
        /// </summary>
        private MiniGame09_TouchTimingBase TouchTiming_ = null;

        /// <summary>
        /// しきい値
        /// </summary>
        private float InputClearVal_ = 0;

        /// <summary>
        /// 時間
        /// </summary>
        private float InputTime_ = 0;

        /// <summary>
        /// フェード
        /// </summary>
        private FadeInOut FadeInOut_ = null;

        /// <summary>
        /// 終了エフェクト用のスプライトの辞書
        /// </summary>
        private Dictionary<eEndEfectSprite, Sprite> EndEfectSpriteDictionary_ = null;

        /// <summary>
        /// 勝利者
        /// </summary>
        private Common.CommonDefine.eDIR WinCharacterDir_ = Common.CommonDefine.eDIR.NONE;

        /// <summary>
        /// タッチミスマネージャー
        /// </summary>
        public MiniGame09_TouchMissManager getTouchMissManager_ => _TouchMissManager;

        /// <summary>
        /// ステージのパラメータ
        /// </summary>
        public StageParam getStageParam_ => StageParam_;

        /// <summary>
        /// ステージレベルのパラメータ
        /// </summary>
        public MiniGame09_StageLevelData.Param getStageLevelData_ => StageLevelData_;

        /// <summary>
        /// ゲームを実行するかのフラグ
        /// </summary>
        public bool setGameMain_ { set { GameMain_ = value; } }

        /// <summary>
        /// 勝利者
        /// </summary>
        public Common.CommonDefine.eDIR isWinCharacterDir_ { get => WinCharacterDir_; set => WinCharacterDir_ = value; }

        /// <summary>
        /// タイミングを取るクラス
        /// </summary>
        public MiniGame09_TouchTimingBase getTouchTiming_ => TouchTiming_;

        /// <summary>
        /// しきい値
        /// </summary>
        public float addInputClearVal_ { set => InputClearVal_ += value; }

        /// <summary>
        /// 時間
        /// </summary>
        public float isInputTime_ { get => InputTime_; set => InputTime_ = value; }

        /// <summary>
        /// コンテンツ用のセッティング処理
        /// </summary>
        public override IEnumerator ContentsSetting()
        {
            // コンテンツ用のSE・BGMを再生する
            OBVIVEXSoundManager.Instance.SettingBgmVolume(OBVIVEXSoundManager.Instance.volume.BgmVolume_ / 2f);
            OBVIVEXSoundManager.Instance.PlayBgm("game_bgm");

            // ヘッダーの右ボタンをポーズボタンにする
            Common.CommonCanvas._Instance.GetHeader.SettingRightButton(Common.CommonCanvas._Instance.GetHeader.getPauseSprite, new UnityEngine.Events.UnityAction(Common.CommonCanvas._Instance.OnClickPouseStart));

            // セーブデータのロード
            StageData StageData_ = StorageDataSystem._Instance.DataRetrieve(StorageDataSystem.eDataType.STAGE_DATA) as StageData;

            // With no saved stage data, entry 0 of the master list is used, and the null
            // StageData_ is still handed to GameManager below.
            if (StageData_ != null)
            {
                // ステージ用のパラメータ情報
                StageParam_ = _StageMasterData._StageList[StageData_._StageId];
                // The stage's level ID indexes only the first sheet, so level rows must sit in
                // sheets[0] at the position equal to their ID.
                StageLevelData_ = _StageLevelMasterData.sheets[0].list[StageParam_._LevelId];
            }
            else
            {
                // ステージ用のパラメータ情報
                StageParam_ = _StageMasterData._StageList[0];
                StageLevelData_ = _StageLevelMasterData.sheets[0].list[StageParam_._LevelId];
            }

            // タッチ判定クラス設定
            for (int i = 0; i < _TouchTimingList.Count; ++i)
            {
                // Only the first entry whose type matches is used. The same instance is given to
                // the hit object, so that touches reach the class that GameMain waits on.
                if (_TouchTimingList[i]._StageType == StageParam_._StageType)
                {
                    TouchTiming_ = _TouchTimingList[i]._TouchTiming;
                    _TouchHitObject.setTouchTimingBase_ = TouchTiming_;

                    break;
                }
            }

            Common.GameManager._Instance.setStageData_ = StageData_;

            _BackgroundImage.sprite = StageParam_._Background;

            // 対戦モードの場合
            if (StageParam_._StageType == StageParam.eSTAGE_TYPE.BUTTLE)
            {
                // Battle mode hides the stage name and starts the battle banner; other modes show
                // the stage's title image in the sub-header instead.
                _CommonSettingParameter._StageName = false;

                _PlayerButtleView.gameObject.SetActive(true);
                _PlayerButtleView.Play("Start");
            }
            else
            {
                Common.CommonCanvas._Instance.GetSubHeader_.SetTitleNameImage(StageParam_._StageNameImage);
            }

            // Characters are spawned from the stage ID, so it must also be a valid index into the
            // character data list.
            _CharacterManager.Init(StageParam_._StageId);

            Common.CommonCanvas._Instance.GetHeader.setTitleText = StageParam_._StageNameText;

            FadeInOut_ = FadeSystem.Instance.GetFade(FadeSystem.eFadeType.GameWindowFade);

            // Base setup runs after the characters exist and the fade has been fetched.
            yield return base.ContentsSetting();

            // ポーズボタンを無効化
            Common.CommonCanvas._Instance.GetHeader.getRightButton.GetButton.interactable = false;


            // 終了エフェクト用の辞書を作成
            EndEfectSpriteDictionary_ = new Dictionary<eEndEfectSprite, Sprite>();

            for (int i = 0; i < _EndEfectImageList.Count; ++i)
            {
                // When sprite types are duplicated, the first sprite in the list is kept and later
                // ones are ignored.
                if (!EndEfectSpriteDictionary_.ContainsKey(_EndEfectImageList[i]._EndEfectSpriteType))
                {
                    EndEfectSpriteDictionary_.Add(_EndEfectImageList[i]._EndEfectSpriteType, _EndEfectImageList[i]._EndEfectSprite);
                }
            }

            Common.GameManager._Instance.getTimeManager_.Init(Common.TimeManager.eCheckTimeType.TIME_ATACK_COUNT, 0f, 0f);
        }

        /// <summary>
        /// ゲーム初期化処理
        /// </summary>
        public override IEnumerator Initialize()
        {
            yield return base.Initialize();

            // Battle stages keep the banner up for the configured time and wait for its Out
            // animation before the start effect.
            if (StageParam_._StageType == StageParam.eSTAGE_TYPE.BUTTLE)
            {
                yield return StartCoroutine(ViewButtleModeArea());
            }

            yield return StartCoroutine(Common.CommonCanvas._Instance.GameStartEfect("GameStart"));

            // Not awaited: Initialize finishes while GameMain keeps running on this object.
            StartCoroutine(GameMain());
        }

        /// <summary>
        /// ゲーム終了時処理
        /// </summary>
        public override IEnumerator Uninitialize()
        {
            _RandomPlaySe.EndPlaySe();

            yield return base.Uninitialize();
        }

        /// <summary>
        /// バトルモードの領域表示
        /// </summary>
        private IEnumerator ViewButtleModeArea()
        {
            // Holds the banner for _ViewButtleModeAreaTime seconds (1 by default) before playing
            // Out.
            yield return new WaitForSeconds(_ViewButtleModeAreaTime);

            _PlayerButtleView.Play("Out");

            // Skipping one frame lets the Animator switch to Out before normalizedTime is read;
            // otherwise the Start state's progress could end the loop at once.
            yield return null;

            // A normalizedTime of 1.0 means one full pass of the current state.
            while (_PlayerButtleView.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
            {
                yield return null;
            }

            _PlayerButtleView.gameObject.SetActive(false);
        }

        /// <summary>
        /// BGM減少処理
        /// </summary>
        private IEnumerator BgmFade()
        {
            // The target is 30% of the current volume. For example, at 0.5 the target is 0.15, and
            // lowering by deltaTime each frame takes about 0.35 seconds.
            float TargetVolume_ = OBVIVEXSoundManager.Instance.volume.isNowBgmVolume_ * 0.3f;
            float NowVolume_ = OBVIVEXSoundManager.Instance.volume.isNowBgmVolume_;

            while (TargetVolume_ < NowVolume_)
            {
                NowVolume_ -= Time.deltaTime;
                OBVIVEXSoundManager.Instance.SettingBgmVolume(NowVolume_);

                yield return null;
            }

            // The last frame can step below the target, so the volume is set back to exactly the
            // target.
            NowVolume_ = TargetVolume_;
            OBVIVEXSoundManager.Instance.SettingBgmVolume(NowVolume_);
        }


        /// <summary>
        /// ゲーム用のコード
        /// </summary>
        /// <returns></returns>
        private IEnumerator GameMain()
        {
            // The loop runs until the character manager's GameEnd clears this flag through
            // setGameMain_.
            GameMain_ = true;

            while (GameMain_)
            {
                // Waits for the timing class's icon sequence, passing the level's enemy attack
                // timing.
                yield return StartCoroutine(TouchTiming_.IconWait(StageLevelData_.EnemyAtackTiming_));

                // After a false start the white flash is skipped. Otherwise the screen fades to
                // white, and the fade back out is started without waiting, so result handling
                // overlaps it.
                if (_CharacterManager.isTouchMissFlag_ != true)
                {
                    FadeInOut_.FadeSetting(false, Color.white, 0.01f);
                    yield return StartCoroutine(FadeSystem.Instance.FadeIn(FadeSystem.eFadeType.GameWindowFade, null));
                    StartCoroutine(FadeSystem.Instance.FadeOut(FadeSystem.eFadeType.GameWindowFade, null));
                }

                // Resolves the round. If this round produced a match winner, the ending has
                // already played and GameMain_ is false on return.
                yield return StartCoroutine(_CharacterManager.TouchWinLose());

                // The reset is skipped after a match win, so the characters keep their final poses
                // into GameEnd.
                if(GameMain_ == true)
                {
                    yield return new WaitForSeconds(0.5f);

                    FadeInOut_.FadeSetting(false, Color.black, 0.5f);
                    yield return StartCoroutine(FadeSystem.Instance.FadeIn(FadeSystem.eFadeType.GameWindowFade, null));

                    // Characters are reset while the screen is black, which hides their jump back
                    // to the start markers.
                    _CharacterManager.WaitCharacter();

                    FadeInOut_.FadeSetting(false, Color.black, 0.5f);
                    yield return StartCoroutine(FadeSystem.Instance.FadeOut(FadeSystem.eFadeType.GameWindowFade, null));
                }
            }

            // Reached only once GameMain_ has been cleared.
            yield return StartCoroutine(GameEnd());
        }

        /// <summary>
        /// ゲーム終了処理
        /// </summary>
        private IEnumerator GameEnd()
        {
            // Saving runs on the pause manager and is not awaited, so the BGM fade and end effect
            // play while it saves.
            SaveScore();

            yield return StartCoroutine(BgmFade());

            yield return StartCoroutine(Common.CommonCanvas._Instance.GameStartEfect("GameEnd"));
            ContentsManager._Instance.ChangeContent(ContentsManager.eContent.StageSelect);
        }

        /// <summary>
        /// ユーザーデータを保存する
        /// </summary>
        private void SaveScore()
        {
            UserData Data_ = Common.GameManager._Instance.GetUserDataManager.IsUserData;

            Common.PauseManager._Instance.StartCoroutine(Common.GameManager._Instance.GetUserDataManager.SaveUd(Data_));
        }

        /// <summary>
        /// ノーマルステージ、ギミックステージを全クリしているかを返す
        /// </summary>
        /// <returns></returns>
        public bool IsAllNormalAndGimmickStageClear()
        {
            // Without master data, the check reports false.
            if(_StageMasterData != null)
            {
                UserData Data_ = Common.GameManager._Instance.GetUserDataManager.IsUserData;

                foreach (StageParam Param_ in _StageMasterData._StageList)
                {
                    // Only NORMAL and GIMMICK stages are checked. The first one missing from the
                    // user's clear list returns false; a master list with none of them returns
                    // true.
                    if (Param_._StageType == StageParam.eSTAGE_TYPE.NORMAL || Param_._StageType == StageParam.eSTAGE_TYPE.GIMMICK)
                    {
                        if (!Data_._ClearStageList.ContainsKey(Param_._StageId))
                        {
                            // ステージの達成状況になければ
                            return false;
                        }
                    }
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 終了エフェクトの画像リストテーブル
        /// </summary>
        [System.Serializable]
        public class EndEfectImages
        {
            /// <summary>
            /// 終了エフェクトの画像
            /// </summary>
            public Sprite _EndEfectSprite;

            /// <summary>
            /// 画像のタイプ
            /// </summary>
            public eEndEfectSprite _EndEfectSpriteType = eEndEfectSprite.NONE;
        }

        /// <summary>
        /// 終了エフェクトで使用する画像の列挙型
        /// </summary>
        public enum eEndEfectSprite
        {
            /// <summary>
            /// 勝ち
            /// </summary>
            WIN,

            /// <summary>
            /// 負け
            /// </summary>
            LOSE,

            /// <summary>
            /// プレイヤー１勝ち
            /// </summary>
            PLAYER_RED_WIN,

            /// <summary>
            /// プレイヤー２勝ち
            /// </summary>
            PLAYER_BLUE_WIN,


            /// <summary>
            /// NONE is -1, which keeps it apart from the zero-based values above; it is the default
            /// for table rows with no type set.
            /// </summary>
            NONE = -1
        }
    }
}
