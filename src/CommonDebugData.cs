/*
 * Debug hooks: one logs a button label, and the other resets save data. The reset coroutine runs
 * the user-data InitSave, resets achievement save data and then saves the user data, in that
 * order.
 */
using System.Collections;

using UnityEngine;

/// <summary>
/// 共通デバッグデータ
/// </summary>
public class CommonDebugData : DebugData
{
  private Coroutine SaveInitCoroutine_ = null;
  public void DebugButton(string str)
  {
    Debug.Log("共通デバッグボタン " + str);
  }

  public void SaveDataInit()
  {
    // A request made while a reset is running is ignored; the handle is cleared when the coroutine
    // ends.
    if (SaveInitCoroutine_ == null)
    {
      SaveInitCoroutine_ = StartCoroutine(SaveDataInitCoroutine());
    }
  }
  /// <summary>
  /// セーブデータを初期化して、全ミッションを再度取得できるようにするコルーチン処理
  /// </summary>
  /// <returns></returns>
  private IEnumerator SaveDataInitCoroutine()
  {
    yield return StartCoroutine(Common.GameManager._Instance.GetUserDataManager.InitSave());

    Common.GameManager._Instance.getAchieveManager_.InitAchieveSaveData();
    yield return StartCoroutine(Common.GameManager._Instance.GetUserDataManager.SaveUd(Common.GameManager._Instance.GetUserDataManager.IsUserData));

    SaveInitCoroutine_ = null;
  }
}
