using System.Collections;

using SelraRia;

using UnityEngine;

namespace Common
{
    /// <summary>
    /// ゲーム全体の管理クラス
    /// Holds the save, achievement and time managers, loads the save at start and keeps the stage
    /// being played so it can be played again.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Single instance kept across scene loads; later copies destroy themselves in Awake.
        /// </summary>
        public static GameManager _Instance = null;

        /// <summary>
        /// セーブデータの管理
        /// </summary>
        [SerializeField]
        [Header("ユーザーデータマネージャー")]
        private UserDataManager _UserDataManager;

        /// <summary>
        /// 実績の管理
        /// </summary>
        [SerializeField]
        [Header("実績マネージャー")]
        private AchieveManager _AchieveManager;

        /// <summary>
        /// 時間の管理
        /// </summary>
        [SerializeField]
        [Header("タイムマネージャー")]
        private TimeManager _TimeManager;

        /// <summary>
        /// 初期化処理が終わっているか
        /// </summary>
        private bool InitEnd_ = false;

        /// <summary>
        /// 現在遊んでいるステージ (null when the stage was not chosen on the stage select)
        /// </summary>
        private StageData StageData_ = null;

        #region プロパティ

        public UserDataManager GetUserDataManager
        {
            get { return _UserDataManager; }
        }

        public AchieveManager getAchieveManager_
        {
            get { return _AchieveManager; }
        }

        public TimeManager getTimeManager_
        {
            get { return _TimeManager; }
        }

        /// <summary>
        /// セーブデータの読み込みが終わっているか
        /// </summary>
        public bool GetInitEnd
        {
            get { return InitEnd_; }
        }

        /// <summary>
        /// 遊んでいるステージを記憶する
        /// </summary>
        public StageData setStageData_
        {
            set { StageData_ = value; }
        }

        #endregion

        #region 初期設定

        /// <summary>
        /// ContentsManager.Start reads the instance, so it is set here.
        /// </summary>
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

        private void Start()
        {
            StartCoroutine(Init());
        }

        /// <summary>
        /// セーブデータを読み込み、初期化終了にする
        /// </summary>
        private IEnumerator Init()
        {
            // A missing save is created here (InitSave), which marks the first play.
            yield return StartCoroutine(_UserDataManager.SaveDataLoad());

            if (_UserDataManager.isFirstPlay_)
            {
                // As CommonDebugData does after InitSave: one empty record per achievement.
                _AchieveManager.InitAchieveSaveData();
                yield return StartCoroutine(_UserDataManager.SaveUd(_UserDataManager.IsUserData));
            }

            // The saved sound switches take effect from the start.
            if (OBVIVEXSoundManager.Instance != null)
            {
                OBVIVEXSoundManager.Instance.volume.BgmMute = !_UserDataManager.IsUserData.BGMOn;
                OBVIVEXSoundManager.Instance.volume.SeMute = !_UserDataManager.IsUserData.SEOn;
            }

            // 起動時にアセットバンドルのバージョンを確認し、足りないものをダウンロードする
            yield return StartCoroutine(GarroRen.AssetBundleManager.Instance.initialize());

            InitEnd_ = true;
        }

        #endregion

        #region ゲーム制御

        /// <summary>
        /// 同じステージをもう一度遊ぶ
        /// The kept stage data goes back into storage (reading it took it out) and the game scene
        /// is loaded again, so the stage starts from its start with fresh objects.
        /// </summary>
        public IEnumerator GameReset()
        {
            StorageDataSystem._Instance.DataStorage(StorageDataSystem.eDataType.STAGE_DATA, StageData_);
            ContentsManager._Instance._currentManager._ThisScene = ContentsManager.eScene.None;
            ContentsManager._Instance.ChangeContent(ContentsManager.eContent.GameStage);
            yield break;
        }

        /// <summary>
        /// ワールド座標が画面外かどうか
        /// </summary>
        /// <param name="Position_">ワールド座標</param>
        /// <returns>画面外ならtrue (beyond the viewport margins cGAME_WINDOW_VIEW_LOW/HIGH)</returns>
        public bool CheckScreenOut(Vector3 Position_)
        {
            Vector3 ViewPos_ = Camera.main.WorldToViewportPoint(Position_);
            return ViewPos_.x < CommonDefine.cGAME_WINDOW_VIEW_LOW || ViewPos_.x > CommonDefine.cGAME_WINDOW_VIEW_HIGH
                || ViewPos_.y < CommonDefine.cGAME_WINDOW_VIEW_LOW || ViewPos_.y > CommonDefine.cGAME_WINDOW_VIEW_HIGH;
        }

        #endregion
    }
}
