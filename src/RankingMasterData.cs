/*
 * ScriptableObject asset describing each ranking: its id, texts, title image, stage and ordering
 * type. GetRankingIdForStageId maps a stage to its ranking. RankInData carries one rank-in result
 * (ranking id, score-list index and this asset) through StorageDataSystem from Window_RankIn to
 * Window_Ranking.
 */
using UnityEngine;
using System.Collections.Generic;

//ランキングマスター３
public class RankingMasterData : ScriptableObject
{
    [System.Serializable]
    public class RankignDataParam                   //各ランキングに対してのデータクラス
    {
        public int RankingId_;
        public string CenterText_ = string.Empty;           //中央下部分のテキスト
        public string EndText_ = string.Empty;              //ランキングが終わっている時に表示するテキスト
        public Sprite TitleImage_;      //ランキングタイトル画像
        public int _StageId;            //ステージIDを指定
        public eRANKING_TYPE _RankingType;  //ランキングのタイプ
    }

    //ランキングの更新タイプ
    public enum eRANKING_TYPE
    {
        POINT_HIGHTOP = 0,              //ポイント系は点数が大きい順に判定
        POINT_LOWTOP = 1,
        TIME_HIGHTOP = 2,               //タイム系は時間が小さい順に判定
        TIME_LOWTOP = 3,
        NONE = -1,   
    }

    //ランキング
    public List<RankignDataParam> _DataList;

    //ランキングのIDを取ってくる
    public int GetRankingIdForStageId(int StageId_)
    {
        //指定ステージのランキングを探す
        for(int rank_i = 0; rank_i < _DataList.Count; rank_i++)
        {
            if (_DataList[rank_i]._StageId == StageId_)     //指定ステージにあうランキングが含まれていた場合
            {
                return _DataList[rank_i].RankingId_;
            }
        }

        // Returns -1 when no ranking has that stage id. If several rankings share a stage id, the
        // first in list order wins.
        return -1;
    }

    public class RankInData : SelraRia.StorageData   //ランクイン時のデータ
    {
        public int _RankingId;
        public int _RankInListNum;   //何番にランクインしたか   == ScoreDataListのインデックス添え字と同じ
        public RankingMasterData _RankingMasterData;
    }
}
