/*
 * Keeps one side's score as a row of win-point markers in a grid layout. Init destroys any markers
 * from an earlier run, clones the template marker five times into the grid, sets the name text and
 * colour, and zeroes the score. AddPoint raises the score by one and lights the matching marker.
 * It returns true only on the point that fills the row; once the row is full, further calls return
 * false without scoring.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame09
{
    /// <summary>
    /// 勝利ポイント管理
    /// </summary>
    public class MiniGame09_WinPointManager : MonoBehaviour
    {
        /// <summary>
        /// win point max num
        /// </summary>
        private const int cWINPOINT_MAX = 5;

        /// <summary>
        /// 勝利ポイントを収めるためのGridLayoutGroup
        /// </summary>
        [SerializeField, Header("GridLayoutGroup")]
        private UnityEngine.UI.GridLayoutGroup _GridLayoutGroup = null;

        /// <summary>
        /// 勝利ポイント
        /// </summary>
        [SerializeField, Header("ポイントオブジェクト")]
        private MiniGame09_WinPointBase _NowPointBase = null;

        /// <summary>
        /// 名前テキスト
        /// </summary>
        [SerializeField, Header("キャラクター名テキスト")]
        private UnityEngine.UI.Text _NameText = null;

        /// <summary>
        /// 勝利ポイントリスト
        /// </summary>
        private List<MiniGame09_WinPointBase> WinPointList_ = null;

        /// <summary>
        /// 現在の勝利ポイント
        /// </summary>
        private int WinPoint_ = 0;

        /// <summary>
        /// 現在の勝利ポイント取得
        /// </summary>
        public int getWinPoint_ => WinPoint_;

        /// <summary>
        /// 初期化処理
        /// </summary>
        public void Init(string Name_, Color NameColor_)
        {
            if (WinPointList_ != null)
            {
                // Removing from the end means each RemoveAt shifts nothing, and the loop runs
                // until the list is empty.
                while (WinPointList_.Count > 0)
                {
                    Destroy(WinPointList_[WinPointList_.Count - 1].gameObject);
                    WinPointList_.RemoveAt(WinPointList_.Count - 1);
                }
            }

            WinPointList_ = new List<MiniGame09_WinPointBase>();

            for (int i = 0; i < cWINPOINT_MAX; ++i)
            {
                // Clones are parented to the grid with worldPositionStays false, so the layout
                // positions them; the template itself is never part of the list.
                WinPointList_.Add(Instantiate(_NowPointBase, _GridLayoutGroup.gameObject.transform, false));

                // 初期化処理
                WinPointList_[i].Init();
            }

            _NameText.text = Name_;
            _NameText.color = NameColor_;

            // The score restarts at zero, so the first AddPoint lights marker index 0.
            WinPoint_ = 0;
        }

        /// <summary>
        /// 加算処理
        /// </summary>
        public bool AddPoint()
        {
            // すでに勝利ポイントがセッティングされている上限を超えていたら
            if (WinPointList_.Count <= WinPoint_)
            {
                // return
                return false;
            }

            // 加算
            WinPoint_ += 1;

            // 表示
            UpdateView();

            // 勝利ポイントが設定されている上限に達したら
            if (WinPointList_.Count <= WinPoint_)
            {
                // return
                return true;
            }

            // return
            return false;
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        public void UpdateView()
        {
            // Guards the index below. For example, with five markers, WinPoint_ 3 lights index 2,
            // and a score above five would return here.
            if (WinPointList_.Count < WinPoint_)
            {
                return;
            }

            WinPointList_[WinPoint_ - 1].SetWin();
        }
    }
}
