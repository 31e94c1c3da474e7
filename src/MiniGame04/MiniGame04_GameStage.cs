/*
 * Runs one stage of a minigame in which characters are knocked out against a countdown, in two
 * modes: NORMAL ends the game once the level's EnemyVal_ is reached, while ENDRESS raises the
 * level instead and scores the knockout count. Level parameters come from the first sheet of
 * _StageLevelData, indexed by the stage's level id and later by StageLevel_. ContentsSetting reads
 * LevelParam_, so it relies on GetStageData having filled it. MainGameProcess loops while the
 * status stays MAINGAME and the time manager's check flag stays set, and CheckGameOver changes
 * that status or levels up. The recorded result then picks what SaveScore stores.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Common;






// ミニゲーム4
namespace MiniGame04
{
public class MiniGame04_GameStage : MainGameContents
{
    //===============================================================
    //  SerializeField変数
    //===============================================================

    // ステージ管理マスターデータ
    [SerializeField,Header("ステージレベルマスターデータ")]
    private MiniGame04_StageLevelData _StageLevelData;
    // キャラクターマネージャー
    [SerializeField,Header("キャラクター管理マネージャー")]
    private MiniGame04_CharacterManager _CharacterManager;
    // 矢管理マネージャー
    [SerializeField,Header("矢オブジェクト管理マネージャー")]
    private MiniGame04_ArrowManager _ArrowManager;
    // Ray管理クラス
    [SerializeField,Header("RayManager")]
    private RayManager _RayManager;

    /// <summary>
    /// Supplies TimeLimitSecond_, the starting value of the countdown set up in ContentsSetting.
    /// </summary>
    [SerializeField,Header("ミニゲームデータ")]
    private MiniGame04Data _MiniGameData;

    // 開始時の説明Animation
    [SerializeField,Header("開始時の説明Animation")]
    private Animator _StartExplanationAnimator;
    // 残り時間Image画像
    [SerializeField,Header("残り時間Image画像")]
    private Sprite _TimeLimitImage;
    // 残りの敵の数Image画像
    [SerializeField,Header("残りの敵の数Image画像")]
    private Sprite _AfterEnemyImage;
    // 倒した敵の数Image画像
    [SerializeField,Header("倒した敵の数Image画像")]
    private Sprite _KnockOutEnemyCountImage;

    // ステージレベルパラメータ
    private MiniGame04_StageLevelData.Param LevelParam_;

    // エンドレスモードプレイ時間
    private float EndlessModePlayTime_;

    // ランキング以前の最新の数値
    private int PastNewRecord_ = -1;

    //===============================================================
    //  プロパティ・アクセサ
    //===============================================================

    public MiniGame04_StageLevelData.Param getLevelParam_ { get { return( LevelParam_ ); } }

    //===============================================================
    //  制御関数
    //===============================================================

    // コンテンツ設定
    public override IEnumerator ContentsSetting()
    {
        // Lets the base contents finish their own setup before this stage's managers, counters and
        // timer are touched.
        yield return( base.ContentsSetting() );

        // Arrow管理マネージャー初期化
        _ArrowManager.Init();

        // 設定
        if( StageParam_._StageType == StageParam.eSTAGE_TYPE.NORMAL )
        {
            // Only NORMAL seeds the knockout header with the level's enemy total, matching the
            // remaining-enemies image chosen in SettingCommonCanvas; ENDRESS skips this.
            CommonCanvas._Instance.GetSubHeader_.getHeaderKnockoutCount.AddScore( LevelParam_.EnemyVal_ );
        }
        // The countdown starts at TimeLimitSecond_ and runs at the level's TimeLimitCountSpeed_;
        // StageLevelUp later replaces that speed through SettingMinusSpeed_.
        GameManager._Instance.getTimeManager_.Init
        ( 
             TimeManager.eCheckTimeType.TIME_LIMIT_COUNT, _MiniGameData.TimeLimitSecond_, LevelParam_.TimeLimitCountSpeed_
        );

        // キャラクターの登場開始
        _CharacterManager.StartCharacterShow();
    }

    // ステージ用パラメータ受け取り
    protected override void GetStageData()
    {
        // StageParam_._LevelId indexes the first sheet directly, so it must be a valid index into
        // that list.
        base.GetStageData();

        // レベル別パラメータ設定
        LevelParam_ = _StageLevelData.sheets[ 0 ].list[ StageParam_._LevelId ];
    }

    // コモンキャンバスの準備
    protected override IEnumerator SettingCommonCanvas()
    {
        // Timer画像
        CommonCanvas._Instance.GetSubHeader_.getHeaderTimeCount.SettingCountImage( _TimeLimitImage, CommonDefine.cSUBMENU_TIMELIMIT_TEXT_POSITION_X );

        // 敵倒した数
        switch( StageParam_._StageType )
        {
        // Each mode gets its own image and text position; any other stage type leaves the knockout
        // header image unchanged.
        case StageParam.eSTAGE_TYPE.NORMAL:
            CommonCanvas._Instance.GetSubHeader_.getHeaderKnockoutCount.SettingCountImage( _AfterEnemyImage, CommonDefine.cSUBMENU_AFTERENEMY_TEXT_POSITION_X );
            break;
        case StageParam.eSTAGE_TYPE.ENDRESS:
            CommonCanvas._Instance.GetSubHeader_.getHeaderKnockoutCount.SettingCountImage( _KnockOutEnemyCountImage, CommonDefine.cSUBMENU_KNOCKOUTENEMY_TEXT_POSITION_X );
            break;
        }

        // The base canvas setup runs only after both header images are assigned.
        yield return( base.SettingCommonCanvas() );
    }

    // 初期化
    public override IEnumerator Initialize()
    {
        // Adds nothing to the base initialization.
        yield return( base.Initialize() );
    }

    // ゲームループ
    protected override IEnumerator GameLoop()
    {
        // 状態別処理
        yield return( base.GameLoop() );
    }

    // ゲームスタート
    protected override IEnumerator GameStart()
    {
        // 最初のステージは、ゲームの説明を表示する
        if( StageParam_._StageId == 0 )
        {
            _StartExplanationAnimator.gameObject.SetActive( true );
            // Waits for the animator to enter its "End" state, then for that state's normalized
            // time to reach 1, so play starts only after the End clip has run through once; both
            // loops resume every frame.
            while( !_StartExplanationAnimator.GetCurrentAnimatorStateInfo(0).IsName( "End" ) ) { yield return( null ); }
            while( _StartExplanationAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f ) { yield return( null ); }
        }

        // 状態更新
        MainGameStatus_ = eMAINGAME_STATUS.COUNT_DOWN;

        // カウントダウン時間実行
        yield return( base.GameStart() );
    }

    // カウントダウン　
    protected override IEnumerator CountDown()
    {
        // カウントダウン時間実行
        yield return( base.CountDown() );
    }

    // ゲームメイン処理
    // ゲームクリア条件確認
    protected override IEnumerator MainGameProcess()
    {
        // Ray開始
        _RayManager.setRayFlag2D_ = true;
        // Raycasting starts before the time check so input is live as soon as the countdown runs.
        _RayManager.StartRay();

        // ゲーム時間監視スタート
        StartCoroutine( GameManager._Instance.getTimeManager_.CheckTime() );

        // エンドレスモードプレイ時間初期化
        EndlessModePlayTime_ = 0.0f;

        // ゲームのメイン処理
        while( MainGameStatus_ == eMAINGAME_STATUS.MAINGAME && GameManager._Instance.getTimeManager_.isCheckTimeFlag_ )
        {
            // 経過時間測定
            if( StageParam_._StageType == StageParam.eSTAGE_TYPE.ENDRESS ) { EndlessModePlayTime_ += Time.deltaTime; }
            // Yielding each frame lets CheckGameOver and the time manager change the loop
            // condition between checks.
            yield return null;
        }


        // Only NORMAL with the time flag cleared loses. For example, if EnemyVal_ is 10 and the
        // tenth knockout sets GAMEEND before time runs out, the flag is still set and the result
        // is WIN. In ENDRESS, running out of time also counts as WIN, so the knockout count gets
        // saved.
        if( StageParam_._StageType == StageParam.eSTAGE_TYPE.NORMAL && !GameManager._Instance.getTimeManager_.isCheckTimeFlag_ ) { WinLose_ = CommonDefine.eWIN_LOSE.LOSE; }
        else                                                                                                                       { WinLose_ = CommonDefine.eWIN_LOSE.WIN;  }

        // Clears the flag also when the loop ended by a status change, so the time manager's check
        // flag is off for the steps that follow.
        GameManager._Instance.getTimeManager_.isCheckTimeFlag_ = false;
    }

    // ゲーム終了
    protected override IEnumerator GameEnd()
    {
        // Rayループ終了
        _RayManager.setRayLoopFlag_ = false;

        // Ray looping is switched off before the base end processing runs.
        yield return( base.GameEnd() );
    }

    // ゲーム終了エフェクト
    protected override IEnumerator GameEndEfect()
    {
        // Uses the base end effect unchanged.
        yield return( base.GameEndEfect() );
    }

    // 終了処理
    public override IEnumerator Uninitialize()
    {
        // Uses the base teardown unchanged.
        yield return( base.Uninitialize() );
    }

    // スコアの保存
    protected override void SaveScore()
    {
        // 勝敗に負けた場合、スコアを保存しない
        if( WinLose_ == CommonDefine.eWIN_LOSE.WIN )
        {
            // 以前の数値を保存　ランキング保存後、保存が無くなるため、時系列的にここで行う
            PastNewRecord_ = GameManager._Instance.GetUserDataManager.IsUserData._NewRecordNumList[ RankingId_ ];

            // NORMAL records the time manager's time difference and ENDRESS records the knockout
            // count. On a loss, NewRecordListNum_ is not touched and PastNewRecord_ keeps its
            // earlier value, which is -1 on a first play.
            switch( StageParam_._StageType )
            {
            case StageParam.eSTAGE_TYPE.NORMAL:  NewRecordListNum_ = UserData_.AddScore( GameManager._Instance.getTimeManager_.getTimeDifference_, RankingId_, _RankingMasterData._DataList[ RankingId_ ]._RankingType );  break;
            case StageParam.eSTAGE_TYPE.ENDRESS: NewRecordListNum_ = UserData_.AddScore( _CharacterManager.getKnockOutCharacterVal_,             RankingId_, _RankingMasterData._DataList[ RankingId_ ]._RankingType );  break;
            }
        }

        // The base save runs after NewRecordListNum_ has been updated here.
        base.SaveScore();
    }

    // 実績の保存
    protected override void SaveAchieve()
    {
        // 勝敗に負けた場合、保存しない
        if( WinLose_ == CommonDefine.eWIN_LOSE.WIN )
        {

        }

        // Delegates to the base achievement save regardless of the result.
        base.SaveAchieve();
    }

    // ゲームオーバーチェック
    // ゲームオーバー条件のパターン
    public void CheckGameOver( int KnockOutCharacterVal_ )
    {
        switch( StageParam_._StageType )
        {
        case StageParam.eSTAGE_TYPE.NORMAL:
            // Reaching the level's enemy total ends the game; MainGameProcess sees GAMEEND on its
            // next frame and records WIN.
            if( KnockOutCharacterVal_ >= LevelParam_.EnemyVal_ ) { MainGameStatus_ = eMAINGAME_STATUS.GAMEEND; }
            break;
        case StageParam.eSTAGE_TYPE.ENDRESS:
            // Each qualifying call levels up, after which EnemyVal_ comes from the new level; at
            // the last level StageLevelUp returns early, so further calls change nothing.
            if( KnockOutCharacterVal_ >= LevelParam_.EnemyVal_ ) { StageLevelUp(); }
            break;
        }
    }

    // ステージレベルアップ
    public override void StageLevelUp()
    {
        // ステージ終端を超えたか
        if( StageLevel_ + 1 >= _StageLevelData.sheets[ 0 ].list.Count ) { return; }

        // For example, with 5 levels and StageLevel_ at 4, the check 5 >= 5 returns before this
        // point. Otherwise the next line reads the level at StageLevel_ as the base leaves it.
        base.StageLevelUp();

        // 現在のパラメータを更新
        LevelParam_ = _StageLevelData.sheets[ 0 ].list[ StageLevel_ ];

        // ゲームスピード更新
        GameManager._Instance.getTimeManager_.SettingMinusSpeed_( LevelParam_.TimeLimitCountSpeed_ );
    }
}
}
