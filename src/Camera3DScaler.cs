/*
 * Shrinks the 3D camera's pixel rectangle once at start so that its aspect ratio matches a named
 * UI contents area, centred vertically in the original rectangle. Start finds both UI areas by
 * object name before resizing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 3DCameraをアスペクト比にあったサイズにする
/// </summary>
public class Camera3DScaler : MonoBehaviour
{
    [SerializeField]
    private Camera _Camera3D;

    [SerializeField]
    private string _ScreenAreaName;
    private RectTransform _ScreenAreaRT;

    [SerializeField]
    private string _ContentsAreaName;
    private RectTransform _ContentsAreaRT;

    private Rect currentCameraRect;

    void Start()
    {
        if (_ScreenAreaRT == null)
        {
            _ScreenAreaRT = GameObject.Find(_ScreenAreaName).GetComponent<RectTransform>();
        }
        if (_ContentsAreaRT == null)
        {
            _ContentsAreaRT = GameObject.Find(_ContentsAreaName).GetComponent<RectTransform>();
        }
        if (_ScreenAreaRT != null && _ContentsAreaRT != null)
        {
            SetCameraPixelRect();
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// 3DCameraの表示範囲を設定
    /// </summary>
    private void SetCameraPixelRect()
    {
        var newRect = _Camera3D.pixelRect;
        // currentCameraRect starts as an empty Rect, so the first call resizes unless the camera
        // rect is itself empty.
        if (currentCameraRect != newRect)
        {
            currentCameraRect = newRect;

            float h = newRect.height;
            float ratio = _ContentsAreaRT.rect.height / _ContentsAreaRT.rect.width;

            float resizeHeight = newRect.width * ratio;
            // Example: a 1080x2400 camera rect and a 1080x1920 contents area give a ratio of 1.78,
            // resizeHeight 1920 and y = (2400 - 1920) / 2 = 240.
            float y = (h - resizeHeight) / 2;
            // On devices whose model name contains iPad, the camera rect is left as it is and the
            // skip is only logged.
            if (SystemInfo.deviceModel.Contains("iPad"))
            {
                Debug.Log("SKIP resize Camera3D.pixcelRect");
            }
            else
            {
                _Camera3D.pixelRect = new Rect(newRect.x, y, newRect.width, resizeHeight);
                Debug.LogFormat("Resize Camera3D rect: {0} => {1}", newRect, _Camera3D.pixelRect);
            }
        }
    }
}
