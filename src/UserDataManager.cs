/*
 * Owns the current UserData and reads and writes it through OBVIVEXDataBinaryFormatter under a
 * fixed folder and file name. SaveDataLoad is the entry point: it creates a default save when none
 * exists, loads it, reinitializes while loading fails, then writes the result back. InitSave
 * builds defaults with rankings seeded from the first-ranking data. The coroutines must run
 * through StartCoroutine on this MonoBehaviour.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SelraRia;

/// <summary>
/// 各プレイヤーのデータを管理します
/// </summary>
public class UserDataManager : MonoBehaviour
{

    //ランキングのマスターデータ
    [SerializeField, Header("ランキングマスターデータ")]
    private RankingMasterData _RankingMasterData;
    //ランキングの初期マスターデータ
    [SerializeField, Header("初回ランキングマスターデータ")]
    private RankingFirstData _RankingFirstData;
    //実績のマスターデータ
    [SerializeField, Header("実績マスターデータ")]
    private MiniGame_AchieveData _AchieveData;

    private UserData _UserData;

    //フォルダ名
    private const string cSAVEDATA_DIRECTORY = "Minigame10"; //保存先の名前
    //ファイル名
    private const string cSAVEDATA_FILENAME = "/UserData"; //ファイル名

    private bool FirstPlay_; //遊んだのが初めてかどうか true:初めて false:遊んだ事がある

    public UserData IsUserData {
        get { return _UserData; } 
        set { _UserData = value; }
    }

    public bool isFirstPlay_
    {
        get { return FirstPlay_; }
        set { FirstPlay_ = value; }
    }

   

    public IEnumerator InitSave()
    {
        // Only set to true here; nothing in this class sets it back to false.
        FirstPlay_ = true; 

        //初期化処理を行う
        //デバックログ
        Debug.Log("セーブデータを初期化、生成します");

        //新規作成
        UserData ud = new UserData();
        ud.SEOn = true;
        ud.BGMOn = true;

        
        ud._ClearStageList = new Dictionary<int, bool>();
        ud._AchieveSaveList = new List<AchieveScoreData>();

        //ランキングの初期化処理をここで行う
        InitRankingData(ud);
        
        // SaveUd also makes ud the current _UserData.
        yield return SaveUd(ud); //DataBinaryFormatterを使って保存

        //初期化終えたら
        Debug.Log("初期化終了しました");
    }

    private IEnumerator SaveDataUpdate()
    {
        yield return SaveUd(_UserData); //DataBinaryFormatterを使って保存
    }

    /// <summary>
    /// Creates the file when absent or unreadable, then loads it, keeps it as the current data and
    /// writes it back.
    /// </summary>
    public IEnumerator SaveDataLoad()
    {
        if (!Check()) //セーブデータがあるか確認
        {
            yield return InitSave(); //なかった場合初期化
        }

        UserData ud = Load();
        //ロードした結果がnullの間は待つ
        while (null == ud)
        {
            // Waits one frame, then overwrites the unreadable file with defaults, so its earlier
            // contents are lost. This repeats until Load returns data.
            yield return null;

            // 読めないセーブデータは初期化して読み直す
            yield return InitSave();
            ud = Load();
        }
        _UserData = ud;

        // Writes the loaded data back unchanged.
        yield return SaveDataUpdate();
    }

    //セーブ
    public IEnumerator SaveUd(UserData ud)
    {

        OBVIVEXDataBinaryFormatter.Save<UserData>(cSAVEDATA_DIRECTORY, cSAVEDATA_FILENAME, ud);
        // After every save, the saved object becomes the current data.
        _UserData = ud;

        yield return null;
    }

    //セーブデータチェック
    //戻り値 正常:true / それ以外:false;
    private bool Check()
    {
        //セーブデータがない場合処理を抜ける
        if (!OBVIVEXDataBinaryFormatter.CheckFile(cSAVEDATA_DIRECTORY, cSAVEDATA_FILENAME))
        {
            return false;
        }
        return true;
    }
    //ロードする処理
    public UserData Load()
    {
        //ロード返り値用 (読めなかった時はnullのまま)
        UserData ud = null;
        //ロード
        ud = OBVIVEXDataBinaryFormatter.Load<UserData>(cSAVEDATA_DIRECTORY, cSAVEDATA_FILENAME, ud);

        //ロード成功判定
        if (ud != null)
        {
            return ud;
        }

        return null;
    }

    //ランキングの初期化処理を行う
    public void InitRankingData(UserData UserData_)
    {
        //空で初期化
        UserData_._ScoreDataList = new Dictionary<int, List<ScoreData>>();
        UserData_._NewRecordNumList = new List<int>();
        // The index i is used for both the master list and _RankingFirstData.ScoreList_, so the
        // first-ranking data needs at least as many entries, in the same order, each with at least
        // five scores. _NewRecordNumList gets one -1 per ranking in that same order.
        for (int i = 0; i < _RankingMasterData._DataList.Count; i++)
        {
            UserData_._ScoreDataList.Add(_RankingMasterData._DataList[i].RankingId_,new List<ScoreData>());
            
            for(int j = 0; j < UserData.cSCORE_SAVE_COUNT; j++)
            {
                UserData_._ScoreDataList[_RankingMasterData._DataList[i].RankingId_].Add(new ScoreData(_RankingFirstData.ScoreList_[i].FirstScoreList_[j]));
            }
            UserData_._NewRecordNumList.Add(-1);
        }

        // Starts a separate save coroutine. InitSave then saves the same object again when it
        // yields SaveUd.
        StartCoroutine(SaveUd(UserData_));
    }

    
}
