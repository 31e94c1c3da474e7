using System.Collections;

using UnityEngine;

/// <summary>
/// Moves this object toward a target point, either at a fixed speed or over a fixed time, then
/// snaps it exactly onto the target and fires an optional callback.
/// </summary>
public class ConstantSpeedMove : MonoBehaviour
{
  [SerializeField, Header( "移動を停止させる目標座標との距離" )]
  private float StopTargetDistanse_ = 0.5f;

  private Coroutine TargetMoveCoroutine_;
  private float TargetDistance_ = 0.0f;
  public float getTargetDistance_ { get { return TargetDistance_; } }

  private bool MovePauseFlag_;

  System.Action CallBack_;

  /// <summary>
  /// 目標座標に移動する関数を呼ぶ
  /// </summary>
  /// <param name="TargetPosition_">目標座標</param>
  /// <param name="Speed_">移動速度</param>
  /// <param name="LookDir_">向くか</param>
  /// <param name="MoveYFlag_">Y軸方向に移動させるか</param>
  public void TargetMoveStart( Vector3 TargetPosition_, float Speed_, bool LookDir_ = true, bool MoveYFlag_ = true, System.Action SetCallback_ = null )
  {
    // Stopping first also clears the old callback, so a cancelled move never calls back.
    TargetMoveStop();
    MovePauseFlag_ = false;
    CallBack_ = SetCallback_;
    TargetMoveCoroutine_ = StartCoroutine( TargetMove( TargetPosition_, Speed_, LookDir_, MoveYFlag_ ) );
  }
  /// <summary>
  /// 強制移動処理を止める
  /// </summary>
  public void TargetMoveStop()
  {
    if ( TargetMoveCoroutine_ != null )
    {
      StopCoroutine( TargetMoveCoroutine_ );
      TargetMoveCoroutine_ = null;
      // The callback is dropped only when a move was running.
      CallBack_ = null;
    }
  }

  public void TargetMovePause()
  {
    if ( TargetMoveCoroutine_ != null )
    {
      // Toggles, so one call pauses and the next resumes; it does nothing when no move is running.
      MovePauseFlag_ = !MovePauseFlag_;
    }
  }

  /// <summary>
  /// 目標座標に移動するコルーチン
  /// </summary>
  /// <param name="TargetPosition_">目標座標</param>
  /// <param name="Speed_">移動するスピード</param>
  /// <param name="_LookDir_">方向を変えるか</param>
  /// <param name="_MoveY_">Y軸方向に移動させるか</param>
  /// <returns></returns>
  private IEnumerator TargetMove( Vector3 TargetPosition_, float Speed_, bool _LookDir_ = true, bool _MoveY_ = true )
  {
    Vector3 velocity = Vector3.zero;
    // 距離を初期化しておく
    TargetDistance_ = 0;
    do
    {
      if ( MovePauseFlag_ == false )
      {
        // Direction is taken again each frame, so a target the object moves past gets turned back
        // toward.
        var Dir_ = ( TargetPosition_ - transform.position ).normalized;

        // 目標座標を向く
        if ( _LookDir_ )
        {
          // Only the horizontal part is used, so the object turns around the vertical axis without
          // tilting.
          this.transform.LookAt( this.transform.position + new Vector3( Dir_.x, 0, Dir_.z ) );
        }

        // 自分の向きと角度からベロシティを求める
        velocity = new Vector3( (Dir_.x * Speed_), (Dir_.y * Speed_), (Dir_.z * Speed_) );

        // Y軸を移動するかどうか
        if ( !_MoveY_ )
        {
          // Y軸の移動を無視
          velocity.y = 0.0f;
        }

        // 移動処理
        gameObject.transform.position += velocity * Time.deltaTime;

        // If the distance grew since last frame the object has passed the target, so it stops and
        // snaps there rather than swinging back and forth.
        if ( Vector3.Distance( TargetPosition_, this.transform.position ) > TargetDistance_ && TargetDistance_ != 0 )
          break;

        // 距離を計算しておく
        TargetDistance_ = Vector3.Distance( TargetPosition_, this.transform.position );
      }
      // While paused the distance is kept, so the loop cannot end during a pause.
      yield return null;
    }
    while ( TargetDistance_ > StopTargetDistanse_ );

    // 目標座標へを代入しておく
    this.transform.position = TargetPosition_;

    // Cleared before the callback, so the callback can start a new move.
    TargetMoveCoroutine_ = null;
    if ( CallBack_ != null )
    {
      CallBack_();
    }
  } //private IEnumerator TargetMove( Vector3 TargetPosition_, float Speed_, bool LookDir_, bool MoveY_ )

  public void TargetMoveForTimeStart( Vector3 TargetPosition_, float Time_, bool LookDir_ = true, bool MoveY = true, System.Action SetCallback_ = null )
  {
    TargetMoveStop();
    MovePauseFlag_ = false;
    CallBack_ = SetCallback_;
    // A zero time finishes inside StartCoroutine, and its callback may already have started the
    // next move, so only a move still running keeps the handle.
    Coroutine MoveCoroutine_ = StartCoroutine( TargetMoveForTime( TargetPosition_, Time_, LookDir_, MoveY ) );
    if ( Time_ > 0.0f )
    {
      TargetMoveCoroutine_ = MoveCoroutine_;
    }
  }

  /// <summary>
  /// 指定した時間だけ移動させて、指定した座標に代入させる
  /// </summary>
  /// <param name="TargetPosition_">目標座標</param>
  /// <param name="Time_">移動にかかる時間</param>
  /// <param name="_LookDir_">向きこ向きを変更するか</param>
  /// <param name="_MoveY_">Y座標を移動させるか</param>
  /// <returns></returns>
  private IEnumerator TargetMoveForTime( Vector3 TargetPosition_, float Time_, bool _LookDir_ = true, bool _MoveY_ = true )
  {
    // Zero or negative time places the object at once and still calls back.
    if ( Time_ <= 0.0f )
    {
      gameObject.transform.position = TargetPosition_;
      TargetMoveCoroutine_ = null;
      if ( CallBack_ != null )
      {
        CallBack_();
      }
      yield break;
    }
    // コルーチンが開始された時間を記録
    float startTime = Time.timeSinceLevelLoad;

    // 経過時間
    float diff = 0.0f;

    // 始まりの座標を保存しておく（Lerpで使用）
    Vector3 startPosition = gameObject.transform.position;
    // Ends only on elapsed time, so the move lasts Time_ seconds of unpaused time whatever the
    // distance.
    while ( true )
    {
      if ( MovePauseFlag_ == false )
      {
        // 変えた時間を取得
        diff += Time.deltaTime;

        // 目標時間を超えた場合はループ脱出（位置を補正しておく）
        if ( diff > Time_ )
        {
          // 目標座標へ代入しておく
          gameObject.transform.position = TargetPosition_;
          break;
        }

        // 総時間目標から今の時間を割ることで0~1内の値を作成
        float rate = diff / Time_;

        // Y軸を移動しないオプションを使用する場合のために、Y座標を記録しておく
        Vector3 fixedPosY = transform.position;

        // 移動処理
        gameObject.transform.position = Vector3.Lerp( startPosition, TargetPosition_, rate );

        // Y座標移動しないオプションが有効の場合
        if ( _MoveY_ == false )
        {
          // Y座標は固定させる
          gameObject.transform.position = new Vector3( gameObject.transform.position.x, fixedPosY.y, gameObject.transform.position.z );
        }

        if ( _LookDir_ )
        {
          // 目標座標へ振り返る
          gameObject.transform.LookAt( TargetPosition_ );
        }
      }
      else
      {
        // Only paused frames are skipped; diff is not advanced, so a pause does not shorten the
        // move.
        startTime += Time.deltaTime;
      }
      yield return null;
    }
    TargetMoveCoroutine_ = null;
    if ( CallBack_ != null )
    {
      CallBack_();
    }
  } //private IEnumerator TargetMoveForTime( Vector3 TargetPosition_, float Time_, bool _LookDir_, bool _MoveY_ )
}
