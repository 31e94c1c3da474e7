namespace SelraRia
{
    using System.Collections.Generic;

    using UnityEngine;

    /// <summary>
    /// Hands data from one content to the next, across scene loads. One item is kept per type;
    /// DataRetrieve takes it out, so it is read once (StageSelect treats null as "not after a
    /// game", Window_RankIn stores back what it read for the ranking window).
    /// </summary>
    public class StorageDataSystem : MonoBehaviour
    {
        /// <summary>
        /// Single instance kept across scene loads; later copies destroy themselves in Awake.
        /// </summary>
        public static StorageDataSystem _Instance = null;

        /// <summary>
        /// 受け渡すデータの種類
        /// </summary>
        public enum eDataType
        {
            STAGE_DATA,                 // ステージ選択 → ゲーム
            GAME_TO_STAGESELECT_DATA,   // ゲーム → ステージ選択
            RANKIN_WINDOW_DATA,         // ランクイン → ランキングウィンドウ
        }

        /// <summary>
        /// 保存中のデータ
        /// </summary>
        private Dictionary<eDataType, StorageData> DataList_ = new Dictionary<eDataType, StorageData>();

        private void Awake()
        {
            if (_Instance != null)
            {
                // すでに一つできているのなら後から作られた重複防止用
                Destroy(gameObject);
            }
            else
            {
                _Instance = this;

                // シーン遷移してもDestroyしない
                DontDestroyOnLoad(this);
            }
        }

        /// <summary>
        /// データを保存する (replaces what was stored for the type; null clears it)
        /// </summary>
        public void DataStorage(eDataType DataType_, StorageData Data_)
        {
            DataList_[DataType_] = Data_;
        }

        /// <summary>
        /// データを取り出す (and removes it); null when nothing is stored
        /// </summary>
        public StorageData DataRetrieve(eDataType DataType_)
        {
            StorageData Data_ = null;
            if (DataList_.TryGetValue(DataType_, out Data_))
            {
                DataList_.Remove(DataType_);
            }
            return Data_;
        }
    }

    /// <summary>
    /// StorageDataSystemで受け渡すデータの基底クラス
    /// </summary>
    public class StorageData
    {
    }
}

/// <summary>
/// 遊ぶステージのデータ
/// </summary>
public class StageData : SelraRia.StorageData
{
    public int _StageId;        // ステージID (StageMasterData._StageList index)
    public int _RankingId;      // ランキングID
}

/// <summary>
/// ゲームからステージ選択に戻る時のデータ
/// </summary>
public class GameToStageSelectData : SelraRia.StorageData
{
    public int _OpenStageId;        // 開放したステージ (-1: none)
    public bool _IsAllStageClear;   // 全ステージクリアしたか
}
