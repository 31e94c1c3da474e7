using UnityEngine;
using Common;
using System.Collections;
using System.Collections.Generic;

namespace MiniGame04
{ 
    /// <summary>
    /// Owns a fixed pool of 15 arrows, keeps the ids not yet shot, and keeps the one arrow
    /// currently in hand.
    /// </summary>
    public class MiniGame04_ArrowManager : MonoBehaviour
    {
        /// <summary> 作られる矢の最大数 /// </summary>
        private const int cARROW_CREATE_VAL = 15;
        /// <summary> 矢オブジェクト /// </summary>
        [SerializeField, Header("矢オブジェクト")]
        private MiniGame04_ArrowBase _ArrowObject = null;

        /// <summary> ミニゲームデータ /// </summary>
        [SerializeField, Header("ミニゲームデータ")]
        private MiniGame04Data _MiniGameData = null;

        /// <summary> 作られた矢の辞書 /// </summary>
        private Dictionary<int, MiniGame04_ArrowBase> CreateArrowDictionary_ = null;
        /// <summary> 発射されていない矢のリスト /// </summary>
        private List<int> NotShotArrowList_ = null;
        /// <summary> 選択されている矢 /// </summary>
        private MiniGame04_ArrowBase SelectArrow_ = null;
        /// <summary> 発射された矢の合計数 /// </summary>
        private int ShotArrowVal_ = 0;

        //--ゲッター--//
        public MiniGame04_ArrowBase getSelectArrow_ { get { return SelectArrow_; } }
        public int getShotArrowVal_ { get { return ShotArrowVal_; } }

        /// <summary> 初期化 /// </summary>
        public void Init()
        {
            //矢を作る
            CreateArrowDictionary_ = new Dictionary<int, MiniGame04_ArrowBase>();
            NotShotArrowList_ = new List<int>();
            for (int i = 0; i < cARROW_CREATE_VAL; i++)
            {
                // Ids run 0 to 14 and are used as both the dictionary key and the id stored on the
                // arrow, so the two must stay equal.
                CreateArrowDictionary_.Add(i, Instantiate(_ArrowObject, transform,false));
                CreateArrowDictionary_[i].isArrowId_ = i;
                // All arrows start hidden. Only the selected arrow is shown and initialised below.
                CreateArrowDictionary_[i].gameObject.SetActive(false);
                NotShotArrowList_.Add(i);
            }
            //先頭の矢を選択
            SelectArrow_ = CreateArrowDictionary_[0];
            SelectArrow_.gameObject.SetActive(true);
            SelectArrow_.Init(this);
        }

        /// <summary> 矢の発射戻し /// </summary>
        public void ArrowIn()
        {
            // SelectArrow_ is null between a shot and the next selection, so this and ArrowPull
            // must only be called while an arrow is selected.
            SelectArrow_.ArrowIn(); 
        }
        /// <summary> 矢を引っ張る(手を離すと開始の位置に戻す) /// </summary>
        public void ArrowPull()
        {
            SelectArrow_.ArrowPull();
        }
        /// <summary> 矢を発射 /// </summary>
        public void ArrowShot()
        {
            //矢数のチェック
            if (NotShotArrowList_.Count <= 0)
            {
                return;
            }
            //矢のステータスチェック
            if (SelectArrow_.getArrowState_ == MiniGame04_ArrowBase.eArrowState.PULL || SelectArrow_.getArrowState_ == MiniGame04_ArrowBase.eArrowState.PULL_END)
            {
                // The id is kept before SelectArrow_ is cleared. Removing it from the not-shot
                // list stops it from being picked again until AddNotShotArrowList returns it.
                int arrowListId = SelectArrow_.isArrowId_;
                CreateArrowDictionary_[arrowListId].ArrowMoveStart();
                ShotArrowVal_++;
                NotShotArrowList_.Remove(arrowListId);
                SelectArrow_ = null;
                
                // The next arrow is picked after a delay. Touch input checks getSelectArrow_ for
                // null, which ignores touches during the gap.
                StartCoroutine(SelectArrowUpdate());
            }
            else { SelectArrow_.ArrowIn(); }
        }

        IEnumerator SelectArrowUpdate()
        {
            //矢が発射されて次の矢を出現させるまで待つ
            float Count_ = 0f;
            while (Count_ < _MiniGameData._ArrowShotInterval)
            {
                Count_ += Time.deltaTime;
                yield return null;
            }

            // This takes the front of the list, so an arrow handed back through
            // AddNotShotArrowList is reused only after the others. If all 15 are in flight, it
            // waits until one has come back.
            while (NotShotArrowList_.Count <= 0)
            {
                yield return null;
            }
            SelectArrow_ = CreateArrowDictionary_[NotShotArrowList_[0]];
            CreateArrowDictionary_[NotShotArrowList_[0]].Init(this);
        }

        /// <summary> 発射されていない矢リストに入れる </summary>
        public void AddNotShotArrowList(int AddId_)
        {
            // Returned ids go to the end of the list, so the order of reuse follows the order of
            // return.
            NotShotArrowList_.Add(AddId_);
        }
    }
}
