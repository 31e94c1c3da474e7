using System.Collections.Generic;
using UnityEngine;

namespace MiniGame10
{
    /// <summary>
    /// Holds the obstacle prefabs by type and, once per call to CreateObstacle, may spawn obstacles
    /// of one type into the back lanes as children of the back container.
    /// </summary>
    public class ObstacleManager : MonoBehaviour
    {
        //障害物作成位置
        public enum CreatePosition
        {
            /// <summary>
            /// Back_L, Back_C and Back_R are 0, 1 and 2, the L/C/R numbering used by
            /// SettingObstacle.
            /// </summary>
            Position_Back_L = 0,
            Position_Back_C,
            Position_Back_R,
            Position_Back_MAX,
            Position_Front_L,
            Position_Front_C,
            Position_Front_R,
            Position_Front_MAX,

            /// <summary>
            /// NONE (-1) marks that no lane has been chosen yet.
            /// </summary>
            NONE=-1
        }

        //障害物タイプ
        public enum ObstacleType
        {
            DOOR=0,
            ANDON,
            MAKIBISHI,
            OBTYPE_MAX,

            /// <summary>
            /// NONE (-1) marks that no type was drawn, which makes CreateObstacle spawn nothing.
            /// </summary>
            NONE=-1
        }

        [SerializeField, Header("ミニゲームデータ ScriptableObject")]
        private MiniGame10Data _MinigameData;

        [SerializeField, Header("障害物用 プレハブリスト")]
        private List<ObstacleBase> _ObstacleObjectList;

        [SerializeField, Header("障害物配置位置　後ろ")]
        private GameObject _BackObjectPosition;//障害物を格納していく。（前後移動する用のオブジェクトのため）

        [SerializeField, Header("障害物配置位置　前")]
        private GameObject _FrontObjectPosition;//同上


        /// <summary>
        /// Filled by Init; CreateObstacle needs it through SettingObstacle, so Init must run first
        /// or the lookup fails on a null dictionary.
        /// </summary>
        Dictionary<ObstacleType,ObstacleBase> ObstacleDictionary_;


        public void Init()
        {
            ObstacleDictionary_ = new Dictionary<ObstacleType, ObstacleBase>();

            for (int i=0;i< _ObstacleObjectList.Count; i++)
            {
                // If two prefabs in the list share a type, the first one is kept and later ones
                // are ignored.
                if (!ObstacleDictionary_.ContainsKey(_ObstacleObjectList[i].getObstacleType))
                {
                    ObstacleDictionary_.Add(_ObstacleObjectList[i].getObstacleType, _ObstacleObjectList[i]);
                }
            }
        }

        //障害物を生成する
        public void CreateObstacle(FieldManager FieldManager_)
        {
            //障害物をセットする順序を抽選する配列

            List<CreatePosition> CreatePositionList=null;
                
            //現在のステージの障害物出現率で区切る数値を格納
            int MinParcentNum = 0;
            int MaxParcentNum = 0;
            int CreateParcentNum = 0;

            CreatePosition DecideCreatePosition = CreatePosition.NONE;
            ObstacleType DecideObstacletype = ObstacleType.NONE;
            ObstacleBase NewObject=null;

            // The three per-type rates become cumulative bounds on 0–99; for example DOOR 30,
            // ANDON 20, MAKIBISHI 50 give Min 30 and Max 50, so a roll of 10 picks DOOR, 40 picks
            // ANDON and 70 picks MAKIBISHI.
            MinParcentNum = FieldManager_.getGameStage_.getObstacleCreateParcent_[ObstacleType.DOOR];
            MaxParcentNum = MinParcentNum + FieldManager_.getGameStage_.getObstacleCreateParcent_[ObstacleType.ANDON];
            CreateParcentNum = MaxParcentNum + FieldManager_.getGameStage_.getObstacleCreateParcent_[ObstacleType.MAKIBISHI];

            //今回のステージでは障害物の生成は行われるか
            int check = Random.Range(0, 100);
            // Random.Range with ints excludes its upper bound, so check is 0–99; a stage rate of
            // 100 always passes and 0 never does.
            if (check < FieldManager_.getGameStage_.getStageLevelParam_.ObstacleCreateParcent)
            {
                CreatePositionList = new List<CreatePosition>() {CreatePosition.Position_Back_L,
                                                                            CreatePosition.Position_Back_C,
                                                                            CreatePosition.Position_Back_R};
                check = Random.Range(0, 100);
                // The zero-rate checks keep a type with rate 0 from being drawn; any roll not
                // taken by DOOR or ANDON goes to MAKIBISHI when its rate is nonzero.
                if (check < MinParcentNum&&MinParcentNum != 0)
                {
                    DecideObstacletype = ObstacleType.DOOR;
                }
                else if(check < MaxParcentNum && check >= MinParcentNum 
                    && FieldManager_.getGameStage_.getObstacleCreateParcent_[ObstacleType.ANDON] != 0)
                {
                    DecideObstacletype = ObstacleType.ANDON;
                }
                else if(FieldManager_.getGameStage_.getObstacleCreateParcent_[ObstacleType.MAKIBISHI] != 0)
                {
                    DecideObstacletype = ObstacleType.MAKIBISHI;
                }


                // Stays NONE when the roll lands in no branch, for example when every rate is 0,
                // and then nothing is spawned.
                if (DecideObstacletype != ObstacleType.NONE)
                {
                    //障害物生成を実行

                    switch (DecideObstacletype)
                    {

                        case ObstacleType.DOOR:
                            //扉を選んだ場合の

                            int DoorCreateValue = Random.Range(1, 4);//何本扉を生成するか決める
                            DecideObstacletype = ObstacleType.DOOR;
                            // DoorCreateValue is 1–3, and each pass removes its lane from the
                            // three-entry list, so each door gets its own lane and the index is
                            // always in range.
                            for (int i=0;i< DoorCreateValue; i++)
                            {
                                int DecideCreatePositionNum = Random.Range(0, CreatePositionList.Count);//配置位置を抽選
                                DecideCreatePosition = CreatePositionList[DecideCreatePositionNum];

                                
                                //抽選した位置を次から抽選対象から外す
                                CreatePositionList.RemoveAt(DecideCreatePositionNum);
                                

                                NewObject = SettingObstacle(DecideObstacletype,DecideCreatePosition,true);
                                // Each new instance is set up with the FieldManager right after it
                                // is placed.
                                NewObject.Init(FieldManager_);
                            }
                            break;
                        // ANDON and MAKIBISHI spawn a single obstacle in one random back lane.
                        default:
                            //それ以外を選んだ場合の

                            //配置位置を抽選する
                            int DecideCreatePositionNum2 =  Random.Range(0, CreatePositionList.Count);
                            DecideCreatePosition = CreatePositionList[DecideCreatePositionNum2];
                            NewObject = SettingObstacle(DecideObstacletype, DecideCreatePosition, true);
                            NewObject.Init(FieldManager_);
                            break;
                    }
                }
            }
        }

        //障害物の最終配置を決める　0=L   1=C   2=R
        private ObstacleBase SettingObstacle(ObstacleType ObstacleType_, CreatePosition CreatePosition_,bool MakibishiFlag_)
        {
            // This is the prefab stored by Init; it is replaced by the instance created in the
            // switch.
            ObstacleBase NewObject = ObstacleDictionary_[ObstacleType_];

            switch (CreatePosition_)
            {
                case CreatePosition.Position_Back_L:
                    // X comes from the lane value in the ScriptableObject data, Y from the
                    // prefab's own position, and Z is 0.
                    NewObject = InstantiateObstacle(NewObject, new Vector3(_MinigameData.ObstPosXL, NewObject.transform.position.y, 0));
                    // With worldPositionStays false, the spawn coordinates become the obstacle's
                    // local position under the back container, so it moves with that container.
                    NewObject.transform.SetParent(_BackObjectPosition.transform, false);
                    break;
                case CreatePosition.Position_Back_C:
                    NewObject = InstantiateObstacle(NewObject, new Vector3(_MinigameData.ObstPosXC, NewObject.transform.position.y, 0));
                    NewObject.transform.SetParent(_BackObjectPosition.transform, false);
                    break;
                case CreatePosition.Position_Back_R:
                    NewObject =InstantiateObstacle(NewObject, new Vector3(_MinigameData.ObstPosXR, NewObject.transform.position.y, 0));
                    NewObject.transform.SetParent(_BackObjectPosition.transform, false);
                    break;
            }
            return NewObject;
        }

        //引数に渡されたプレハブをゲーム内にインスタンス化して返す
        private ObstacleBase InstantiateObstacle(ObstacleBase prefab,Vector3 pos)
        {
            // Instantiate clones the prefab's whole GameObject and returns its ObstacleBase
            // component, with no rotation.
            return Instantiate(prefab, pos, Quaternion.identity);
        }
    }
}
