/*
 * Tracks achievement ranks from master data. Each achievement's TargetValue_ holds comma-separated
 * targets, one per rank, and CheckAchieve compares a score against the target for the player's
 * current rank, raising the rank as many times as the score allows. Progress lives in the user
 * data's _AchieveSaveList, indexed by achievement ID. InitAchieveSaveData rebuilds that list with
 * one entry per row of the first sheet, and CheckAchieve extends it on demand. A best score is
 * also kept for each achievement: the highest for HIGH checks and the lowest for LOW ones.
 */
using System.Collections.Generic;
using UnityEngine;
using SelraRia;

namespace Common
{
    public class AchieveManager : MonoBehaviour
    {
        /// <summary>
        /// 実績のランクの最大
        /// </summary>
        public const int cACHIEVE_RANK_MAX = 5;

        /// <summary>
        /// 達成条件を判定する
        /// </summary>
        public enum eACHIEVE_TYPE
        {
            /// <summary>
            /// 以上
            /// </summary>
            HIGH = 0,

            /// <summary>
            /// 以下
            /// </summary>
            LOW
        };

        /// <summary>
        /// Minigame10にある実績
        /// </summary>
        public enum eMINIGAME10_ACHIEVE
        {
            /// <summary>
            /// 第８ミニゲームクリア数
            /// </summary>
            STAGE_CLEAR_VAL = 0,

            /// <summary>
            /// 敵回避スコア
            /// </summary>
            AVOID_OBJECT,

            /// <summary>
            /// 全ステージの時間
            /// </summary>
            ALL_RUN_TIME,

            /// <summary>
            /// 無限ランモードの連続プレイ時間
            /// </summary>
            ENDLESS_RUN_MINUTE,

            /// <summary>
            /// ノーミスクリア数
            /// </summary>
            NO_MISS_CLEAR_VAL,

            /// <summary>
            /// その他
            /// </summary>
            NONE = -1
        };

        /// <summary>
        /// 実績マスターデータ
        /// </summary>
        [Header("実績マスターデータ")]
        [SerializeField]
        private MiniGame_AchieveData _AchieveData = null;

        /// <summary>
        /// 実績マスターデータをプロパティ化したもの
        /// </summary>
        public MiniGame_AchieveData getAchieveData_
        {
            get { return _AchieveData; }
        }

        /// <summary>
        /// 実績セーブ用データの作成
        /// </summary>
        public void InitAchieveSaveData()
        {
            UserData nowData = GameManager._Instance.GetUserDataManager.IsUserData;
            nowData._AchieveSaveList = new List<AchieveScoreData>();
            // Only the first sheet is counted, and the new list discards any saved ranks and
            // scores.
            for (int i = 0; i < _AchieveData.sheets[0].list.Count; i++)
            {
                nowData._AchieveSaveList.Add(new AchieveScoreData());
            }
        }

        /// <summary>
        /// スコア目標値のみ獲得
        /// </summary>
        /// <param name="AchieveId_">実績ID</param>
        /// <param name="Rank_">ランク</param>
        private float CheckScore(int AchieveId_, int Rank_)
        {
            // The target string must hold a number for every rank from 0 to cACHIEVE_RANK_MAX - 1,
            // e.g. "10,20,30,40,50"; Rank_ indexes the split parts directly.
            string[] ScoreList = _AchieveData.sheets[0].list[AchieveId_].TargetValue_.Split(',');
            return float.Parse(ScoreList[Rank_]);
        }

        /// <summary>
        /// 実績を確認し、獲得条件を満たしていたら獲得する
        /// </summary>
        /// <param name="AchieveId_">実績ID</param>
        /// <param name="Score_">スコア</param>
        /// <param name="eCheckType">高ければ報酬か低かったら報酬か</param>
        public void CheckAchieve(int AchieveId_, float Score_, eACHIEVE_TYPE eCheckType)
        {
            if (_AchieveData != null)
            {
                //UserDataで最大までAchieveScoreDataを
                while (GameManager._Instance.GetUserDataManager.IsUserData._AchieveSaveList.Count <= AchieveId_)
                {
                    // Pads the save list with empty entries until AchieveId_ is a valid index, so
                    // IDs beyond the list's current length can still record progress.
                    GameManager._Instance.GetUserDataManager.IsUserData._AchieveSaveList.Add(new AchieveScoreData());
                }

                bool clearFlag = false;

                //ランクを足したらループする
                do
                {
                    clearFlag = false;
                    // Zero means no target: at the top rank no target is read, and a rank whose
                    // target is 0 can never be cleared.
                    float nowTarget = 0;

                    //ランクの上限だったら判定しない
                    if (GameManager._Instance.GetUserDataManager.IsUserData._AchieveSaveList[AchieveId_]._AchieveRank < cACHIEVE_RANK_MAX)
                    {
                        nowTarget = CheckScore(AchieveId_, GameManager._Instance.GetUserDataManager.IsUserData._AchieveSaveList[AchieveId_]._AchieveRank);
                    }

                    switch (eCheckType)
                    {
                        case eACHIEVE_TYPE.HIGH:
                            // Worked example with targets "10,20,30,40,50", rank 0 and Score_ 25:
                            // target 10 clears to rank 1, target 20 clears to rank 2, target 30
                            // fails, so the loop ends at rank 2.
                            if (nowTarget != 0 && Score_ >= nowTarget)
                            {
                                clearFlag = true;
                            }
                            if (GameManager._Instance.GetUserDataManager.IsUserData._AchieveSaveList[AchieveId_]._AchieveScore <= Score_)
                            {
                                GameManager._Instance.GetUserDataManager.IsUserData._AchieveSaveList[AchieveId_]._AchieveScore = Score_;
                            }
                            break;
                        case eACHIEVE_TYPE.LOW:
                            if (nowTarget != 0 && Score_ <= nowTarget)
                            {
                                clearFlag = true;
                            }
                            // A stored score of 0 counts as no score yet, so the first LOW result
                            // is saved whatever its value.
                            if (GameManager._Instance.GetUserDataManager.IsUserData._AchieveSaveList[AchieveId_]._AchieveScore == 0 ||
                            GameManager._Instance.GetUserDataManager.IsUserData._AchieveSaveList[AchieveId_]._AchieveScore > Score_)
                            {
                                GameManager._Instance.GetUserDataManager.IsUserData._AchieveSaveList[AchieveId_]._AchieveScore = Score_;
                            }
                            break;
                    }

                    //ランクを上げる
                    if (clearFlag)
                    {
                        // Raising the rank and looping lets one score pass several ranks at once;
                        // at cACHIEVE_RANK_MAX the target stays 0 and the loop stops.
                        GameManager._Instance.GetUserDataManager.IsUserData._AchieveSaveList[AchieveId_]._AchieveRank++;
                    }
                } while (clearFlag == true);
            }
        }

    }
}
