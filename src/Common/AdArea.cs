/*
 * Fills an ad banner and its button with images downloaded over the network, and falls back to
 * error textures when there is no connection or a download fails. AdSetting shows or hides the
 * area and starts one download coroutine for each image not yet fetched. Each coroutine sets its
 * flag when it starts, so repeat calls don't start a second download. It clears the flag on
 * failure, so the next AdSetting tries again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Common
{
    /// <summary>
    /// 広告エリア
    /// </summary>
    public class AdArea : MonoBehaviour
    {
        /// <summary>
        /// 広告の画像
        /// </summary>
        [SerializeField]
        [Header("広告の画像RawImage")]
        private RawImage _AdRawImage;

        /// <summary>
        /// 広告のボタン画像
        /// </summary>
        [SerializeField]
        [Header("広告のボタン画像RawImage")]
        private RawImage _AdButtonRawImage;

        /// <summary>
        /// 取得できなかった時のバナー画像
        /// </summary>
        [SerializeField]
        [Header("エラー時のバナー画像")]
        private Texture2D _ErrorBanner;

        /// <summary>
        /// 取得できなかった時のボタン画像
        /// </summary>
        [SerializeField]
        [Header("エラー時のボタン画像")]
        private Texture2D _ErrorButton;

        /// <summary>
        /// バナー画像を取得済みか
        /// </summary>
        private bool BannerGetFlag_;

        /// <summary>
        /// ボタン画像を取得済みか
        /// </summary>
        private bool ButtonGetFlag_;

        /// <summary>
        /// 広告の設定
        /// </summary>
        /// <param name="ad">広告を表示するか</param>
        /// <returns></returns>
        public IEnumerator AdSetting(bool ad)
        {
            // Only visibility depends on ad; the network checks and downloads below run either
            // way.
            gameObject.SetActive(ad);
            yield return null;

            //通信できない場合はエラー画像を表示する
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                if (!BannerGetFlag_)
                {
                    _AdRawImage.texture = _ErrorBanner;
                    _AdRawImage.SetNativeSize();
                }
                if (!ButtonGetFlag_)
                {
                    _AdButtonRawImage.texture = _ErrorButton;
                    _AdButtonRawImage.SetNativeSize();
                }
                // Offline, no download is started; images already fetched are kept and the rest
                // show the error textures.
                yield break;
            }

            if (!BannerGetFlag_)
            {
                // The downloads run on PauseManager's instance rather than on this component, so
                // they are not stopped when this area's object is deactivated.
                PauseManager._Instance.StartCoroutine(GetBanner());
            }
            if (!ButtonGetFlag_)
            {
                PauseManager._Instance.StartCoroutine(GetBannerButton());
            }
        }

        /// <summary>
        /// バナー画像の取得
        /// </summary>
        /// <returns></returns>
        private IEnumerator GetBanner()
        {
            // Set before the request starts, so overlapping AdSetting calls don't start a second
            // banner download.
            BannerGetFlag_ = true;
            WWW www = new WWW("https://ads.example/appdoc/minigame/banner_bg.png");
            while (!www.isDone)
            {
                // Losing the connection mid-download drops the request, shows the error banner and
                // clears the flag for a later retry.
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    _AdRawImage.texture = _ErrorBanner;
                    _AdRawImage.SetNativeSize();
                    BannerGetFlag_ = false;
                    www.Dispose();
                    yield break;
                }
                yield return null;
            }
            // A request that ends in an error also shows the error banner and clears the flag.
            bool ErrorFlag_ = !string.IsNullOrEmpty(www.error);
            _AdRawImage.texture = ErrorFlag_ ? _ErrorBanner : www.textureNonReadable;
            _AdRawImage.SetNativeSize();
            BannerGetFlag_ = !ErrorFlag_;
            www.Dispose();
        }

        /// <summary>
        /// バナーのボタン画像の取得
        /// </summary>
        /// <returns></returns>
        private IEnumerator GetBannerButton()
        {
            ButtonGetFlag_ = true;
            WWW www = new WWW("https://ads.example/appdoc/minigame/banner_bt.png");
            while (!www.isDone)
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    _AdButtonRawImage.texture = _ErrorButton;
                    _AdButtonRawImage.SetNativeSize();
                    ButtonGetFlag_ = false;
                    www.Dispose();
                    yield break;
                }
                yield return null;
            }
            // Error handling matches the banner: an error shows the error button image and leaves
            // the flag clear, so a later call retries.
            bool ErrorFlag_ = !string.IsNullOrEmpty(www.error);
            _AdButtonRawImage.texture = ErrorFlag_ ? _ErrorButton : www.textureNonReadable;
            _AdButtonRawImage.SetNativeSize();
            ButtonGetFlag_ = !ErrorFlag_;
            www.Dispose();
        }

        /// <summary>
        /// 広告のサイトを開く
        /// </summary>
        public void JumpWebSite()
        {
            Application.OpenURL("https://www.sword-museum.example/?ref=app_minigame");
        }

        /// <summary>
        /// キャッシュを全て消去する
        /// </summary>
        public void CashAllClearButton()
        {
            // Clears Unity's cached downloads and then the asset bundles stored locally through
            // the asset bundle manager.
            Caching.CleanCache();
            GarroRen.AssetBundleManager.Instance.AssetBundleLocalAllClear();
        }
    }
}
