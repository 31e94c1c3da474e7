/*
 * Carries out the AssetBundleBase loading steps for one bundle. AssetDataLoad fetches the bundle
 * found under BundleName in the version list, with or without caching. AssetDataSetup then reads a
 * texture from the loader's temporary bundle and wraps it in TestLoadSprite_. The install and
 * initialize steps only yield.
 */
using System.Collections;
using System.Collections.Generic;
using GarroRen;
using UnityEngine;

public class TestAdsAssetBundle : AssetBundleBase
{
    //バンドルのファイル名
    public string BundleName = "testads";

    public Sprite TestLoadSprite_;

    public override IEnumerator AssetDataInstallLoad()
    {
        yield return null;
    }
    public override IEnumerator AssetDataInitialize()
    {
        Debug.Log("ロードを行う前処理");
        yield return null;
    }

    //ロード処理
    public override IEnumerator AssetDataLoad(bool isLocal)
    {
        Debug.Log("ロード処理");
        // The local path loads through NotCacheGetAsset with the URL and entry name. The other
        // path uses GetAsset with 0 as its second argument.
        if (isLocal)
        {
            Debug.Log("ローカルバージョン");
            //AssetBundleの中から対象のアセットを取得
            yield return AssetBundleLoader.Instance.NotCacheGetAsset(AssetBundleManager.Instance.GetAssetBundleVersion.DataListSearch(BundleName).GetURL(), AssetBundleManager.Instance.GetAssetBundleVersion.DataListSearch("testads")._Name);
        }
        else
        {
            Debug.Log("キャッシュバージョン");
            yield return StartCoroutine(AssetBundleLoader.Instance.GetAsset(AssetBundleManager.Instance.GetAssetBundleVersion.DataListSearch(BundleName).GetURL(), 0));
        }
    }

    //シーケンスの初期化
    public override IEnumerator AssetDataSetup()
    {
        // ----- 読み込まれたデータから自分のアセットデータに設定。ここだけゲーム特有で書き換えて下さい -----
        Texture2D t = (Texture2D)AssetBundleLoader.Instance.IsTempLoadAsset.LoadAsset("Ads_Test_01");
        // The sprite covers a 1024 × 450 region from the texture's bottom-left corner with its
        // pivot at that corner, so the texture must be at least that large.
        TestLoadSprite_ = Sprite.Create(t, new Rect(0, 0, 1024, 450), Vector2.zero);
        yield return null;
    }
}
