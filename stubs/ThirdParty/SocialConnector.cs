// Stand-in for SocialConnector (not the real plugin): the device's share sheet is not rebuilt, the share is logged and recorded.
using UnityEngine;

namespace SocialConnector
{
    public static class SocialConnector
    {
        /// <summary>The last Share call, for tests.</summary>
        internal static (string text, string url, string textureUrl) LastShare;

        public static void Share(string text, string url = null, string textureUrl = null)
        {
            LastShare = (text, url, textureUrl);
            Debug.Log("Share: " + text + " " + url);
        }
    }
}
