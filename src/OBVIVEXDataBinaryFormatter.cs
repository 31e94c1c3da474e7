using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;

/// <summary>
/// データをバイナリで保存、読み込みするクラス
/// Files are Application.persistentDataPath/Directory_ + FileName_ (the file name starts with
/// "/"), written with BinaryFormatter, so the saved type must be [Serializable].
/// </summary>
public static class OBVIVEXDataBinaryFormatter
{
    private static string GetPath(string Directory_, string FileName_)
    {
        return Path.Combine(Application.persistentDataPath, Directory_) + FileName_;
    }

    /// <summary>
    /// 保存 (the directory is created when missing)
    /// </summary>
    public static void Save<T>(string Directory_, string FileName_, T Data_)
    {
        Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, Directory_));
        using (FileStream Stream_ = File.Create(GetPath(Directory_, FileName_)))
        {
            new BinaryFormatter().Serialize(Stream_, Data_);
        }
    }

    /// <summary>
    /// 読み込み
    /// </summary>
    /// <param name="Default_">ファイルがない、または読めない時に返す値</param>
    public static T Load<T>(string Directory_, string FileName_, T Default_)
    {
        if (!CheckFile(Directory_, FileName_))
        {
            return Default_;
        }
        try
        {
            using (FileStream Stream_ = File.OpenRead(GetPath(Directory_, FileName_)))
            {
                return (T)new BinaryFormatter().Deserialize(Stream_);
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("セーブデータを読み込めません: " + e.Message);
            return Default_;
        }
    }

    /// <summary>
    /// ファイルがあるか
    /// </summary>
    public static bool CheckFile(string Directory_, string FileName_)
    {
        return File.Exists(GetPath(Directory_, FileName_));
    }
}
