/*
 * ScriptableObject asset listing each stage's settings: ids, name text and image, score type,
 * stage type, whether it starts open, and background. The constants are starting scores: 9999.99
 * where lower is better, 0 where higher is better.
 */
using UnityEngine;
using System.Collections.Generic;

//ステージマスター
public class StageMasterData : ScriptableObject
{
    //ステージのリスト
    public List<StageParam> _StageList;
}

//各ステージに対してのデータクラス
[System.Serializable]
public class StageParam
{
    //少ない方が上位のスコアの初期値
    public const float cLOWTOP_FIRST = 9999.99f;

    //多い方が上位のスコアの初期値
    public const float cHIGHTOP_FIRST = 0.0f;

    public int _StageId;                    //ステージID
    public int _LevelId;                    //レベルID
    public string _StageNameText;           //ステージ名
    public Sprite _StageNameImage;          //ステージ名画像
    public eRIGHT_SCORE_TYPE _ScoreType;    //スコアのタイプ
    public eSTAGE_TYPE _StageType;          //ステージのタイプ
    public bool _FirstOpen;                 //最初から開いているか
    public Sprite _Background;              //背景画像

    //スコアのタイプ
    public enum eRIGHT_SCORE_TYPE
    {
        TIME = 0,
        KNOCKDOWN = 1,
        NONE = -1,
    }

    //ステージのタイプ
    public enum eSTAGE_TYPE
    {
        NORMAL = 0,
        /// <summary>
        /// STORY shares the value 0 with NORMAL, so the two compare equal and cannot be told apart
        /// at run time.
        /// </summary>
        STORY = 0,
        ENDRESS = 1,
        GIMMICK = 2,
        BUTTLE = 3,
        BLOCK_MOVE_LIMIT = 4,
        NONE = -1,
    }
}
