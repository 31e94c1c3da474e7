namespace Common
{
    using UnityEngine;
    using System.Collections;

    /// <summary>
    /// Casts rays from touch 0 each frame while the loop runs and calls OnTouch on any HitRayBase
    /// it hits. Each ray type is turned on by its own flag.
    /// </summary>
    public class RayManager : MonoBehaviour
    {
        /// <summary>
        /// 2D用のカメラ
        /// </summary>
        [SerializeField, Header("2Dカメラ")] 
        private Camera _2DCamera;

        /// <summary>
        /// 3D用のカメラ
        /// </summary>
        [SerializeField, Header("3Dカメラ")] 
        private Camera _3DCamera;

        /// <summary>
        /// 3D用のカメラのレイヤーマスク
        /// </summary>
        [SerializeField, Header("3DLayerMask")] 
        private LayerMask _LayerMask3D;

        /// <summary>
        /// 2D用のカメラのレイヤーマスク
        /// </summary>
        [SerializeField, Header("2DLayerMask")] 
        private LayerMask _LayerMask2D;

        /// <summary>
        /// Rayを飛ばし続けているかのフラグ
        /// </summary>
        private bool RayLoopFlag_ = false;

        /// <summary>
        /// 動いているRayLoopのコルーチン
        /// </summary>
        private Coroutine RayLoopCoroutine_;

        /// <summary>
        /// 3Dカメラを使うかのフラグ
        /// </summary>
        private bool RayFlag3D_ = false;

        /// <summary>
        /// 2Dカメラを使うかのフラグ
        /// </summary>
        private bool RayFlag2D_ = false;

        /// <summary>
        /// 複数Rayを飛ばすかのフラグ
        /// </summary>
        private bool MultipleRayFlag2D_ = false;

        /// <summary>
        /// 3DカメラのRayHit
        /// </summary>
        private RaycastHit Hit3D_ = new RaycastHit();

        /// <summary>
        /// 2DカメラのRayHit
        /// </summary>
        private RaycastHit2D Hit2D_ = new RaycastHit2D();

        /// <summary>
        /// 2D用のカメラのゲッター
        /// </summary>
        public Camera get2DCamera
        {
            get
            {
                return _2DCamera;
            }
        }

        /// <summary>
        /// 3D用のカメラのゲッター
        /// </summary>
        public Camera get3DCamera
        {
            get
            {
                return _3DCamera;
            }
        }

        /// <summary>
        /// RayFlag_のセッター
        /// </summary>
        public bool setRayLoopFlag_
        {
            set
            {
                RayLoopFlag_ = value;
            }
        }

        /// <summary>
        /// RayFlag3D_のセッター
        /// </summary>
        public bool setRayFlag3D_
        {
            set
            {
                RayFlag3D_ = value;
            }
        }

        /// <summary>
        /// RayFlag2D_のセッター
        /// </summary>
        public bool setRayFlag2D_
        {
            set
            {
                RayFlag2D_ = value;
            }
        }

        /// <summary>
        /// MultipleRayFlag2D_のセッター
        /// </summary>
        public bool setMultipleRayFlag2D_
        {
            set
            {
                MultipleRayFlag2D_ = value;
            }
        }

        /// <summary>
        /// Rayを撃つ
        /// マネージャーの.setRayFlag2D_ = trueとかで撃たせる
        /// </summary>
        public void StartRay()
        {
            // Guards against starting a second loop. Setting setRayLoopFlag_ to false ends the
            // loop on its next pass, and StartRay can then start it again; a loop that has not
            // made that pass yet is stopped here, so only one loop runs.
            if (RayLoopFlag_)
            {
                return;
            }

            RayLoopFlag_ = true;

            if (RayLoopCoroutine_ != null)
            {
                StopCoroutine(RayLoopCoroutine_);
            }
            RayLoopCoroutine_ = StartCoroutine(RayLoop());
        }

        public IEnumerator RayLoop()
        {
            while (RayLoopFlag_)
            {
                // While paused no rays are cast. Touched objects then get no OnTouch, so their
                // watchers end the touch after about two frames.
                if (!PauseManager._Instance._Pausing)
                {
                    if (RayFlag3D_)
                    {
                        Ray3D();
                    }

                    if (RayFlag2D_)
                    {
                        Ray2D();
                    }

                    if (MultipleRayFlag2D_)
                    {
                        Ray2DMultiple();
                    }

                }

                // Clears the hit results each frame so a hit from a past frame is never read
                // again.
                Hit3D_ = new RaycastHit();
                Hit2D_ = new RaycastHit2D();
                
                yield return null;
            }
        }

        /// <summary>
        /// 3Dカメラを撃つ
        /// .setRayFlag3D_で撃つ
        /// </summary>
        public void Ray3D()
        {
            // Only touch 0 is used; other fingers are ignored.
            if (TouchManager.Instance.getTouchInfo[0].TouchInfo_ != TouchManager.TouchInfo.None)
            {
                Vector3 TouchPos_ = TouchManager.Instance.getTouchInfo[0].movedPos;

                Ray Ray = _3DCamera.ScreenPointToRay(TouchPos_);

                // The bool result is ignored; a miss is detected by the null collider instead.
                // Range is 100 units for 3D and 1000 for 2D.
                Physics.Raycast(Ray.origin, Ray.direction, out Hit3D_, 100, _LayerMask3D);
                {
                    if (Hit3D_.collider != null)
                    {
                        HitRayBase RayBase_ = Hit3D_.collider.gameObject.GetComponent<HitRayBase>();
                        if (RayBase_ != null)
                        {
                            RayBase_.OnTouch(TouchPos_, TouchManager.Instance.getTouchInfo[0].TouchInfo_);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 2Dカメラを当たったもの全てに撃つ。
        /// .setMultipleRayFlag2D_で撃つ
        /// </summary>
        public void Ray2DMultiple()
        {
            if (TouchManager.Instance.getTouchInfo[0].TouchInfo_ != TouchManager.TouchInfo.None)
            {
                Vector3 TouchPos_ = TouchManager.Instance.getTouchInfo[0].movedPos;

                Ray Ray = _2DCamera.ScreenPointToRay(TouchPos_);

                // Every hit along the ray gets OnTouch, not just the nearest. The hits are kept in
                // a local array, so the Hit2D_ field is not touched by this method.
                RaycastHit2D[] Hits2D_ = Physics2D.RaycastAll(Ray.origin, Ray.direction, 1000, _LayerMask2D);
                if (Hits2D_ != null)
                {

                    for (int i = 0; i < Hits2D_.Length; i++)
                    {
                        HitRayBase RayBase_ = Hits2D_[i].collider.gameObject.GetComponent<HitRayBase>();
                        if (RayBase_ != null)
                        {
                            RayBase_.OnTouch(TouchPos_, TouchManager.Instance.getTouchInfo[0].TouchInfo_);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 2Dカメラを撃つ
        /// .setRayFlag2D_で撃つ
        /// </summary>
        public void Ray2D()
        {
            if (TouchManager.Instance.getTouchInfo[0].TouchInfo_ != TouchManager.TouchInfo.None)
            {
                Vector3 TouchPos_ = TouchManager.Instance.getTouchInfo[0].movedPos;

                Ray Ray = _2DCamera.ScreenPointToRay(TouchPos_);

                // Only the first collider hit is used; objects behind it get nothing.
                Hit2D_ = Physics2D.Raycast(Ray.origin, Ray.direction, 1000, _LayerMask2D);
                {
                    if (Hit2D_.collider != null)
                    {
                        HitRayBase RayBase_ = Hit2D_.collider.gameObject.GetComponent<HitRayBase>();
                        if (RayBase_ != null)
                        {
                            RayBase_.OnTouch(TouchPos_, TouchManager.Instance.getTouchInfo[0].TouchInfo_);
                        }
                    }
                } 
                
            }
        }
    }
}
