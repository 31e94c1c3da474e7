using System.Collections.Generic;
using UnityEngine;

namespace MiniGame09
{
    /// <summary>
    /// ステージのキャラクタ表を扱うクラス
    /// </summary>
    public class MiniGame09_StageCharacterData : ScriptableObject
    {
        /// <summary>
        /// ステージデータリスト
        /// </summary>
        public List<LefyRightStageCharacter> CharactetrDataList_ = null;

        /// <summary>
        /// 左右のステージキャラクターテーブル
        /// </summary>
        [System.Serializable]
        public class LefyRightStageCharacter
        {
            /// <summary>
            /// 左右のキャラクタデータ
            /// </summary>
            public List<StageCharacterParam> LeftRightCharacterList_ = null;
        }

        /// <summary>
        /// ステージキャラクターテーブル
        /// </summary>
        [System.Serializable]
        public class StageCharacterParam
        {
            /// <summary>
            /// キャラクタID
            /// </summary>
            public int CharacterId_ = 0;

            /// <summary>
            /// キャラクタマテリアル
            /// </summary>
            public Material CharacterMaterial_ = default;

            /// <summary>
            /// キャラクタポジション
            /// </summary>
            public Common.CommonDefine.eDIR Position_ = Common.CommonDefine.eDIR.NONE;

            /// <summary>
            /// モデルの種類
            /// </summary>
            public Common.ModelObjectBase.eMODEL_TYPE ModelType_ = Common.ModelObjectBase.eMODEL_TYPE.NONE;

            /// <summary>
            /// キャラクター名
            /// </summary>
            public string CharacterName_ = string.Empty;

            /// <summary>
            /// キャラクターの名前の色
            /// </summary>
            public Color NameColor_ = Color.black;
        }
    }
}
