/*
 * Runs the player and a pool of enemies for one stage. Init creates the player and, for each enemy
 * type in use (NORMAL and RAPID), twenty hidden enemies whose pool indices start in an inactive-id
 * list. Each run of the ShowEnemy coroutine waits the level's show interval and then spawns at
 * most one enemy. SetCreateEnemy draws a type by percentage, takes the id at the front of that
 * type's inactive list and places the enemy on a circle around the origin. Enemies hand their ids
 * back through ActiveEnemyListUpdate and report kills through KillCountPlus. Init must run first,
 * because the player and every dictionary are created there.
 */
using Common;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGame03
{
    /// <summary>
    /// The id lists keep track of each pooled enemy: SetCreateEnemy moves an id from inactive to
    /// active and raises NowShowEnemyVal_, and ActiveEnemyListUpdate moves it back and lowers the
    /// count.
    /// </summary>
    public class MiniGame03_CharacterManager : MonoBehaviour
    {
        /// <summary>
        /// Pool size per enemy type, built once in Init; SetCreateEnemy skips a spawn while every
        /// enemy of the drawn type is shown.
        /// </summary>
        private const int cENEMY_FIRST_CREATE_VAL = 20;


        //MiniGameData
        [SerializeField]
        [Header("MiniGameData")]
        MiniGame03Data _MiniGameData = null;

        //モデルオブジェクト管理
        [SerializeField]
        [Header("モデル管理Manager")]
        ModelObjectManager _ModelObjectManager = null;
        public MiniGame03_GameStage getGameStageContent_
        {
            get { return _GameStageContent; }
        }

        //ゲームステージContents参照
        [SerializeField]
        [Header("ゲームステージContents")]
        MiniGame03_GameStage _GameStageContent = null;

        //敵生成リスト
        Dictionary<MiniGame03_Enemy.eEnemyType, List<MiniGame03_Enemy>> CreateCharacterDictionary_ = null;
        //今生きている敵リスト
        Dictionary<MiniGame03_Enemy.eEnemyType, List<int>> ActiveEnemyIdList_ = null;
        //死んだ敵リスト
        Dictionary<MiniGame03_Enemy.eEnemyType, List<int>> NotActiveEnemyIdList_ = null;

        //プレイヤー
        MiniGame03_Player Player_;
        public MiniGame03_Player getPlayer_
        {
            get { return Player_; }
        }

        //キャラ表示フラグ
        bool CharacterShowFlag_;

        //必殺技管理
        [SerializeField]
        [Header("必殺技管理")]
        MiniGame03_SpecialAtackManager _SpecialAtack = null;
        public MiniGame03_SpecialAtackManager getSpecialAtack_
        {
            get { return _SpecialAtack; }
        }

        //Hpゲージ
        [SerializeField]
        [Header("Hpゲージ")]
        HpGauge _HpGauge = null;
        public HpGauge getHpGauge_
        {
            get { return _HpGauge; }
        }

        //撃破カウント
        int KillEnemyCount_;

        //撃破した数の合計
        int TotalKillEnemyCount_;
        /// <summary>
        /// The player's knockout clears this flag. ShowEnemy checks it before and during its wait,
        /// so no enemy appears after the player falls.
        /// </summary>
        public bool setCharacterShowFlag_
        {
            set { CharacterShowFlag_ = value; }
        }
        public int getTotalKillEnemyCount_
        {
            get { return TotalKillEnemyCount_; }
        }

        //キャラクター表示用の値
        int NowShowEnemyVal_;
        public int getNowShowEnemyVal_
        {
            get { return NowShowEnemyVal_; }
        }

        //キャラクター初回表示フラグ
        bool FirstEnemyFlag_ = true;

        //キャラクター表示用の経過時間
        float ShowWaitCount_;

        //ゲームスピード
        float GameSpeed_;
        public float isGameSpeed_
        {
            get { return GameSpeed_; }
            set { GameSpeed_ = value; }
        }

        public void Init()
        {
            // With the flag set, the first ShowEnemy call skips the interval wait and the first
            // spawn uses the first-enemy direction settings.
            FirstEnemyFlag_ = true;

            //ゲームスピード設定
            GameSpeed_ = _GameStageContent.getLevelParam_.CharacterSpeed_;
            
            // HPバーの初期状態設定
            _HpGauge.Init(_MiniGameData._PlayerHpMax);

            //----------------
            //プレイヤー情報初期化
            //----------------
            Player_ = _ModelObjectManager.ModelObjectCreate(ModelObjectBase.eMODEL_TYPE.PLAYER, 0, Vector3.zero, "WAIT") as MiniGame03_Player;
            Player_.setCharacterManager_ = this;

            //必殺技システムにプレイヤーの情報を渡す
            _SpecialAtack.setPlayerObject_ = Player_;

            //----------------
            //キャラ初期化
            //----------------
            CharacterShowFlag_ = true;
            // All three dictionaries get entries only for the types in UseEnemyType, so indexing
            // them with any other type, NONE included, throws KeyNotFoundException.
            CreateCharacterDictionary_ = new Dictionary<MiniGame03_Enemy.eEnemyType, List<MiniGame03_Enemy>>();
            ActiveEnemyIdList_ = new Dictionary<MiniGame03_Enemy.eEnemyType, List<int>>();
            NotActiveEnemyIdList_ = new Dictionary<MiniGame03_Enemy.eEnemyType, List<int>>();

            //今回使用しているEnemyの種類を取得
            List<MiniGame03_Enemy.eEnemyType> UseEnemyType = new List<MiniGame03_Enemy.eEnemyType>()
            {
                 MiniGame03_Enemy.eEnemyType.NORMAL,
                 MiniGame03_Enemy.eEnemyType.RAPID,
               
            };

            for (int i = 0; i < UseEnemyType.Count; i++)
            {
                //使用しているEnemeyの種類の数だけDictionaryを作成して、リストを作る
                CreateCharacterDictionary_.Add(UseEnemyType[i], new List<MiniGame03_Enemy>());
                ActiveEnemyIdList_.Add(UseEnemyType[i], new List<int>());
                NotActiveEnemyIdList_.Add(UseEnemyType[i], new List<int>());


                // The loop counter j becomes the enemy's id: the enemy is appended at list
                // position j, so ids index CreateCharacterDictionary_ directly.
                for (int j = 0; j < cENEMY_FIRST_CREATE_VAL; j++)
                {
                    //キャラ初回生成
                    MiniGame03_Enemy CreateCharacter_ = _ModelObjectManager.ModelObjectCreate(ModelObjectBase.eMODEL_TYPE.ENEMY,
                                                                                              (int)UseEnemyType[i],
                                                                                              Vector3.zero,
                                                                                              "RUN") as MiniGame03_Enemy;
                    //生成したキャラにPlayerのデータを持たせる
                    CreateCharacter_.setPlayerObject_ = Player_;

                    //生成したキャラは非表示にして、リストに格納
                    CreateCharacter_.gameObject.SetActive(false);
                    CreateCharacterDictionary_[UseEnemyType[i]].Add(CreateCharacter_);

                    // The inactive list starts as 0 to 19 in order, and returned ids are appended
                    // at its end, so spawns take the enemy that has been free the longest.
                    NotActiveEnemyIdList_[UseEnemyType[i]].Add(j);
                }
            }
        }

        //----------------
        //Enemy表示
        //----------------
        public IEnumerator ShowEnemy()
        {
            // One call spawns at most one enemy, so the caller has to start the coroutine again
            // for each further spawn. ShowWaitCount_ carries over between calls and is reset only
            // in SetCreateEnemy, after the cap check passes.
            if (CharacterShowFlag_)
            {
                //一定時間待機
                while (ShowWaitCount_ < _GameStageContent.getLevelParam_.ShowInterval_ && CharacterShowFlag_ && !FirstEnemyFlag_)
                {
                    ShowWaitCount_ += Time.deltaTime;

                    yield return null;
                }

                if (CharacterShowFlag_)
                {
                    SetCreateEnemy();
                }
            }
        }

        //実際のEnemy表示処理
        void SetCreateEnemy()
        {
            // In NORMAL stages, enemies shown plus enemies killed may not exceed CharacterVal_.
            // With CharacterVal_ 10, 3 shown and 7 killed, 3 + 7 + 1 = 11 > 10, so nothing spawns.
            // Other stage types skip this cap.
            int CreateMaxVal = _GameStageContent.getLevelParam_.CharacterVal_;

            // 無制限じゃなかったらReturn
            if(_GameStageContent.getStageParam_._StageType == StageParam.eSTAGE_TYPE.NORMAL && NowShowEnemyVal_ + KillEnemyCount_+1 > CreateMaxVal)
            {
                // This return leaves ShowWaitCount_ at its full value, so the next ShowEnemy call
                // finds the wait already over and tries again at once.
                return;
            }

            //表示WaitCountを0秒に
            ShowWaitCount_ = 0;


            MiniGame03_Enemy.eEnemyType SetCharacterType_ = MiniGame03_Enemy.eEnemyType.NONE;
            // Only the first comma-separated value is read, and it is taken as the NORMAL
            // percentage; int.Parse throws if that value is not an integer.
            string[] Parcents = _GameStageContent.getLevelParam_.ShowCharacterParcent_.Split(',');

            //Enemy出現確率
            //--Normal
            int NormalNum = int.Parse(Parcents[0]);

            //ランダムで種類決定
            int TypeRandomNum = UnityEngine.Random.Range(0, 100);


            // Range(0, 100) gives 0 to 99, so with "70,30" the values 0 to 69 (70%) give NORMAL
            // and 70 to 99 give RAPID. A first value of 0 always gives RAPID, and 100 or more
            // always gives NORMAL.
            if (TypeRandomNum < NormalNum)
            {
                //-----Normal----
                SetCharacterType_ = MiniGame03_Enemy.eEnemyType.NORMAL;
            }
            else
            {
                //-----Rapid-----
                SetCharacterType_ = MiniGame03_Enemy.eEnemyType.RAPID;
            }


            // Every enemy of this type is shown, so none spawns this time.
            if (NotActiveEnemyIdList_[SetCharacterType_].Count <= 0)
            {
                // ShowWaitCount_ is already 0 at this point, so a spawn skipped because the pool
                // is exhausted still costs a full interval.
                return;
            }

            //未使用中のCharacterの中から最小のものををアクティブにする
            int TargetCharacterId = NotActiveEnemyIdList_[SetCharacterType_][0];
            MiniGame03_Enemy TargetCharacter_ = CreateCharacterDictionary_[SetCharacterType_][TargetCharacterId];


            int CreateDir_ = 0;
            Vector3 CreatePos_ = Vector3.zero;

            //初表示Enemyは司令塔後ろからの出現で決め打ち
            if (FirstEnemyFlag_)
            {
                CreateDir_ = UnityEngine.Random.Range(_MiniGameData._FirstEnemyShowDir.ShowDirLow_, _MiniGameData._FirstEnemyShowDir.ShowDirLow_);
                FirstEnemyFlag_ = false;
            }
            else
            {
                // Each case covers one of the two types a draw can produce, so CreateDir_ is
                // always set in this branch.
                switch (SetCharacterType_)
                {
                    case MiniGame03_Enemy.eEnemyType.NORMAL:
                        //全方位ランダム表示
                        CreateDir_ = UnityEngine.Random.Range(0, 360);
                        break;
                    case MiniGame03_Enemy.eEnemyType.RAPID:

                        ShowDirLimit _ShowDirLimit = null;
                        //ランダムで指定のリストから1つ割り当て
                        _ShowDirLimit = _MiniGameData._RapidEnemyShowDirList[UnityEngine.Random.Range(0, _MiniGameData._RapidEnemyShowDirList.Count)];

                        // Integer Random.Range excludes its maximum, so the + 1 makes ShowDirMax_
                        // reachable: a limit of 30 to 60 yields 30 through 60 degrees.
                        CreateDir_ = UnityEngine.Random.Range(_ShowDirLimit.ShowDirLow_, _ShowDirLimit.ShowDirMax_ + 1);


                        break;
                }
            }

            // The angle runs from +x toward +z on the ground plane, and y stays 0. With
            // _EnemyShowDistance 10, 0 degrees gives (10, 0, 0) and 90 degrees gives about (0, 0,
            // 10).
            float Radian = CreateDir_ * Mathf.Deg2Rad;
            CreatePos_.x = _MiniGameData._EnemyShowDistance * Mathf.Cos(Radian);
            CreatePos_.z = _MiniGameData._EnemyShowDistance * Mathf.Sin(Radian);

            //----------------------------
            // アクティブ化 
            //----------------------------
            TargetCharacter_.ShowStage(
                                       TargetCharacterId,
                                       this,
                                       CreatePos_,
                                       _GameStageContent.getLevelParam_.CharacterSpeed_
                                       );

            // ShowStage runs before the lists change. The id then joins the active list here and
            // leaves the inactive list below, where RemoveAt(0) drops the same front entry that
            // was read above.
            ActiveEnemyIdList_[SetCharacterType_].Add(TargetCharacterId);

            //表示カウント++
            NowShowEnemyVal_++;


            //アクティブにしたキャラクターをNot開始リストから消す
            NotActiveEnemyIdList_[SetCharacterType_].RemoveAt(0);


        }

        //現在表示中のCharacterReturn関数
        public List<MiniGame03_Enemy> GetActiveCharacterList()
        {
            // A new list is built on every call, NORMAL before RAPID and, within a type, in
            // activation order, so callers can keep or change it without affecting the manager's
            // lists.
            List<MiniGame03_Enemy> ActiveCharacterList = new List<MiniGame03_Enemy>();

            //今回使用しているEnemyの種類を取得
            List<MiniGame03_Enemy.eEnemyType> UseEnemyType = new List<MiniGame03_Enemy.eEnemyType>()
            {
                 MiniGame03_Enemy.eEnemyType.NORMAL,
                 MiniGame03_Enemy.eEnemyType.RAPID,
               
            };

            //種類の数だけ回す
            for (int i = 0; i < UseEnemyType.Count; i++)
            {
                //現在表示しているキャラ数だけ回す
                for (int j = 0; j < ActiveEnemyIdList_[UseEnemyType[i]].Count; j++)
                {
                    //表示しているキャラをリストから探し出して、LISTにいれる

                    //表示しているキャラのId取得
                    int TargetCharacterId_ = ActiveEnemyIdList_[UseEnemyType[i]][j];

                    MiniGame03_Enemy TargetCharacter = CreateCharacterDictionary_[UseEnemyType[i]][TargetCharacterId_];
                    ActiveCharacterList.Add(TargetCharacter);
                }
            }

            return ActiveCharacterList;

        }

        //倒した時の処理
        public void KillCountPlus()
        {
            // KillEnemyCount_ counts toward the stage goal and is reset when the stage ends.
            // Nothing in this class resets TotalKillEnemyCount_, Init included.
            KillEnemyCount_++;
            TotalKillEnemyCount_++;

            // The header counter counts down remaining enemies in NORMAL stages and counts kills
            // up in ENDRESS stages; any other stage type leaves it unchanged.
            switch (_GameStageContent.getStageParam_._StageType)
            {
                case StageParam.eSTAGE_TYPE.NORMAL:
                    CommonCanvas._Instance.GetSubHeader_.getHeaderKnockoutCount.AddScore(-1);
                    break;
                case StageParam.eSTAGE_TYPE.ENDRESS:
                    CommonCanvas._Instance.GetSubHeader_.getHeaderKnockoutCount.AddScore(1);
                    break;
            }


            Debug.Log("敵の残り：" + (_GameStageContent.getLevelParam_.CharacterVal_ - KillEnemyCount_));

            // This check runs in every stage type. With CharacterVal_ 15, the fifteenth kill calls
            // StageEnd and resets KillEnemyCount_, so counting starts again from 0.
            if (KillEnemyCount_ >= _GameStageContent.getLevelParam_.CharacterVal_)
            {

                //指定の数倒したらゲーム終了コルーチンがスタート
                KillEnemyCount_ = 0;

                _GameStageContent.StageEnd();
            }
        }

        //生きているenemyリストの更新
        public void ActiveEnemyListUpdate(MiniGame03_Enemy.eEnemyType SetType_, int SetId_)
        {
            //キャラクターが死んだ際のリスト更新処理
            //死んだキャラクターを非アクティブ化して非アクティブリストに
            //格納、
            //アクティブリストから削除

            //非アクティブリストに格納
            NotActiveEnemyIdList_[SetType_].Add(SetId_);

            //アクティブリストから削除
            ActiveEnemyIdList_[SetType_].Remove(SetId_);

            //表示カウント--
            NowShowEnemyVal_--;

        }
    }
}
