/*
 * Flattens one sheet of the assigned stage asset into a single block-type list, row by row, with
 * five entries per row in Line1 to Line5 order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame02
{
    public class MiniGame02_StageDataManager : MonoBehaviour
    {
        /// <summary>
        /// 表示ステージのScriviptableObject_StageDataへのアクセス
        /// </summary>
        [SerializeField, Header("StageDataのScriptableObject")]
        MiniGame02_StageData _StageData;

        /// <summary>
        /// ステージの情報を取得
        /// </summary>
        /// <param name="ListNum_">リスト番号</param>
        /// <returns>ブロック情報リスト</returns>
        public List<BlockBase.eBLOCK_TYPE> GetStageBlockInfo(int ListNum_)
        {
            // An index at or beyond the sheet count gives null instead of a list, so callers must
            // check for null.
            if (_StageData.sheets.Count <= ListNum_)
                return null;

            List<BlockBase.eBLOCK_TYPE> List_Return = new List<BlockBase.eBLOCK_TYPE>();

            for (int i = 0; _StageData.sheets[ListNum_].list.Count > i; ++i)
            {
                // The int-to-enum cast does no range check. Example: a sheet with 3 rows gives 15
                // entries, and row i's Line3 lands at index i*5+2.
                List_Return.Add((BlockBase.eBLOCK_TYPE)_StageData.sheets[ListNum_].list[i].Line1);
                List_Return.Add((BlockBase.eBLOCK_TYPE)_StageData.sheets[ListNum_].list[i].Line2);
                List_Return.Add((BlockBase.eBLOCK_TYPE)_StageData.sheets[ListNum_].list[i].Line3);
                List_Return.Add((BlockBase.eBLOCK_TYPE)_StageData.sheets[ListNum_].list[i].Line4);
                List_Return.Add((BlockBase.eBLOCK_TYPE)_StageData.sheets[ListNum_].list[i].Line5);
            }

            return List_Return;
        }
    }
}
