/*
 * Asset holding achievement master data as sheets of rows. AchieveManager reads only the first
 * sheet, indexes its rows by achievement ID, and splits each row's TargetValue_ at commas into one
 * target per rank.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 実績マスターデータ
/// </summary>
public class MiniGame_AchieveData : ScriptableObject
{
    /// <summary>
    /// シートのリスト
    /// </summary>
    public List<Sheet> sheets = new List<Sheet>();

    /// <summary>
    /// シート
    /// </summary>
    [System.Serializable]
    public class Sheet
    {
        public string name = string.Empty;
        public List<Param> list = new List<Param>();
    }

    /// <summary>
    /// 実績1件分のデータ
    /// </summary>
    [System.Serializable]
    public class Param
    {
        public int AchieveId_;
        public string TargetValue_;
        public string TargetText_;
        public string TextFormat_;
        public string AchieveText_;
        public string ScoreText_;
    }
}
