/*
 * Tuning values for MiniGame06 kept in one ScriptableObject asset and shared by reference among
 * the game control, the stage and the obstacle managers. The values are read at run time, never
 * written, so any change to the asset changes every scene that uses it. Some fields are combined
 * with per-level values; for example, the wave speed is FieldMoveSpeed times the level's
 * FieldSpeed_, plus WaveMoveSpeed.
 */
using UnityEngine;

namespace MiniGame06 {
    /// <summary>
    /// ミニゲーム全体で使用するパラメータ.
    /// </summary>
    public class MiniGame06Data : ScriptableObject {
        #region player
        /// <summary>
        /// NinStartPos is used on the first ninja spawn and NinStartPosEndless on each endless
        /// restart, both in MiniGame06_GameControl.
        /// </summary>
        [Header ( "プレイヤー設定" )]
        [Space]
        // プレイヤーの登場座標.
        public Vector3 PlShowPos;
        // プレイヤーのスタート座標.
        public Vector3 PlStartPos;
        // プレイヤーの移動移動距離.
        public float PlMoveDistance;
        // プレイヤーの移動間隔.
        public int PlMoveFrame;
        // プレイヤー移動位置.
        public float [ ] PlayerLinePos;
        // フィールド外に抜けた時の対応する時間.
        public float FieldOutTime;
        /// プレイヤーの最大HP値.
        public int HpMax;
        #endregion
        #region player
        [Header ( "曲者設定" )]
        [Space]
        // 曲者の登場座標.
        public Vector3 NinStartPos;
        // 曲者のエンドレスモードでの登場座標.
        public Vector3 NinStartPosEndless;
        // 曲者のスタート目標座標.
        public Vector3 NinStartTargetPos;
        // 曲者のライン移動速度.
        public float NinJumpSpeed;
        // プレイヤーに接近した時のZ値.
        public float NinNearZ;
        #endregion
        #region Field

        /// フィールド移動速度.
        [Header ( "フィールド設定" )]
        [Space]
        public float FieldMoveSpeed;

        /// <summary>
        /// フィールド移動量.
        /// </summary>
        public float FieldDistance;
        #endregion

        #region Line
        /// <summary>
        /// LineOutPos is the Z at which WaveManager counts a wave row as avoided and removes it.
        /// </summary>
        [Header ( "障害物ライン設定" )]
        [Space]
        // ゲーム上に存在しているステージの個数.
        public int LineObstMgrStartMax;

        // 各ライン間の距離.障害物ラインからもこの数値を参照する.
        public float LineObstSpace;
        // ステージ外に行くかの判定座標
        public float LineOutPos;
        #endregion

        #region Wave
        [Header ( "波設定" )]
        [Space]
        // ゲーム上に出る波の個数.
        public int WaveObstMgrStartMax;
        // 波の出る間隔
        public float WaveObstSpace;
        // 波の移動速度
        public float WaveMoveSpeed;
        #endregion

        #region Obstacle
        /// <summary>
        /// X coordinates for the left, centre and right lanes; ObstacleManager places each spawned
        /// piece at one of these, keeping its own Y and Z.
        /// </summary>
        [Header ( "障害物設定" )]
        [Space]
        public float ObstPosXL;
        public float ObstPosXC;
        public float ObstPosXR;
        #endregion
    }
}
