using System.Collections.Generic;
using UnityEngine;

namespace MiniGame08
{
    public class Minigame08_CharacterLine : MonoBehaviour
    {
        /// <summary>
        /// 登場ライン(左)
        /// </summary>
        [SerializeField, Header("左ライン")]
        private GameObject _LeftLine;

        /// <summary>
        /// 登場ライン(中央)
        /// </summary>
        [SerializeField, Header("中央ライン")]
        private GameObject _CenterLine;

        /// <summary>
        /// 登場ライン(右)
        /// </summary>
        [SerializeField, Header("右ライン")]
        private GameObject _RightLine;

        /// <summary>
        /// ラインのポジションの文字列
        /// </summary>
        public enum eLINE_TYPE
        {
            /// <summary>
            /// 左
            /// </summary>
            LEFT = 0,

            /// <summary>
            /// 中央
            /// </summary>
            CENTER,

            /// <summary>
            /// 右
            /// </summary>
            RIGHT,

            /// <summary>
            /// 最大数
            /// </summary>
            ENUM_MAX,

            /// <summary>
            /// なし
            /// </summary>
            NONE =-1,
        };

        /// <summary>
        /// ポジションによってラインを格納するDictionary
        /// </summary>
        Dictionary<eLINE_TYPE, GameObject> LineDictionary_;
        public Dictionary<eLINE_TYPE, GameObject> getLineDictionary_ { get { return LineDictionary_; } }

        private void Start()
        {
            // Built in Start, so GetLinePosition or RandamLine called before this object's Start
            // finds a null dictionary.
            LineDictionary_ = new Dictionary<eLINE_TYPE, GameObject>();
            LineDictionary_.Add(eLINE_TYPE.LEFT, _LeftLine);
            LineDictionary_.Add(eLINE_TYPE.CENTER, _CenterLine);
            LineDictionary_.Add(eLINE_TYPE.RIGHT, _RightLine);
        }

        /// <summary>
        /// ラインのポジション情報を取得
        /// </summary>
        /// <param name="LineDir_">ラインタイプ</param>
        /// <returns>ライン上の登場位置</returns>
        public Vector3 GetLinePosition(eLINE_TYPE LineDir_)
        {
            // Only LEFT, CENTER and RIGHT are keys; NONE or ENUM_MAX throws KeyNotFoundException.
            return LineDictionary_[LineDir_].transform.position;
        }

        /// <summary>
        /// ラインをランダムに抽選し取得
        /// </summary>
        /// <returns>ライン上の登場位置</returns>
        public Vector3 RandamLine()
        {
            // The int overload of Random.Range excludes its upper bound, so LineNum is 0, 1 or 2 and
            // NONE is never drawn.
            int LineNum = Random.Range(0, (int)eLINE_TYPE.ENUM_MAX);
            return LineDictionary_[(eLINE_TYPE)LineNum].transform.position;
        }
    }
}
