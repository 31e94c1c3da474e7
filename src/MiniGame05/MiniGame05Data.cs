/*
 * Holds the tuning values for minigame 05 as a ScriptableObject asset, edited in the Inspector
 * under the Japanese headers; of these fields, the game main reads _NextThrowVegetableWait as the
 * pause between rounds.
 */
using UnityEngine;

namespace MiniGame05
{
    /// <summary>
    /// ミニゲーム05データ
    /// </summary>
    public class MiniGame05Data : ScriptableObject
    {
        [Header("タッチオブジェクト設定"), Space]
        [Header("初期生成タッチオブジェクトの数")]
        public int _FirstCreateTouchObject = 0;

        [Header("キャラクター設定"), Space]
        [Header("プレイヤーの最大HP")]
        public int _PlayerHpMax = 0;
        [Header("プレイヤーの表示位置")]
        public Vector3 _PlayerPosition = Vector3.zero;
        [Header("師匠の表示位置")]
        public Vector3 _MasterPosition = Vector3.zero;

        [Header("野菜の設定"), Space]
        [Header("次の野菜を投げるまでの待機時間")]
        public float _NextThrowVegetableWait = 0;
        [Header("野菜を投げる目標座標")]
        public Vector3 _ThorwTargetPosition = Vector3.zero;
        [Header("野菜を投げる角度")]
        public float _ThorwDir = 0;
        [Header("投げられた野菜の加速度")]
        public float _ThorwAccel = 0;
        [Header("ぶつかった野菜の落下速度")]
        public float _StrikeFallSpeed = 0;
        [Header("ぶつかった野菜の揺れ幅")]
        public Vector3 _StrikeShakeVal = Vector3.zero;
        [Header("ぶつかった野菜の揺れる時間")]
        public float _StrikeShakeTime = 0;
        [Header("ぶつかった野菜の落下時間")]
        public float _StrikeFallTime = 0;

        [Header("その他の設定"), Space]
        [Header("パーティクルの種類数")]
        public int _ParticleTypeVal = 0;
    }
}
