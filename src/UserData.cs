/*
 * Holds the serializable save record: ranking score lists, new-record positions, stage clear
 * flags, achievements, sound switches and the last entered name. AddScore puts a score into one
 * ranking, sorts it by that ranking's direction, trims it to five entries and returns the rank
 * reached. ClearStageSave marks a stage as cleared.
 */
using System.Collections.Generic;
using UnityEngine;
using SelraRia;
[System.Serializable]
public class UserData
{
    public const int cSCORE_SAVE_COUNT = 5; //記録するランキング(5位まで)
    public const string cDEFAULT_PLAYER_NAME = "- -"; //デフォのネーム(ネームの入力がなかった時)
    
    /// <summary>
    /// Keyed by ranking id; AddScore creates the dictionary and the entry for an id if they are
    /// missing.
    /// </summary>
    public Dictionary<int ,List<ScoreData> > _ScoreDataList;//ここにはランキングごとにスコアを結びつける
    public List<AchieveScoreData> _AchieveSaveList = new List<AchieveScoreData>();//実績
    /// <summary>
    /// AddScore reads and writes this list at index ListNum_, so that index must already exist. A
    /// value of -1 means no new record yet.
    /// </summary>
    public List<int> _NewRecordNumList = new List<int>();//新記録がある場合の新記録に入った数を格納する
    public Dictionary<int,bool> _ClearStageList = new Dictionary<int, bool>();//ステージのクリア状況
    public Dictionary<int, GarroRen.AssetBundleData> _AssetBundleDataDic = new Dictionary<int, GarroRen.AssetBundleData>(); //アセットバンドルのデータ
    public bool SEOn = true;
    public bool BGMOn = true;
    public string _LastInputName = cDEFAULT_PLAYER_NAME;
    public int AddScore(float score, int ListNum_, RankingMasterData.eRANKING_TYPE RankingType_)
    {
        // A NONE ranking stores nothing and returns -1.
        if (RankingType_ == RankingMasterData.eRANKING_TYPE.NONE) return -1;

        if (_ScoreDataList == null)
        {
            _ScoreDataList = new Dictionary<int, List<ScoreData>>();
        }
        if (!_ScoreDataList.ContainsKey(ListNum_))
        {
            _ScoreDataList.Add(ListNum_, new List<ScoreData>());
        }
    
        //スコアを元にデータを作成
        var SaveData = new ScoreData(score);
        //保存箱にデータを入れる
        _ScoreDataList[ListNum_].Add(SaveData);
        //リストのスコア順に整列させる
        switch (RankingType_)
        {
            case RankingMasterData.eRANKING_TYPE.POINT_HIGHTOP:
            case RankingMasterData.eRANKING_TYPE.TIME_HIGHTOP:
                _ScoreDataList[ListNum_].Sort((a, b) =>
                {
                    // Scores are scaled by 100 and truncated before comparing, so 12.345 and
                    // 12.349 both become 1234 and count as equal. Higher scores come first.
                    return (int)(b._Score * 100) - (int)(a._Score * 100);
                });
                break;
            case RankingMasterData.eRANKING_TYPE.POINT_LOWTOP:
            case RankingMasterData.eRANKING_TYPE.TIME_LOWTOP:
                _ScoreDataList[ListNum_].Sort((a, b) =>
                {
                    return (int)(a._Score * 100) - (int)(b._Score * 100);
                });
                break;
        }

        //リストのサイズが定数を超えたら
        if(_ScoreDataList[ListNum_].Count > cSCORE_SAVE_COUNT)
        {
            //一番最後を削除する
            _ScoreDataList[ListNum_].RemoveAt(_ScoreDataList[ListNum_].Count - 1);
        }

        //ランキングにスコアが入ったかどうかのチェック
        for(int i = 0; i < _ScoreDataList[ListNum_].Count; i++)
        {
            // The first equal value wins, so a score that ties an existing one reports the earlier
            // position.
            if (_ScoreDataList[ListNum_][i]._Score == score)
            {
                //ランキングに乗ったら新記録かチェック
                if (_NewRecordNumList[ListNum_] >= i || _NewRecordNumList[ListNum_] == -1)
                {
                    //新記録だったら登録ナンバーを更新する
                    _NewRecordNumList[ListNum_] = i;
                }
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns true only the first time a stage is cleared; later calls return false.
    /// </summary>
    public bool ClearStageSave(int StageId_)
    {
        //Dicにステージを追加する
        if (!_ClearStageList.ContainsKey(StageId_))
        {
            _ClearStageList.Add(StageId_, false);

        }

        if(!_ClearStageList[StageId_])
        {
            _ClearStageList[StageId_] = true;
            return true;
        }
        return false;
    }

}

/// <summary>
/// A score entry; its name starts as the default placeholder.
/// </summary>
[System.Serializable]
//スコアのデータ
public class ScoreData
{
    public float _Score; //スコア
    public string _PlayerName; //プレイヤーの名前

    //(float score)の場合のコンストラクタ
    public ScoreData(float score)
    {
        _Score = score;
        _PlayerName = UserData.cDEFAULT_PLAYER_NAME;
    }
}

[System.Serializable]
//実績データ
public class AchieveScoreData
{
    public int _AchieveRank; //実績番号
    public float _AchieveScore; //取得した値
}
