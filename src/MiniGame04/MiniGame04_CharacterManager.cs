/*
 * Pools enemy characters by type and keeps one in each of the three lanes. StartCharacterShow
 * creates four inactive characters per type, records their indexes as free, and spawns one
 * character per lane. CharacterShow picks a type from the level's percentages, takes the first
 * free index, then places and Inits that character. When a character ends it calls
 * KnockOutCharacter, which counts it, checks for game over and updates the header count. Unless
 * the normal-mode spawn limit is reached, it also frees the index and spawns a replacement in the
 * same lane.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;

namespace MiniGame04
{
    public class MiniGame04_CharacterManager : MonoBehaviour
    {
        /// <summary> 出現位置の列挙 /// </summary>
        public enum eLaneId
        {
            /// <summary>
            /// The int value of each lane indexes _OutPositionX and _LanePositionZ in the game
            /// data.
            /// </summary>
            FRONT,
            CENTER,
            BACK,
            NONE = -1
        }

        /// <summary> モデル管理マネージャー /// </summary>
        [SerializeField, Header("モデル管理マネージャー")]
        private ModelObjectManager _ModelObjectManager = null;
        /// <summary> ミニゲーム04データ /// </summary>
        [SerializeField, Header("ミニゲーム04データ")]
        private MiniGame04Data _MiniGameData = null;
        /// <summary> GameStageContents /// </summary>
        [SerializeField, Header("GameStageContents")]
        private MiniGame04_GameStage _GameStageContents = null;

        /// <summary> キャラクターの辞書 /// </summary>
        private Dictionary<MiniGame04_CharacterBase.eCharacterType, List<MiniGame04_CharacterBase>> CreateCharacterDictionary_ = null;
        /// <summary> アクティブではないキャラクターのリスト /// </summary>
        private Dictionary<MiniGame04_CharacterBase.eCharacterType, List<int>> NotActiveCharacterIdList_ = null;
        /// <summary> 現在行動するキャラクターの数 /// </summary>
        private int ShowCharacterVal_ = 0;
        /// <summary> 現在倒したキャラクターの数 /// </summary>
        private int KnockOutCharacterVal_ = 0;

        //--ゲッター--//
        public MiniGame04_GameStage getGameStageContents_ { get { return _GameStageContents; } }
        public int getKnockOutCharacterVal_ { get { return KnockOutCharacterVal_; } }
        /// <summary> ゲーム開始時にキャラクターが出現 /// </summary>
        public void StartCharacterShow()
        {
            // Both dictionaries are rebuilt on each call.
            CreateCharacterDictionary_ = new Dictionary<MiniGame04_CharacterBase.eCharacterType, List<MiniGame04_CharacterBase>>();
            NotActiveCharacterIdList_ = new Dictionary<MiniGame04_CharacterBase.eCharacterType, List<int>>();
            List<MiniGame04_CharacterBase.eCharacterType> CharacterTypeList_ = new List<MiniGame04_CharacterBase.eCharacterType> { 
                MiniGame04_CharacterBase.eCharacterType.NORMAL,
                MiniGame04_CharacterBase.eCharacterType.RAPID, 
                MiniGame04_CharacterBase.eCharacterType.DEFENCE ,
            };
            List<eLaneId> LaneIdList_ = new List<eLaneId> { eLaneId.FRONT, eLaneId.CENTER, eLaneId.BACK };

            for (int i = 0; i < CharacterTypeList_.Count; i++)
            {
                //作られたリストとアクティブではないリストを作成,生成
                CreateCharacterDictionary_.Add(CharacterTypeList_[i], new List<MiniGame04_CharacterBase>());
                NotActiveCharacterIdList_.Add(CharacterTypeList_[i], new List<int>());
                // This creates LaneIdList_.Count + 1 = 4 characters per type. Spawns happen once
                // per lane at start and once per knockout in the same lane, so at most three are
                // out at once.
                for (int j = 0; j < LaneIdList_.Count + 1; j++)
                {
                    MiniGame04_CharacterBase ModelObject = null;

                    // The type's int value selects which enemy model is created.
                    ModelObject = _ModelObjectManager.ModelObjectCreate(ModelObjectBase.eMODEL_TYPE.ENEMY, (int)CharacterTypeList_[i], Vector3.zero, "WAIT") as MiniGame04_CharacterBase;

                    ModelObject.transform.SetParent(this.transform);
                    ModelObject.gameObject.SetActive(false);
                    CreateCharacterDictionary_[CharacterTypeList_[i]].Add(ModelObject);
                    // Each free index j equals the character's position in its type's list.
                    NotActiveCharacterIdList_[CharacterTypeList_[i]].Add(j);
                }
            }

            //各レーンに出現
            for (int i = 0; i < LaneIdList_.Count; i++)
            {
                // A lane may stay empty if the type picker returns NONE.
                CharacterShow((int)LaneIdList_[i]);
            }
        }

        /// <summary> キャラクター出現 /// </summary>
        /// <param name="LaneId_"></param>
        private void CharacterShow(int LaneId_)
        {
            //出現位置割り出し
            //x
            float MoveOutPosX_ = _MiniGameData._OutPositionX[LaneId_] * -1;
            // The character spawns on the left or right edge of the lane at even odds, at the
            // lane's z.
            if (Random.Range(0, 2) == 0) { MoveOutPosX_ *= -1; }
            //z
            float MoveOutPosZ_ = _MiniGameData._LanePositionZ[LaneId_];

            //出現キャラクターの選択
            MiniGame04_CharacterBase.eCharacterType CharacterType_ = GetShowCharacterType();

            // With NONE the lane stays empty and ShowCharacterVal_ is not increased.
            if (CharacterType_ == MiniGame04_CharacterBase.eCharacterType.NONE) { return; }

            MiniGame04_CharacterBase ShowCharacter_ = null;

            // The free list holds indexes into the type's character list; the first one is taken.
            ShowCharacter_ = CreateCharacterDictionary_[CharacterType_][NotActiveCharacterIdList_[CharacterType_][0]];
            ShowCharacter_.transform.position = new Vector3(MoveOutPosX_, ShowCharacter_.transform.position.y, MoveOutPosZ_);

            //その他の値をキャラクターに入れて出現させる
            string[] NumData_ = _GameStageContents.getLevelParam_.EnemyHp_.Split(',');
            // EnemyHp_ is a comma-separated list read by type value. For example, "1,1,3" gives a
            // DEFENCE character 3 hp.
            int Hp_ = int.Parse(NumData_[(int)CharacterType_]);
            float MoveSpeed_ = _GameStageContents.getLevelParam_.EnemyMoveSpeed_;
            int RecoveryTime_ = _GameStageContents.getLevelParam_.EndlessModeRecoveryTime_;
            // The index passed as the create id is what the character hands back on knockout.
            ShowCharacter_.Init(NotActiveCharacterIdList_[CharacterType_][0], Hp_, LaneId_, MoveSpeed_, RecoveryTime_, this);
            // The index is removed only after Init has used it.
            NotActiveCharacterIdList_[CharacterType_].RemoveAt(0);

            // This counts every spawn so far, not the characters currently out; KnockOutCharacter
            // compares it with the level's enemy total.
            ShowCharacterVal_++;
        }

        /// <summary> 出現させるキャラクタータイプを返す /// </summary>
        private MiniGame04_CharacterBase.eCharacterType GetShowCharacterType()
        {
            string[] NumData_ = _GameStageContents.getLevelParam_.EnemyShowParcent_.Split(',');
            List<int> ParcentData_ = new List<int>();
            for (int i = 0; i < NumData_.Length; i++)
            {
                ParcentData_.Add(int.Parse(NumData_[i]));
            }

            // The roll is an integer from 0 to 99.
            int RandomCalc_ = Random.Range(0, 100);

            // The percentages are cumulative. With "50,30,20", a roll of 10 gives NORMAL, 60 gives
            // RAPID and 85 gives DEFENCE. With "50,50,0", nothing is left over, but if they summed
            // to 90 a roll of 95 would give NONE.
            if (RandomCalc_ < ParcentData_[0] && ParcentData_[0] != 0) { return MiniGame04_CharacterBase.eCharacterType.NORMAL; }
            else if (RandomCalc_ < (ParcentData_[1] + ParcentData_[0]) && RandomCalc_ >= ParcentData_[0] && ParcentData_[1] != 0) { return MiniGame04_CharacterBase.eCharacterType.RAPID; }
            else if (ParcentData_[2] != 0) { return MiniGame04_CharacterBase.eCharacterType.DEFENCE; }

            return MiniGame04_CharacterBase.eCharacterType.NONE;
        }

        /// <summary> 倒されたときに来る場所 </summary>
        /// <param name="CharacterType_"></param>
        public void KnockOutCharacter(int LaneId_, int CreateId_, MiniGame04_CharacterBase.eCharacterType CharacterType_)
        {
            // This counts knockouts in every mode and is passed to the stage's game-over check.
            KnockOutCharacterVal_++;

            _GameStageContents.CheckGameOver(KnockOutCharacterVal_);

            //通常ゲームモードの場合は、行動キャラクターの総数を設定値をこえたら再生成しない
            switch (_GameStageContents.getStageParam_._StageType)
            {
                case StageParam.eSTAGE_TYPE.NORMAL:
                    // Normal mode counts the header down by one per knockout; endless mode counts
                    // it up.
                    Common.CommonCanvas._Instance.GetSubHeader_.getHeaderKnockoutCount.AddScore(-1);
                    // Example with EnemyVal_ 10: the three first spawns plus seven replacements
                    // reach 10. From the eighth knockout on, nothing respawns and the index is not
                    // returned.
                    if (ShowCharacterVal_ >= _GameStageContents.getLevelParam_.EnemyVal_)
                    {
                        return;
                    }
                    break;
                case StageParam.eSTAGE_TYPE.ENDRESS:
                    Common.CommonCanvas._Instance.GetSubHeader_.getHeaderKnockoutCount.AddScore(1);
                    break;
            }

            // The freed index goes to the end of the list, while spawning takes from the front, so
            // indexes are reused in turn.
            NotActiveCharacterIdList_[CharacterType_].Add(CreateId_);

            // The replacement appears in the lane the knocked-out character was in.
            CharacterShow(LaneId_);
        }

    }
}
