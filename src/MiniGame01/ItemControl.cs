/*
 * Base for lane items: LaneControl sets GetLaneControl on placement, and Hit does nothing unless a
 * subclass overrides it.
 */
using UnityEngine;

namespace MiniGame01
{
    public class ItemControl : MonoBehaviour
    {
        public LaneControl GetLaneControl { get; set; }
        public virtual void Hit(PlayerControl PlayerControl_)
        {
            return;
        }
    }
}
