/*
 * Turns the first touch of a frame into a 2D raycast from the 2D camera and passes any hit to the
 * touched circle. StartRay launches RayLoop once. Each frame, RayLoop calls Ray2D, which acts only
 * when SetRayFlag2D_ has enabled it, the game is not paused and touch 0 has just begun; RayLoop
 * then clears the stored hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;

namespace MiniGame07
{
    public class MiniGame07_RayManager : MonoBehaviour
    {
        [SerializeField, Header("2Dカメラ")]
        private Camera _2DCamera = null;
        [SerializeField, Header("3DLayerMask")]
        private LayerMask _LayerMask3D;
        [SerializeField, Header("2DLayerMask")]
        private LayerMask _LayerMask2D;

        /// <summary>
        /// Guards StartRay so that a second call does not start a second loop.
        /// </summary>
        private bool RayLoopFlag_;
        //当たり判定をとるか否か
        private bool RayFlag2D_;
        //レイが当たった情報
        private RaycastHit2D Hit2D_;

    
        /// <summary>
        /// 2Dの当たり判定をとるか否か
        /// </summary>
        public bool SetRayFlag2D_
        {
            set { RayFlag2D_ = value; }
        }

        /// <summary>
        /// RayLoopメソッドの起動
        /// </summary>
        public void StartRay()
        {
            //既に起動している場合は何もしない
            if (RayLoopFlag_) return;

            RayLoopFlag_ = true;
            StartCoroutine(RayLoop());
        }

        /// <summary>
        /// Rayループコルーチン
        /// 毎F呼び出し
        /// </summary>
        /// <returns></returns>
        public IEnumerator RayLoop()
        {
            while (RayLoopFlag_)
            {
                //2Dコライダーのレイ判定
                Ray2D();

                //Ray情報を初期化
                Hit2D_ = new RaycastHit2D();
                // Hit2D_ is cleared every frame, so a hit is held only for the frame of the touch.
                yield return null;
            }
        }

        /// <summary>
        /// 2Dコライダーのレイ判定
        /// </summary>
        public void Ray2D()
        {
            //最初のタッチ処理があり、2Dコライダー判定がオンでポーズ中ではないとき
            if (RayFlag2D_ && PauseManager._Instance._Pausing == false 
                && TouchManager.Instance.getTouchInfo[0].TouchInfo_ == TouchManager.TouchInfo.Began)
            {
                //タッチ位置を取得
                Vector3 TouchPosition = TouchManager.Instance.getTouchInfo[0].startPos;

                //タッチ位置からレイを飛ばす
                Ray ray2d = _2DCamera.ScreenPointToRay(TouchPosition);
                // The ray runs 1000 units from the camera ray's origin along its direction and
                // tests only colliders in _LayerMask2D; the hit object must carry a
                // MiniGame07_TouchCircleBase or subclass to react.
                Hit2D_ = Physics2D.Raycast(ray2d.origin, ray2d.direction, 1000f, _LayerMask2D);

                //何かしらの当たり判定に当たったとき
                if (Hit2D_.collider != null)
                {
                    //サークルのコンポーネントを取る
                    MiniGame07_TouchCircleBase TouchCircle_ = Hit2D_.collider.gameObject.GetComponent<MiniGame07_TouchCircleBase>();

                    //ヒットしたオブジェクトのサークルコンポーネントがNullじゃなかったら
                    if (TouchCircle_ != null)
                    {
                        //処理
                        TouchCircle_.CircleTouch(TouchPosition);
                    }
                }
            }

        }
    }
}
