using UnityEngine;

/// <summary>
/// デバッグデータの基底クラス (CommonDebugData)
/// </summary>
public class DebugData : MonoBehaviour
{
}

/// <summary>
/// シーンごとのデバッグデータの基底クラス (MiniGameNN_Debug)
/// </summary>
public class SceneDebugData : MonoBehaviour
{
}
