/*
 * Holds eight serializable on/off flags, edited in the Unity inspector under the given headers,
 * that choose which common screen parts to show. The class has no logic, so whatever reads it
 * decides what each flag does.
 */
namespace Common
{
  [System.Serializable]
  public class CommonSettingParameter
  {

    [UnityEngine.Header( "メインヘッダー" )]
    public bool _MainHeader;

    [UnityEngine.Header( "スコア表示" )]
    public bool _SubScore;

    [UnityEngine.Header( "タイム表示" )]
    public bool _SubTime;

    [UnityEngine.Header( "タイムゲージ表示" )]
    public bool _SubTimeGauge;

    [UnityEngine.Header( "広告表示" )]
    public bool _Ad;

    [UnityEngine.Header( "戻るボタン" )]
    public bool _BackButton;

    [UnityEngine.Header( "ポーズボタン" )]
    public bool _PauseButton;

    [UnityEngine.Header( "ステージ名画像" )]
    public bool _StageName;

  }
}
