/*
 * Holds the LaneControl reference set in the inspector and exposes it read-only through
 * GetLaneControl.
 */
using UnityEngine;

namespace MiniGame01
{
    public class CheckPoint : MonoBehaviour
    {
        [SerializeField, Header("レーンコントロール クラス インスタンス")]
        private LaneControl _LaneControl;

        #region プロパティ
        public LaneControl GetLaneControl { get { return _LaneControl; } }
        #endregion
    }
}
