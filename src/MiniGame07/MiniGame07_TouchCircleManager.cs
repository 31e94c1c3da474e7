/*
 * Runs the touch-circle phase of a round. Start fills a pool of inactive circle instances for each
 * type. SettingTouchCircles activates circles from those pools under one of the configured
 * placement parents, then switches 2D rays on once no placed circle is still in START.
 * CreateCircle_Test hands out the next pooled instance of a type and records it in the round's
 * created list; enemy-attack circles also go into a second list, which CheckAllDefenceCircle
 * prunes as they leave IDLE. For a multi attack, a coroutine hosted on PauseManager times how long
 * the shown enemy stays in ATACK_WAIT. AtackTouchCircle takes the defence result and has every
 * placed circle play its attack, and EndTouchCircle hides the circles and rewinds the pools.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;

namespace MiniGame07 {
    /// <summary>
    /// タッチサークル管理クラス
    /// </summary>
    public class MiniGame07_TouchCircleManager : MonoBehaviour {

        #region 変数

        //--定数--//
        const int cATACKCIRCLE_CREATE_LOWVALUE = 3; //複数回攻撃時の攻撃サークルの最低出現数
        const int cCIRCLE_CREATE_MAX = 6;           //一列に出現させられるサークルの最大数

        //--フィールド変数--//

        UnityEngine.GameObject NowTouchCircleParent_ = null;//現在配置中のタッチサークル配置場所
        /// <summary>
        /// Seconds accumulated by CheckDefenceTime. It is reset to 0 each time a measurement starts
        /// and keeps its last value after the measurement stops.
        /// </summary>
        float DefenceTime_ = 0;                             //守られた時間
        /// <summary>
        /// Handle of the running defence-time measurement, or null when none runs.
        /// CheckDefenceTimeStart and EndTouchCircle both clear it.
        /// </summary>
        Coroutine CheckDefenceTimeCoroutine_ = null;        //ディフェンスタイム計測コルーチン
        MiniGame07_TouchCirclePlayer TouchCirclePlayer_ = null;//プレイヤー攻撃サークル
        /// <summary>
        /// Every circle activated this round, of any type. EndTouchCircle replaces it with an empty
        /// list.
        /// </summary>
        List<MiniGame07_TouchCircleBase> CreateTouchCircleList_ = new List<MiniGame07_TouchCircleBase>();//生成中のタッチサークルリスト
        /// <summary>
        /// Enemy-attack circles of this round. CheckAllDefenceCircle removes entries in place, so
        /// the list shrinks as circles are touched.
        /// </summary>
        List<MiniGame07_TouchCircleBase> AtackTouchCircleList_ = new List<MiniGame07_TouchCircleBase>();//攻撃タッチサークルリスト
        /// <summary>
        /// Built in Start from _PlayerAtackParentList. When two entries share a direction, the
        /// first one listed is kept.
        /// </summary>
        Dictionary<CommonDefine.eDIR, Transform> PlayerTouchCircleParentList_ = new Dictionary<CommonDefine.eDIR, Transform>();//プレイヤー攻撃タッチサークルの配置場所
        MiniGame07_CharacterBase.eATACK_TYPE NowAtackType_ = MiniGame07_CharacterBase.eATACK_TYPE.NONE;//敵の攻撃タイプ
        /// <summary>
        /// Pools of pre-instantiated circles keyed by type. Instances are reused from round to
        /// round and are never destroyed here.
        /// </summary>
        Dictionary<MiniGame07_TouchCircleBase.CIRCLE_TYPE, List<MiniGame07_TouchCircleBase>> TouchCircleList_ = new Dictionary<MiniGame07_TouchCircleBase.CIRCLE_TYPE, List<MiniGame07_TouchCircleBase>>();//タイプ別タッチサークルリスト
        /// <summary>
        /// Per type, how many pooled circles are in use this round. The same number is the index of
        /// the next instance CreateCircle_Test hands out.
        /// </summary>
        Dictionary<MiniGame07_TouchCircleBase.CIRCLE_TYPE, int> CreateCircleValList_ = new Dictionary<MiniGame07_TouchCircleBase.CIRCLE_TYPE, int>();//タイプ別使用数

        //--シリアライズ変数--//

        /// <summary>
        /// タッチサークルの配置場所親オブジェクトリスト
        /// </summary>
        [SerializeField, Header("タッチサークルの配置場所親オブジェクトリスト")]
        private List<GameObject> _TouchCircleParentList = null;

        /// <summary>
        /// Player攻撃タッチサークルの配置場所親オブジェクト
        /// </summary>
        [SerializeField, Header("プレイヤー攻撃タッチサークルの配置場所親オブジェクト")]
        private List<PlayerAtackTouchCircleParent> _PlayerAtackParentList = null;

        /// <summary>
        /// タッチサークルベースリスト
        /// </summary>
        [SerializeField, Header("タッチサークルベースリスト")]
        private List<MiniGame07_TouchCircleBase> _TouchCircleBaseList = null;

        /// <summary>
        /// キャラクター管理マネージャー
        /// </summary>
        [SerializeField, Header("キャラクター管理マネージャー")]
        private MiniGame07_CharacterManager _CharacterManager = null;

        /// <summary>
        /// Ray管理マネージャー
        /// </summary>
        [SerializeField, Header("Ray管理マネージャー")]
        private MiniGame07_RayManager _RayManager = null;

        /// <summary>
        /// 初期生成タッチサークルリスト
        /// </summary>
        [SerializeField, Header("初期生成タッチサークルリスト")]
        private List<TouchCircleStartCreate> _StartCreateList = null;

        //--プロパティ変数--//

        /// <summary>
        /// タッチサークル親オブジェクトリスト
        /// </summary>
        public List<GameObject> getTouchCircleParentList_ { get => _TouchCircleParentList; }

        /// <summary>
        /// キャラクタ管理
        /// </summary>
        public MiniGame07_CharacterManager getCharacterManager_ { get => _CharacterManager; }

        /// <summary>
        /// プレイヤー攻撃タッチサークルの配置場所親オブジェクト
        /// </summary>
        public Dictionary<CommonDefine.eDIR, Transform> getPlayerTouchCircleParentList_ { get => PlayerTouchCircleParentList_; }

        /// <summary>
        /// 敵の攻撃タイプ
        /// </summary>
        public MiniGame07_CharacterBase.eATACK_TYPE getNowAtackType_ { get => NowAtackType_; }

        /// <summary>
        /// 守られた時間
        /// </summary>
        public float getDefenceTime_ { get => DefenceTime_; }

        /// <summary>
        /// プレイヤー攻撃サークルプロパティ
        /// </summary>
        public MiniGame07_TouchCirclePlayer getTouchCirclePlayer_ { get => TouchCirclePlayer_; }

        #endregion

        #region メソッド

        #region Unityイベント

        /// <summary>
        /// Start関数
        /// </summary>
        private void Start() {

            //プレイヤー攻撃タッチサークルの配置場所親オブジェクトの初期設定
            for (int AtackParentNum_ = 0; AtackParentNum_ < _PlayerAtackParentList.Count; AtackParentNum_++) {
                // ContainsKey guards Add, because Dictionary.Add throws on a repeated key.
                if (!PlayerTouchCircleParentList_.ContainsKey(_PlayerAtackParentList[AtackParentNum_]._Dir)) {
                    PlayerTouchCircleParentList_.Add(_PlayerAtackParentList[AtackParentNum_]._Dir, _PlayerAtackParentList[AtackParentNum_]._PositionTransform);
                }
            }

            //攻撃用タッチサークルリストを生成
            TouchCircleList_ = new Dictionary<MiniGame07_TouchCircleBase.CIRCLE_TYPE, List<MiniGame07_TouchCircleBase>>();
            // Each entry creates _CreateVal instances from the prefab at
            // _TouchCircleBaseList[(int)type], so that list must be ordered by the CIRCLE_TYPE
            // values.
            for (int CreateNum_ = 0; CreateNum_ < _StartCreateList.Count; CreateNum_++) {
                if (!TouchCircleList_.ContainsKey(_StartCreateList[CreateNum_]._CircleType)) {
                    TouchCircleList_.Add(_StartCreateList[CreateNum_]._CircleType, new List<MiniGame07_TouchCircleBase>());
                }
                if (!CreateCircleValList_.ContainsKey(_StartCreateList[CreateNum_]._CircleType)) {
                    CreateCircleValList_.Add(_StartCreateList[CreateNum_]._CircleType, 0);
                }

                for (int ListNum_ = 0; ListNum_ < _StartCreateList[CreateNum_]._CreateVal; ListNum_++) {
                    // Instances are parented to this manager with instantiateInWorldSpace false,
                    // and they stay inactive until CreateCircle_Test moves them under a placement
                    // point.
                    TouchCircleList_[_StartCreateList[CreateNum_]._CircleType].Add(Instantiate(_TouchCircleBaseList[(int)_StartCreateList[CreateNum_]._CircleType], transform, false));
                    TouchCircleList_[_StartCreateList[CreateNum_]._CircleType][ListNum_].gameObject.SetActive(false);
                }
            }

        }

        #endregion

        #region コルーチン

        /// <summary>
        /// タッチサークルの設定
        /// </summary>
        public IEnumerator SettingTouchCircles(int ParentListNum_, MiniGame07_CharacterBase.eATACK_TYPE AtackType_) {

            //指定しているタッチリストがなかったら処理を終わる
            if (_TouchCircleParentList.Count <= ParentListNum_) {
                // An index past the end of _TouchCircleParentList ends the coroutine without
                // placing circles or enabling rays.
                yield break;
            }

            //親オブジェクトを表示
            NowTouchCircleParent_ = _TouchCircleParentList[ParentListNum_];
            NowTouchCircleParent_.SetActive(true);


            //親オブジェクトの子オブジェクトにタッチサークルを生成
            int CirclePositionNum_ = 0;
            // Stored for getNowAtackType_ and for the MANY_ATACK check after placement.
            NowAtackType_ = AtackType_;

            //生成型のより処理を分ける
            switch (NowAtackType_) {
                // Single attack: one enemy-attack circle goes on a randomly chosen child of the
                // parent, with no dummies.
                case MiniGame07_CharacterBase.eATACK_TYPE.ONE_ATACK://1回攻撃の場合
                    
                    //タッチサークル生成
                    CirclePositionNum_ = Random.Range(0, NowTouchCircleParent_.transform.childCount);
                    CreateCircle_Test(MiniGame07_TouchCircleBase.CIRCLE_TYPE.ENEMY_ATACK, NowTouchCircleParent_.transform.GetChild(CirclePositionNum_));


                    break;
                // Multi attack: every child of the parent gets exactly one circle. Children are
                // visited in random order by drawing positions from CirclePositionList_ and
                // removing each one once used.
                case MiniGame07_CharacterBase.eATACK_TYPE.MANY_ATACK://複数回攻撃の場合

                    //親オブジェクトから子オブジェクトを抜き出す
                    List<Transform> CirclePositionList_ = new List<Transform>();
                    for (int PositionListNum_ = 0; PositionListNum_ < NowTouchCircleParent_.transform.childCount; PositionListNum_++) {
                        CirclePositionList_.Add(NowTouchCircleParent_.transform.GetChild(PositionListNum_));
                    }

                    //配置する攻撃用タッチサークルの数値をランダムで決める
                    int TouchCircleCreateVal_ = Random.Range(cATACKCIRCLE_CREATE_LOWVALUE, NowTouchCircleParent_.transform.childCount);
                    // TouchCircleCreateVal_ comes from Random.Range(int, int), which excludes its
                    // upper bound. With 6 children it is 3, 4 or 5, so at least one of the six
                    // circles placed here is a dummy.
                    for (int CreateNum_ = 0; CreateNum_ < NowTouchCircleParent_.transform.childCount; CreateNum_++) {

                        //タッチサークルの配置位置決める
                        CirclePositionNum_ = Random.Range(0, CirclePositionList_.Count);

                        //タッチサークルの種類を限界数よって分ける
                        int Type_ = 0;
                        // The first TouchCircleCreateVal_ iterations place enemy-attack circles
                        // and the rest place dummies. Because positions are drawn at random, which
                        // spots get attacks is random too.
                        if (TouchCircleCreateVal_ > 0) {
                            Type_ = (int)MiniGame07_TouchCircleBase.CIRCLE_TYPE.ENEMY_ATACK;
                            TouchCircleCreateVal_--;
                        } else {
                            Type_ = (int)MiniGame07_TouchCircleBase.CIRCLE_TYPE.DUMMY;
                        }

                        //決められた位置にタッチサークル生成
                        CreateCircle_Test((MiniGame07_TouchCircleBase.CIRCLE_TYPE)Type_, CirclePositionList_[CirclePositionNum_]);

                        //リストから抜き出した親オブジェクトを削除
                        CirclePositionList_.RemoveAt(CirclePositionNum_);
                    }

                    break;
            }



            //すべてのタッチサークルがIDLE状態になるまで
            bool WaitIdle_ = false;
            // Polls once per frame. The loop always yields at least one frame, even when
            // CreateTouchCircleList_ is empty.
            while (!WaitIdle_) {

                WaitIdle_ = true;             //Idleの判定を通過
                for (int CircleNum_ = 0; CircleNum_ < CreateTouchCircleList_.Count; CircleNum_++) {

                    //タッチサークルベースの状態がStart(アニメーションが終わっていない)の場合通過した判定を外す
                    if (CreateTouchCircleList_[CircleNum_].getCircleStatus_ == MiniGame07_TouchCircleBase.CIRCLE_STATUS.START) {
                        // Any circle still in START keeps the wait going for another frame.
                        WaitIdle_ = false;
                    }

                }

                yield return null;
            }


            //Rayマネージャーを起動状態に
            _RayManager.SetRayFlag2D_ = true;
            // Rays are switched on only after the wait above, that is once every placed circle has
            // left START.
            _RayManager.StartRay();


            //複数回攻撃の場合はディフェンスタイム計測開始
            if (NowAtackType_ == MiniGame07_CharacterBase.eATACK_TYPE.MANY_ATACK) {
                // Only multi attacks measure DefenceTime_. After a single attack it still holds
                // the value from the last measurement.
                CheckDefenceTimeStart();
            }

        }

        /// <summary>
        /// タッチサークル生成(マネージャー内生成)
        /// </summary>
        public void CreateCircle_Test(MiniGame07_TouchCircleBase.CIRCLE_TYPE Type_, Transform Parent_) {

            //一番リストの後ろのタッチサークルを使用
            TouchCircleList_[Type_][CreateCircleValList_[Type_]].transform.SetParent(Parent_, false);

            //タッチサークルのオブジェクトを表示
            TouchCircleList_[Type_][CreateCircleValList_[Type_]].gameObject.SetActive(true);


            //タッチサークルを生成リストに格納
            CreateTouchCircleList_.Add(TouchCircleList_[Type_][CreateCircleValList_[Type_]]);
            // Init receives the instance's pool index and this manager.
            TouchCircleList_[Type_][CreateCircleValList_[Type_]].Init(CreateCircleValList_[Type_], this);


            //もし、攻撃用サークルなら攻撃サークルリストに格納
            if (Type_ == MiniGame07_TouchCircleBase.CIRCLE_TYPE.ENEMY_ATACK) {
                // Only ENEMY_ATACK circles enter AtackTouchCircleList_, so dummies never affect
                // CheckAllDefenceCircle.
                AtackTouchCircleList_.Add(TouchCircleList_[Type_][CreateCircleValList_[Type_]]);
            }

            if (Type_ == MiniGame07_TouchCircleBase.CIRCLE_TYPE.PLAYER_ATACK) {
                // The handed-out PLAYER_ATACK instance becomes getTouchCirclePlayer_. The as-cast
                // yields null if that pooled prefab is not a MiniGame07_TouchCirclePlayer.
                TouchCirclePlayer_ = TouchCircleList_[Type_][CreateCircleValList_[Type_]] as MiniGame07_TouchCirclePlayer;
            }

            // Advancing the counter makes the next call of this type take the following pool
            // entry. Nothing here grows a pool, so each type's pool must hold at least as many
            // instances as one round places.
            CreateCircleValList_[Type_]++;
        }

        /// <summary>
        /// ディフェンスタイム計測開始
        /// </summary>
        public void CheckDefenceTimeStart() {

            //計測中だったら終了を停止
            if (CheckDefenceTimeCoroutine_ != null) {
                // Stops any earlier measurement so only one runs at a time; it runs on the
                // PauseManager, so it is stopped there.
                PauseManager._Instance.StopCoroutine(CheckDefenceTimeCoroutine_);
                CheckDefenceTimeCoroutine_ = null;
            }

            // The measurement is wrapped in PauseManager's StartCoroutineForPause and hosted on
            // PauseManager, not on this component.
            CheckDefenceTimeCoroutine_ = PauseManager._Instance.StartCoroutine(PauseManager._Instance.StartCoroutineForPause(CheckDefenceTime()));
        }

        /// <summary>
        /// ディフェンスタイム計測(コルーチン)
        /// </summary>
        private IEnumerator CheckDefenceTime() {

            // Restarts from zero so each measurement covers only the current attack wait.
            DefenceTime_ = 0;  //計測用変数

            //攻撃待機中に計測
            while (_CharacterManager.getShowEnemy_.isCharacterStatus_ == MiniGame07_CharacterBase.eCHARACTER_STATUS.ATACK_WAIT)
            {
                // The loop ends, leaving DefenceTime_ as the total, as soon as the shown enemy's
                // status is anything but ATACK_WAIT. If it already differs on the first check,
                // DefenceTime_ stays 0.
                DefenceTime_ += Time.deltaTime;
                yield return null;
            }

        }


        /// <summary>
        /// タッチサークルリセット
        /// </summary>
        public IEnumerator EndTouchCircle() {

            //計測中だったら終了を停止
            if (CheckDefenceTimeCoroutine_ != null) {
                // Same stop as in CheckDefenceTimeStart, so DefenceTime_ stops growing once the
                // reset begins.
                PauseManager._Instance.StopCoroutine(CheckDefenceTimeCoroutine_);
                CheckDefenceTimeCoroutine_ = null;
            }

            //リストの中身を削除、初期化
            _RayManager.SetRayFlag2D_ = false;
            // Fresh lists drop this round's references. TouchCirclePlayer_ is not cleared here.
            AtackTouchCircleList_ = new List<MiniGame07_TouchCircleBase>();
            CreateTouchCircleList_ = new List<MiniGame07_TouchCircleBase>();

            //データの消去
            List<MiniGame07_TouchCircleBase.CIRCLE_TYPE> CheckList_ = new List<MiniGame07_TouchCircleBase.CIRCLE_TYPE>();
            // The three types whose pools are rewound. A type missing from either dictionary is
            // skipped.
            CheckList_.Add(MiniGame07_TouchCircleBase.CIRCLE_TYPE.DUMMY);
            CheckList_.Add(MiniGame07_TouchCircleBase.CIRCLE_TYPE.ENEMY_ATACK);
            CheckList_.Add(MiniGame07_TouchCircleBase.CIRCLE_TYPE.PLAYER_ATACK);

            for (int CheckListNum_ = 0; CheckListNum_ < CheckList_.Count; CheckListNum_++) {

                //指定しているタイプが登録リストになかったら通過
                if (!CreateCircleValList_.ContainsKey(CheckList_[CheckListNum_]) ||
                    !TouchCircleList_.ContainsKey(CheckList_[CheckListNum_])) {
                    continue;
                }

                // Only the first CreateCircleValList_ entries were handed out this round, so only
                // those are deactivated. For example, 4 dummies used from a pool of 6 deactivates
                // indexes 0 to 3.
                for (int TouchListNum_ = 0; TouchListNum_ < CreateCircleValList_[CheckList_[CheckListNum_]]; TouchListNum_++) {
                    TouchCircleList_[CheckList_[CheckListNum_]][TouchListNum_].gameObject.SetActive(false);
                }
                // Rewinding to 0 lets the next round reuse the same instances from the start of
                // the pool.
                CreateCircleValList_[CheckList_[CheckListNum_]] = 0;

                // Takes one frame per rewound type; skipped types take no frame.
                yield return null;

            }
            

            //親オブジェクトを非表示
            if (NowTouchCircleParent_ != null) {
                // Null until SettingTouchCircles first picks a parent.
                NowTouchCircleParent_.SetActive(false);
            }

        }


        #endregion

        #region 判定系



        /// <summary>
        /// 出現しているタッチサークルがすべてdefence判定を受けたかどうか
        /// </summary>
        public bool CheckAllDefenceCircle() {

            // Entries no longer in IDLE, such as touched ones, and PLAYER_ATACK entries are
            // removed. The index steps back after RemoveAt so the element that shifted into this
            // slot is checked as well.
            for (int CheckListNum_ = 0; CheckListNum_ < AtackTouchCircleList_.Count; CheckListNum_++) {

                //Idle状態でなければリストから削除
                if (AtackTouchCircleList_[CheckListNum_].getCircleStatus_ != MiniGame07_TouchCircleBase.CIRCLE_STATUS.IDLE ||
                    AtackTouchCircleList_[CheckListNum_].getCircleType_ == MiniGame07_TouchCircleBase.CIRCLE_TYPE.PLAYER_ATACK) {
                    AtackTouchCircleList_.RemoveAt(CheckListNum_);
                    CheckListNum_--;
                }

            }

            //リストの中身がなかったらすべて消せた判定を出す
            if (AtackTouchCircleList_.Count == 0) {
                // An empty list means every enemy-attack circle of the round has left IDLE. The
                // removals are permanent, so later calls see only the still-idle circles.
                return true;
            }

            return false;
        }


        #endregion

        #region アニメーション系



        /// <summary>
        /// タッチサークル攻撃処理再生
        /// </summary>
        /// <returns></returns>
        public bool AtackTouchCircle() {

            //現在生成中のタッチサークルがなかったら処理を終わらせる
            if (CreateTouchCircleList_.Count == 0) {
                // With no circles placed this round, nothing is attacked and false is returned.
                return false;
            }

            //攻撃するサークルリストからチェックを行う
            bool AllDefenceFlag_ = CheckAllDefenceCircle();

            //全サークルのタッチ判定を無効に
            _RayManager.SetRayFlag2D_ = false;

            //各サークルに攻撃処理を呼ぶ
            for(int CreateNum_ = 0; CreateNum_ < CreateTouchCircleList_.Count; CreateNum_++) {
                // Every circle placed this round, dummies included, is told to play its attack.
                CreateTouchCircleList_[CreateNum_].CircleAtack();
            }

            // True only when every enemy-attack circle had left IDLE before this call.
            return AllDefenceFlag_;
        }

        #endregion

        #endregion


        #region 構造体、クラス

        /// <summary>
        /// タッチサークル親オブジェクト用構造体
        /// </summary>
        [System.Serializable]
        public class PlayerAtackTouchCircleParent {
            /// <summary>
            /// Key into PlayerTouchCircleParentList_; repeats are dropped at start.
            /// </summary>
            public CommonDefine.eDIR _Dir;   //座標方向
            /// <summary>
            /// Where the player-attack circle for _Dir is placed; stored as the value in
            /// PlayerTouchCircleParentList_.
            /// </summary>
            public Transform _PositionTransform;   //座標
        }

        /// <summary>
        /// 初期生成タッチサークル用構造体
        /// </summary>
        [System.Serializable]
        public class TouchCircleStartCreate {
            /// <summary>
            /// Pool key, and also the index of the prefab in _TouchCircleBaseList.
            /// </summary>
            public MiniGame07_TouchCircleBase.CIRCLE_TYPE _CircleType;
            /// <summary>
            /// Number of instances of _CircleType created in Start, which caps how many of that
            /// type one round can place.
            /// </summary>
            public int _CreateVal;
        }

        #endregion

    }
}
