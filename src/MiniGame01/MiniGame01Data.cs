/*
 * Holds the minigame's tuning values as a ScriptableObject asset edited in the inspector. The
 * player code reads its start position, start move time, move speed and the three lane x positions
 * from it.
 */
using UnityEngine;

namespace MiniGame01
{
	/// <summary>
	/// 	ミニゲーム用データ
	/// </summary>
	public class MiniGame01Data : ScriptableObject
	{
		[Header("カメラ設定")]
		public int CameraMoveSpeed;
		public int FirstCameraPositionPlus;
		public Vector3 CountDownPosition_;
		[Space][Header("フィールド設定")]
		public float FieldDistance_Load;
		public float FieldDistance_House;
		public float FieldMoveSpeed;
		public float FieldOutPos;
		/// <summary>
		/// A move toward the left lane increases x, so the player code expects FieldLaneLPos &gt;
		/// FieldLaneCPos &gt; FieldLaneRPos.
		/// </summary>
		public float FieldLaneLPos;
		public float FieldLaneCPos;
		public float FieldLaneRPos;
		public int FieldBombRate;
		public int FieldShildRate;
		public int FirstFieldNothingLane;
		[Space][Header("プレイヤー設定")]
		public float PlayerMoveSpeed;
		public float PlayerFirstPositionZ;
		public float PlayerFirstMoveTime;
		public float EndlessModePlayerStartTime_;
		[Space][Header("障害物設定")]
		public float ObstPosXL;
		public float ObstPosXC;
		public float ObstPosXR;
		public int ObstCreateInterval;
		public int ObstCheckTmpBridge;

	}

}
