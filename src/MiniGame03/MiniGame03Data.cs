/*
 * Holds the mini game's tuning values as an asset that is edited in the Inspector. The Header
 * attributes group the fields into player, enemy and special attack sections. The special attack
 * manager reads the gauge size, blackout time, blackout grey level, flash out time and after time
 * from it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame03
{
    public class MiniGame03Data : ScriptableObject
    {

        [Header("プレイヤー設定")]
        [Space]

        [Header("プレイヤーの最大HP")]
        public int _PlayerHpMax;

        [Header("プレイヤーの攻撃後の待ち時間")]
        public float _PlayerAtackAfterWait;

        [Header("無敵時間")]
        public float _InvincibleTime;

        [Header("敵設定")]
        [Space]

        [Header("撤退時の敵の速度倍率")]
        public float _RemoveSpeed;

        [Header("敵の出現位置の距離")]
        public float _EnemyShowDistance;

        [Header("敵の攻撃する距離")]
        public float _EnemyAtackDistance;

        [Header("敵の移動速度リスト")]
        public List<float> _EnemySpeedList;

        [Header("敵のHP最大値")]
        public int _EnemyHp;

        [Header("素早い敵の出現角度範囲リスト")]
        public List<ShowDirLimit> _RapidEnemyShowDirList;

        [Header("最初の敵の出現角度範囲")]
        public ShowDirLimit _FirstEnemyShowDir;

        /// <summary>
        /// _SpecialGaugeMax is the number of points AddSpecialPoint must count before the special
        /// attack button unlocks.
        /// </summary>
        [Header("必殺技設定")]
        [Space]

        [Header("必殺技に必要な討伐数")]
        public int _SpecialGaugeMax;

        [Header("溜めエフェクト登場までの時間割合")]
        public float _ShowChargeEfectWaitParcent;

        /// <summary>
        /// This time divides the elapsed time in BackgroundFade. The colour field below is one grey
        /// level that is written to R, G and B alike.
        /// </summary>
        [Header("必殺技の背景暗転時間")]
        public float _SpecialBlackOutTime;
        
        //　ただ黒くすると画面の見え方的にあってないかなって思ったのでこれです。
        [Header("必殺技の背景暗転RGB")]
        public float _SpecialBlackOutColor;


        [Header("必殺技発動のフラッシュアウト時間")]
        public float _SpecialFlashOutTime;

        [Header("必殺技発動後の待機時間")]

        public float _SpecialAtackAfterTime;
    }

    /// <summary>
    /// Serializable, so each entry appears in the Inspector as a nested pair of low and high angle
    /// values.
    /// </summary>
    [System.Serializable]
    /// <summary>
    /// 出現角度の上限下限表
    /// </summary>
    public class ShowDirLimit
    {
        public int ShowDirLow_;         // 出現角度下限
        public int ShowDirMax_;         // 出現角度上限
    }
}
