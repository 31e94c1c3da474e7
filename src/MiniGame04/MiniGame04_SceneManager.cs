/*
 * Scene wrapper for minigame 4 that holds the stage contents; its initialize and uninitialize
 * coroutines each only log a message and yield one frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SelraRia;

namespace MiniGame04
{
/// <summary>
/// ゲームシーンクラス
/// </summary>
public class MiniGame04_SceneManager : SceneContentBase
{

	/*===============================================================
	 * SerializeField変数
	 *==============================================================*/

    [SerializeField,Header("GameStageContents")]
    private MiniGame04_GameStage _GameStageContents;

	/*===============================================================
	 * 制御関数
	 *==============================================================*/

    /// <summary>
	/// 初期化
	/// </summary>
	public override IEnumerator Initialize()
    {   
        Debug.Log( "ゲームシーン初期化" );

        // Yielding null ends the coroutine after one frame, so a caller waiting on it resumes on
        // the next frame.
        yield return( null );
    }

    /// <summary>
    /// 終了化
    /// </summary>
    protected override IEnumerator Uninitialize()
    {
        Debug.Log( "ゲームシーンの終了" );

        yield return( null );
    }
}
}
