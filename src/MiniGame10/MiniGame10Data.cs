/*
 * Tuning values for MiniGame10 kept as a ScriptableObject asset and read by FieldManager and
 * MakibishiObject.
 */
using UnityEngine;

namespace MiniGame10
{
	public class MiniGame10Data : ScriptableObject
	{
		[HeaderAttribute( "Header設定" )]
		public float _KnockOutCountPositionX;           //ダウン時カウント表示X
		[Space]
		[HeaderAttribute( "フィールド設定" )]
		public float FieldDistance;                     //フィールド間の距離
		public float FieldMoveSpeed;                    //フィールドの移動スピード
		/// <summary>
		/// FieldManager uses this as a loop bound, so a fractional value rounds up: 5.5 gives six
		/// starting tiles.
		/// </summary>
		public float FieldStartVal;                     //初期数とプレイヤースタート位置の調整
		/// <summary>
		/// The front tile is destroyed once its z reaches this value; tiles move toward +z.
		/// </summary>
		public float FieldOutPos;                       //フィールドの移動位置

		[Space]
		[HeaderAttribute( "プレイヤー設定" )]
		public int PlayerNum;                           //全プレイヤーの数

		public Vector3[] PlayerStartPos;                //各プレイヤースタート位置

		public float PlayerGoalMoveDistance;            //ゴール時のプレイヤーの移動距離Z
		public float PlayerFirstMoveTime;               //初期位置に戻ったプレイヤーが移動が開始する前の猶予時間

		[Space]
		[HeaderAttribute( "障害物ライン設定" )]
		public float LineOutPos;                        //ラインの移動位置
		public float LineObstSpace;                     //障害物ラインの間隔
		public int LineObstMgrStartMax;                 //障害物ラインの最初から絶対生成する数

		[Space]
		[HeaderAttribute( "障害物設定" )]
		public float ObstPosXL;                         //障害物Left   X
		public float ObstPosXC;                         //障害物Center X
		public float ObstPosXR;                         //障害物Right  X

		[Space]
		[HeaderAttribute( "マキビシ設定" )]
		public float FallPositionZ;                     //Makibishiが落ちる位置
		public float FallSpeed;                         //Makibishiが落ちるスピード

		[Space]
		[HeaderAttribute( "スコア設定" )]
		public int ObstScore;                           //障害物にあたって入るスコア
		public int DoorScore;                           //扉を開けたとき入るスコア
	}
}
