/*
 * Drives one arrow through its states. Init reactivates and repositions it, and ArrowIn moves it
 * to the wait position and sets WAIT on arrival. ArrowPull moves it back and sets PULL_END.
 * ArrowMoveStart's coroutine waits for PULL_END, then flies the arrow forward as SHOT until time
 * runs out, it leaves the screen or its state changes, spinning after a delay. ReflectArrow turns
 * it around instead. Both paths end in EndArrowMove, which hands the id back to the manager and
 * deactivates the arrow. MoveCoroutine_ is shared between these paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame04
{
    /// <summary>
    /// 矢の処理
    /// </summary>
    public class MiniGame04_ArrowBase : MonoBehaviour
    {

        [SerializeField]
        [Header("MiniGame04Data")]
        private MiniGame04Data _MiniGameData;

        [SerializeField]
        [Header("Collider")]
        private Collider _Collider;

        [SerializeField]
        [Header("等速移動クラス")]
        private ConstantSpeedMove _ConstantSpeedMove;

        [SerializeField]
        [Header("点滅クラス")]
        private Common.ModelFlash _ModelFlash;

       
        /// <summary>
        /// 矢のステータス
        /// </summary>
        public enum eArrowState
        {
            IN,             // 登場時
            WAIT,           // 待機時
            PULL,           // 引っ張り中
            PULL_END,       // 引っ張り終了
            SHOT,           // 発射
            REFLECT,        // 反射
            NONE = -1
        }

        /// <summary>
        /// 矢の状態
        /// </summary>
        private eArrowState ArrowState_ = eArrowState.NONE;

        /// <summary>
        /// 矢のステータスを返す
        /// </summary>
        public eArrowState getArrowState_
        {
            get
            {

                return ArrowState_;
            }
        }

         /// <summary>
        /// 矢のId
        /// </summary>
        private int ArrowId_;

        /// <summary>
        /// 矢のIdの情報を返す
        /// </summary>
        public int isArrowId_
        {
            get
            {

                return ArrowId_;
            }
            set
            {

                ArrowId_ = value;
            }
        }

        /// <summary>
        /// Handle of the running ArrowMove. Init, ReflectArrow and EndArrowMove stop it and clear
        /// it.
        /// </summary>
        private Coroutine MoveCoroutine_;

        /// <summary>
        /// 矢の管理クラス
        /// </summary>
        private MiniGame04_ArrowManager ArrowManager_;

        /// <summary>
        /// 矢の回転時の現在矢の減速度
        /// </summary>
        private float RotationSpeed_;

        /// <summary>
        /// 矢の移動
        /// </summary>
        public void Init( MiniGame04_ArrowManager SetArrowManager_ )
        {

           
            // Re-enabled here because ReflectArrow turns the collider off.
            _Collider.enabled = true;

            ArrowManager_ = SetArrowManager_;

            // 移動処理が途中なら止める
            if( MoveCoroutine_ != null )
            {

                StopCoroutine( MoveCoroutine_ );
                MoveCoroutine_ = null;
            }

            // Reactivated before repositioning because EndArrowMove deactivates the object.
            gameObject.SetActive( true );

            // Resets the local position to the first Z, and the LookAt restores a plain forward
            // facing before ArrowIn sets the direction.
            gameObject.transform.localPosition = new Vector3(0, 0, _MiniGameData._ArrowFirstPosirionZ );
            gameObject.transform.LookAt(transform.position + Vector3.forward );

            // 登場モーション
            ArrowIn();
        }

        /// <summary>
        /// 矢の登場処理
        /// </summary>
        public void ArrowIn()
        {

            // 登場中か発射中ならリターン
            if ( ArrowState_ == eArrowState.IN || ArrowState_ == eArrowState.SHOT )
            {

                // Calls during entry or flight are ignored. EndArrowMove leaves the state at WAIT
                // and the initial state is NONE, so Init's call goes through.
                return;
            }

            ArrowState_ = eArrowState.IN;

            // Runs when the move reaches its target. WAIT is the only state ArrowPull accepts.
            Action CallBackAction_ = () =>
            {

                ArrowState_ = eArrowState.WAIT;

            };

            // 半月状の右端まで回転させる
            SetArrowDir( 90 );

            // 待機状態になる
            Vector3 MoveTargetPosition_ = new Vector3( transform.position.x, transform.position.y, _MiniGameData._ArrowWaitPosirionZ );
            // Only Z changes, because the target keeps the current x and y.
            _ConstantSpeedMove.TargetMoveStart( MoveTargetPosition_, _MiniGameData._ArrowInSpeed, false, false, CallBackAction_ );
        }

        /// <summary>
        /// 矢を引っ張る
        /// </summary>
        public void ArrowPull()
        {

            // A pull while the arrow is still entering or already pulled does nothing.
            if ( ArrowState_ != eArrowState.WAIT )
            {

                return;
            }

            ArrowState_ = eArrowState.PULL;

            Action CallBackAction_ = () =>
            {

                ArrowState_ = eArrowState.PULL_END;

            };

            // 引く
            Vector3 MoveTargetPosition_ = new Vector3( transform.position.x, transform.position.y, _MiniGameData._ArrowPullPositionZ );
            _ConstantSpeedMove.TargetMoveStart( MoveTargetPosition_, _MiniGameData._ArrowPullSpeed, false, false, CallBackAction_ );
        }

        /// <summary>
        /// 矢の射出方向を変更
        /// </summary>
        /// <param name="Dir_">射出方向</param>
        public void SetArrowDir( float Dir_ )
        {

            // 半円を回転させる
            gameObject.transform.rotation = Quaternion.AngleAxis( 90 - Dir_, new Vector3( 0f, 1f, 0f ) );
        }



        /// <summary>
        /// 射出後の待ち処理
        /// </summary>
        public void ArrowMoveStart()
        {

            // Can be called before the pull ends, because the coroutine itself waits for PULL_END.
            MoveCoroutine_ = StartCoroutine( ArrowMove() );
        }

        /// <summary>
        /// 矢が飛んでいく処理
        /// </summary>
        IEnumerator ArrowMove()
        {

            // Polls once per frame and keeps waiting as long as the pull has not finished.
            while ( ArrowState_ != eArrowState.PULL_END )
            {

                yield return null;
            }

            // 射出したステータスに
            ArrowState_ = eArrowState.SHOT;

            // 矢が飛んでいく
            float TimeCount_ = 0f;

            // Reset so every flight starts without spin.
            RotationSpeed_ = 0f;

            // The flight ends after _ArrowEndTime seconds, when the state leaves SHOT (as
            // ReflectArrow does), or at the off-screen break.
            while ( TimeCount_ < _MiniGameData._ArrowEndTime && ArrowState_ == eArrowState.SHOT )
            {

                // 飛んでいく
                Vector3 Move_ = transform.forward * _MiniGameData._ArrowSpeed * Time.deltaTime;
                // The y value is kept, so the arrow moves only in the horizontal plane.
                transform.position = new Vector3( transform.position.x + Move_.x, transform.position.y, transform.position.z + Move_.z ); ;

                if ( CheckScreenOut( transform.position ) )
                {

                    break;
                }

             
                TimeCount_ += Time.deltaTime;

                // 一定時間たったら回転し続ける
                if ( TimeCount_ >= _MiniGameData._ArrowRotationStartTime )
                {

                    // The spin per frame grows over time up to _ArrowRotationSpeedMax.
                    RotationSpeed_ += Time.deltaTime;
                    // With a max of 5, the per-frame Z spin in degrees reaches the cap after 5
                    // seconds of spinning and stays there.
                    if ( RotationSpeed_ > _MiniGameData._ArrowRotationSpeedMax )
                    {

                        RotationSpeed_ = _MiniGameData._ArrowRotationSpeedMax;
                    }

                    transform.eulerAngles += new Vector3( 0f, 0f, RotationSpeed_ );
                }

                yield return null;
            }

            // A reflected arrow has already left SHOT and calls EndArrowMove itself after turning.
            if ( ArrowState_ == eArrowState.SHOT )
            {

                // 飛んでいく処理終了
                EndArrowMove();
            }
        }

        /// <summary>
        /// 飛んでいく処理を終了
        /// </summary>
        public void EndArrowMove()
        {

            if ( MoveCoroutine_ != null )
            {

                StopCoroutine( MoveCoroutine_ );
                MoveCoroutine_ = null;
            }

            // 矢の管理クラスへ打ち終わった矢の情報を送る
            ArrowManager_.AddNotShotArrowList( ArrowId_ );

            // WAIT here keeps the next ArrowIn from being blocked by the IN or SHOT guard.
            ArrowState_ = eArrowState.WAIT;
            gameObject.SetActive( false );
        }

        /// <summary>
        /// ビームを跳ね返す時の処理
        /// </summary>
        public IEnumerator ReflectArrow()
        {

            _ModelFlash.FlashStart( true, 0f, null );

            // 飛んでいく処理が途中なら止める
            if (MoveCoroutine_ != null)
            {

                StopCoroutine(MoveCoroutine_);
                MoveCoroutine_ = null;
            }

            // 反射したステータスに
            ArrowState_ = eArrowState.REFLECT;

            // Disabled so the arrow cannot be hit again while it turns.
            _Collider.enabled = false;

            // Negating x and z points back through the origin horizontally. An arrow at (2,0,5)
            // aims along (-2,0,-5).
            Vector3 TargetDir_ = new Vector3( -transform.position.x, transform.position.y, -transform.position.z );
            while ( ArrowState_ == eArrowState.REFLECT || _ModelFlash.getFlashFlag )
            {

                float step = _MiniGameData._ArrowSpeed * Time.deltaTime;

                // Turns at most _ArrowSpeed*deltaTime radians per frame. A speed of 3 at 60fps
                // gives 0.05 rad, about 2.9°.
                Vector3 newDir = Vector3.RotateTowards(transform.forward, TargetDir_, step, 0.0f );
                transform.rotation = Quaternion.LookRotation( newDir );

                // 角度の差異を見て、図半開内に入ったら終了
                if ( Vector3.Angle( transform.forward, TargetDir_ ) <= _MiniGameData._TurnStopDistance )
                {

                    // The turn ends once the facing is within _TurnStopDistance degrees of the
                    // target direction.
                    break;
                }

                yield return null;
            }

            // 処理を終了
            EndArrowMove();
        }

        /// <summary>
        /// 矢が画面外かどうかを判定
        /// </summary>
        /// <param name="_pos">敵の位置座標</param>
        private bool CheckScreenOut( Vector3 _pos )
        {

            // Viewport coordinates from Camera.main. An x or y outside 0 to 1 counts as off
            // screen, and z is not checked.
            Vector3 _viewportPos = Camera.main.WorldToViewportPoint( _pos );

            if ( _viewportPos.x < 0f || _viewportPos.x > 1f || _viewportPos.y < 0f || _viewportPos.y > 1f )
            {

                return true;
            }

            return false;
        }
    }
}
