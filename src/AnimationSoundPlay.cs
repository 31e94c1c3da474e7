using UnityEngine;

/// <summary>
/// アニメーションのSE再生用クラス
/// </summary>
public class AnimationSoundPlay : MonoBehaviour
{
    /// <summary>
    /// SE再生
    /// </summary>
    /// <param name="SeName_"></param>
    public void PlaySe(string SeName_)
    {
        // Called by name from animation events, so the method name and parameter type must stay as
        // they are.
        SelraRia.OBVIVEXSoundManager.Instance.PlaySe(SeName_);
    }
}
