/*
 * Stores level rows grouped in sheets of Param entries. The game stage reads only sheets[0] and
 * indexes its list by level number, so the order of the rows decides which row a level index
 * selects.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MiniGame01
{
	public class MiniGame01_StageLevel : ScriptableObject
	{
		public List<Sheet> sheets = new List<Sheet>();

		[System.Serializable]
		public class Sheet
		{
			public string name = string.Empty;
			public List<Param> list = new List<Param>();
		}
		
		[System.Serializable]
		public class Param
		{
			public int Level_;											// レベル
			public float MoveSpeed_;									// 移動速度
			public int LaneValue_;										// 密度
			public int SettingBridgeParcent_;							// 橋がかかる確率
			public int ObstacleParcent_;								// 爆弾が発生する確率
			public int ItemParcent_;									// 守る武器が発生する確率
		}
	}

}
