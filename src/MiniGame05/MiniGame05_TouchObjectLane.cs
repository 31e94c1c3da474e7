/*
 * Manages one lane of touch targets laid out by a GridLayoutGroup. Init makes an empty list, and
 * then SetTouchObject parents each target under the lane, hidden, and counts it. ShowTouchObject
 * starts the targets' entry animations one frame apart. Each touch lowers the count, and the lane
 * manager's CheckAllTouch is called when it reaches zero. When the lane fails, the targets that
 * are left get the miss animation, and NotActiveChildObject waits for each target to reach END. It
 * then hands the target back to the touch manager and finally sets UninitializeFlag_.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGame05
{
    /// <summary>
    /// ミニゲーム 05 タッチオブジェクトレーン
    /// </summary>
    public class MiniGame05_TouchObjectLane : MonoBehaviour
    {
        /// <summary>
        /// レーンの種類
        /// </summary>
        public enum eLaneType:int
        {
            START    = 0, //最初側
            MIDWAY   = 1, //後半側
            NONE     = -1
        }

        /// <summary>
        /// タッチオブジェクト管理
        /// </summary>
        [SerializeField,Header("タッチオブジェクト管理マネージャー")]
        private MiniGame05_TouchObjectManager _TouchObjectManager;
        /// <summary>
        /// タッチオブジェクトレーン管理
        /// </summary>
        [SerializeField, Header("タッチオブジェクトの配置レーン管理マネージャー")]
        private MiniGame05_TouchObjectLaneManager _TouchObjectLaneManager;
        /// <summary>
        /// このオブジェクトのRectTransform
        /// </summary>
        [SerializeField,Header("このオブジェクトのRecTransform")]
        private RectTransform _ThisRectTransform;
        /// <summary>
        /// レーンの種類
        /// </summary>
        [SerializeField,Header("レーンの種類")]
        private eLaneType _LaneType = eLaneType.NONE;
        /// <summary>
        /// GridLayoutGroup
        /// </summary>
        [SerializeField,Header("GridLayoutGroup")]
        private GridLayoutGroup _GridLayoutGroup;
        /// <summary>
        /// タッチオブジェクトの数
        /// </summary>
        private int TouchObjectCount_ = 0;
        /// <summary>
        /// 配置位置リスト
        /// </summary>
        private List<MiniGame05_TouchObject> TouchObjectList_;

        /// <summary>
        /// 終了フラグ
        /// </summary>
        private bool UninitializeFlag_ = false;

        /// <summary>
        /// 終了フラグ
        /// </summary>
        public bool getUninitializeFlag_
        {
            // This becomes true once NotActiveChildObject has handed every target in the list back
            // to the touch manager.
            get { return UninitializeFlag_; }
        }
        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            // SetTouchObject adds to this list, so Init must run before it, or Add is called on a
            // null list.
            TouchObjectCount_ = 0;
            TouchObjectList_ = new List<MiniGame05_TouchObject>();
            UninitializeFlag_ = false;
            // The layout is turned back on because NotActiveChildObject turns it off when the lane
            // is cleared.
            _GridLayoutGroup.enabled = true;
        }
        /// <summary>
        /// タッチオブジェクトの設定
        /// </summary>
        /// <param name="SetTouchObject_"></param>
        /// <returns></returns>
        public bool SetTouchObject(MiniGame05_TouchObject SetTouchObject_)
        {
            // The list and TouchObjectCount_ grow together, and TouchChildObject lowers only the
            // count, so the list still holds every target for the miss and return passes.
            TouchObjectList_.Add(SetTouchObject_);
            // With worldPositionStays false the target keeps its local transform values under the
            // lane, so the grid layout can place it as a cell.
            SetTouchObject_.transform.SetParent(transform, false);
            SetTouchObject_.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            TouchObjectCount_++;
            // The target becomes active but hidden, in state NONE, which is what ShowTouchObject
            // looks for when it starts entries.
            SetTouchObject_.TouchObjectInNotView();
            // This always returns true.
            return true;
        }
        /// <summary>
        /// タッチオブジェクトの表示
        /// </summary>
        public IEnumerator ShowTouchObject()
        {
            // Starts one target per frame, so they appear in list order; a target missed before its
            // turn is not shown.
            for(int i=0; i < TouchObjectList_.Count; i++)
            {
                // Only targets still in NONE are started; any that were already touched or missed
                // are skipped, but the loop still yields for them.
                if (MiniGame05_TouchObject.eTouchObjectState.NONE == TouchObjectList_[i].getTouchObjectState_)
                {
                    StartCoroutine(TouchObjectList_[i].TouchObjectIn(this));
                }
                yield return null;
            }
        }
        public int GetSettingObjectVal()
        {
            // The first cell needs only its own width, and each further cell needs a cell width
            // plus spacing; a rect no wider than one cell gives 0.
            var Width = _ThisRectTransform.rect.width - _GridLayoutGroup.cellSize.x;
            if(0 >= Width)
            {
                return 0;
            }

            // For example, a width of 500, cells of 100 and spacing of 20 give (500 - 100) / 120 =
            // 3.33, floored to 3, plus 1 is 4 cells, which take 460 of the width.
            return Mathf.FloorToInt(Width / (_GridLayoutGroup.cellSize.x + _GridLayoutGroup.spacing.x)) + 1;
        }

        /// <summary>
        /// このレーンの持つ子のオブジェクトが1つタッチされた際の対応
        /// </summary>
        public void TouchChildObject()
        {
            // For example, a lane with three targets calls CheckAllTouch on the third touch, when
            // the count reaches 0.
            TouchObjectCount_--;
            if(0 >= TouchObjectCount_)
            {
                _TouchObjectLaneManager.CheckAllTouch();
            }
        }
        /// <summary>
        /// 子オブジェクトが持つオブジェクトがタッチできなかった際の対応
        /// </summary>
        public void TouchMissChildObject()
        {
            // Targets still waiting, entering or not yet shown get the miss animation; a touched
            // target reaches END by its own animation.
            for (int i = 0; i < TouchObjectList_.Count; i++)
            {
                if (MiniGame05_TouchObject.eTouchObjectState.WAIT == TouchObjectList_[i].getTouchObjectState_
                    || MiniGame05_TouchObject.eTouchObjectState.IN == TouchObjectList_[i].getTouchObjectState_
                    || MiniGame05_TouchObject.eTouchObjectState.NONE == TouchObjectList_[i].getTouchObjectState_)
                {
                    TouchObjectList_[i].TouchMiss();
                }
            }
            // The return pass starts after every miss animation has been started, so it can wait
            // for each target in turn to reach END.
            StartCoroutine(NotActiveChildObject());
        }
        /// <summary>
        /// 存在したオブジェクトをすべて非表示にして破棄可能かをチェックする
        /// </summary>
        public IEnumerator NotActiveChildObject()
        {
            // The grid is turned off so that hiding and reparenting targets one at a time does not
            // shift the ones still playing their animations.
            _GridLayoutGroup.enabled = false;
            for (int i = 0; i < TouchObjectList_.Count; i++)
            {
                // Targets are handed back in list order, so a later target that is already at END
                // waits behind an earlier one that is still animating.
                while(MiniGame05_TouchObject.eTouchObjectState.END != TouchObjectList_[i].getTouchObjectState_)
                {
                    yield return null;
                }

                var TouchObjectListId_ = TouchObjectList_[i].getListId_;
                TouchObjectList_[i].gameObject.SetActive(false);
                TouchObjectList_[i].transform.SetParent(_TouchObjectManager.transform,false);
                // The target's creation id goes back to the touch manager after the target has
                // been hidden and placed under it.
                _TouchObjectManager.NotActiveIdAdd(TouchObjectListId_);
            }
            // The list and the count are not cleared here, so Init has to run again before the
            // lane takes new targets.
            UninitializeFlag_ = true;
        }
    }
}
