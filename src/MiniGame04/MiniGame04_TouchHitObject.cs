/*
 * Turns a touch drag into bow control. A downward slide of at least _SlideVal from the touch start
 * pulls the selected arrow; sliding after the pull has ended aims it; lifting the touch aims and
 * shoots through the arrow manager. All input is ignored while no arrow is selected, as between a
 * shot and the next arrow's selection.
 */
using UnityEngine;
using Common;

namespace MiniGame04
{
    public class MiniGame04_TouchHitObject : Common.HitRayBase
    {
        /// <summary> 矢オブジェクト管理マネージャー /// </summary>
        [SerializeField, Header("矢オブジェクト管理マネージャー")]
        private MiniGame04_ArrowManager _ArrowManager = null;
        /// <summary> MiniGame04Data /// </summary>
        [SerializeField,Header("MiniGame04Data")]
        private MiniGame04Data _MiniGameData = null;

        /// <summary> タッチ開始時の座標 /// </summary>
        private Vector3 TouchStartPosition_ = Vector3.zero;
        /// <summary> 現在のタッチ状況 /// </summary>
        private TouchManager.TouchInfo NowTouchInfo_ = TouchManager.TouchInfo.None;

        //----タッチ時の状況----//
        //タッチ開始時
        protected override void TouchBegan(Vector3 TouchPosition_, TouchManager.TouchInfo TouchInfo_)
        {
            if(_ArrowManager.getSelectArrow_ != null)
            {
                TouchStartPosition_ = TouchPosition_;
                // Only a touch that began while an arrow was selected can pull or shoot.
                NowTouchInfo_ = TouchManager.TouchInfo.Began;
            }
        }

        //タッチ移動時
        protected override void TouchMoved(Vector3 TouchPosition_, Common.TouchManager.TouchInfo TouchInfo_)
        {
            if(_ArrowManager.getSelectArrow_ != null)
            {     
                // A pull only starts from a touch that began while an arrow was selected, and not
                // while the arrow is in NONE.
                if ( NowTouchInfo_ == TouchManager.TouchInfo.Began && _ArrowManager.getSelectArrow_.getArrowState_ != MiniGame04_ArrowBase.eArrowState.NONE)
                {
                    float SlideVal_ = Vector3.Distance(TouchStartPosition_, TouchPosition_);
                    switch (_ArrowManager.getSelectArrow_.getArrowState_)
                    {
                        case MiniGame04_ArrowBase.eArrowState.WAIT:
                            // The pull needs both enough distance and a lower y than at the start.
                            if (SlideVal_ >= _MiniGameData._SlideVal && TouchStartPosition_.y > TouchPosition_.y)
                            {
                                _ArrowManager.ArrowPull();
                            }
                            break;
                        case MiniGame04_ArrowBase.eArrowState.PULL_END:
                            if (SlideVal_ >= _MiniGameData._SlideVal && TouchStartPosition_.y > TouchPosition_.y)
                            {
                                _ArrowManager.getSelectArrow_.SetArrowDir(GetDir(TouchPosition_));
                            }
                            else { _ArrowManager.ArrowIn(); }
                            break;
                    }
                }
            }
        }
        protected override void TouchEnded(Vector3 TouchPosition_, Common.TouchManager.TouchInfo TouchInfo_)
        {
            if (_ArrowManager.getSelectArrow_ != null)
            {
                // 設定させる前の情報が入っていて最初にstateがNoneでなればEndedを呼ばない
                if (NowTouchInfo_ == TouchManager.TouchInfo.Began && _ArrowManager.getSelectArrow_.getArrowState_ != MiniGame04_ArrowBase.eArrowState.NONE)
                {
                    // The final aim uses the release point. ArrowShot shoots only in PULL or
                    // PULL_END and otherwise puts the arrow back.
                    _ArrowManager.getSelectArrow_.SetArrowDir(GetDir(TouchPosition_));
                    if (_ArrowManager.getSelectArrow_ != null)
                    {
                        _ArrowManager.ArrowShot();
                    }
                }

                // Marking the touch as ended blocks further moves until the next Began.
                NowTouchInfo_ = TouchManager.TouchInfo.Ended;
            }
        }
        float GetDir(Vector3 TouchPosition_)
        {
            // For example, a drag straight down by 100 gives x 0 and y 100, so 90°. Down 100 and
            // left 100 with correction 1 gives 45°; down 100 and right 100 gives 135°.
            float x = (TouchStartPosition_.x - TouchPosition_.x) * _MiniGameData._ArrowAngleCorrection;
            float y = TouchStartPosition_.y - TouchPosition_.y;
            float angle = Mathf.Atan2(y, x);
            angle *= Mathf.Rad2Deg;
            // The aim is limited to the range from _ArrowAngleLimitMin to _ArrowAngleLimitMax
            // degrees.
            angle = Mathf.Clamp(angle, _MiniGameData._ArrowAngleLimitMin, _MiniGameData._ArrowAngleLimitMax);
            return angle;
        }
    }
}
