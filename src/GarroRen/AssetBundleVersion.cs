namespace GarroRen
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;

    using Common;

    using UnityEngine;

    public class AssetBundleVersion : MonoBehaviour
    {
        const string cLIST_DOWNLOAD_URL = "https://assets.example/AssetBundleList.csv";

        private Dictionary<int,AssetBundleData> _ServerAssetBundleDataDic = new Dictionary<int, AssetBundleData>();

        public Dictionary<int, AssetBundleData> GetServerAssetBundleDataDic { get { return _ServerAssetBundleDataDic; } }

        /// <summary>
        /// サーバー上からcsvを読み込み、AssetBundleDataのリストを作成
        /// </summary>
        public IEnumerator LoadAssetBundleData()
        {
            _ServerAssetBundleDataDic = new Dictionary<int, AssetBundleData>();
            WWW www = new WWW(cLIST_DOWNLOAD_URL);
            yield return www;
            // A failed download reads no list, so its error text is not parsed as rows.
            if (www.error != null)
            {
                Debug.Log("エラー:" + cLIST_DOWNLOAD_URL);
                www.Dispose();
                yield break;
            }
            string csvText = www.text;
            www.Dispose();
            StringReader sr = new StringReader(csvText);
            bool firstFlg = true;
            while (sr.Peek() > -1)
            {
                string line = sr.ReadLine();
                string[] columns = line.Split(',');
                //1行目は説明なので入れない
                if (firstFlg == false)
                {
                    Debug.Log("数値読み込み");
                    AssetBundleData abd = new AssetBundleData();
                    Debug.Log(columns[0]);
                    abd._ID = int.Parse(columns[0]);
                    abd._Name = columns[1];
                    abd._Version = int.Parse(columns[2]);
                    Debug.Log("バージョン" + abd._Version);
                    abd._AndroidURL = columns[3];
                    abd._iOSURL = columns[4];
                    _ServerAssetBundleDataDic.Add(abd._ID, abd);
                }
                else
                {
                    firstFlg = false;
                }
            }
        }

        /// <summary>
        /// 現在の抽出されたデータの中で未所持分・更新分をリストにして返す
        /// </summary>
        public List<AssetBundleData> AllDataCheck()
        {
            List<AssetBundleData> assetBundleDataList = new List<AssetBundleData>();
            //==================================
            //   CSVから読み込んだリストの中で所持していないデータはすべて入れる
            //   また、アセットバンドルのバージョンが新しかったら入れる
            foreach (KeyValuePair<int, AssetBundleData> abd in _ServerAssetBundleDataDic)
            {
                //====
                // 読み込んだものに無かったら追加
                //====
                if (GameManager._Instance.GetUserDataManager.IsUserData._AssetBundleDataDic.ContainsKey(abd.Key) == false)
                {
                    assetBundleDataList.Add(abd.Value);
                }
                //=====
                // 同じものの場合バージョンを検証しバージョンが新しかったら追加する
                //=====
                else
                {
                    if (GameManager._Instance.GetUserDataManager.IsUserData._AssetBundleDataDic[abd.Key]._Version < abd.Value._Version)
                    {
                        assetBundleDataList.Add(abd.Value);
                    }
                }
            }
            return assetBundleDataList;
        }

        /// <summary>
        /// 該当の名前をキーに持つAssetBundleDataを全検索する
        /// </summary>
        public AssetBundleData DataListSearch( string name)
        {
            foreach (KeyValuePair<int, AssetBundleData> abd in _ServerAssetBundleDataDic)
            {
                if (abd.Value._Name == name)
                {
                    return abd.Value;
                }
            }
            return null;
        }

    }

    /// <summary>
    /// アセットバンドルのURLを管理するクラス
    /// 各変数名はデータベース上の表記と合わせる
    /// </summary>
    [System.Serializable]
    public class AssetBundleData
    {
        public int _ID;
        public string _Name;
        public int _Version;
        public string _AndroidURL;
        public string _iOSURL;

        public string GetURL()
        {
#if UNITY_IOS
            return _iOSURL;
#else
            return _AndroidURL;
#endif
        }
    }
}
