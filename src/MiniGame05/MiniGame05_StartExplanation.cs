/*
 * Plays the opening tutorial. It shows the animator object, hides every tutorial touch object,
 * then starts each one's entry one frame apart and waits until all of them report WAIT. After that
 * it plays the animator's "Wait" state and casts a ray from the animated fingertip every frame,
 * passing hits to HitRayBase.OnTouch as if they were a player's moving touch. When the animator's
 * "End" state has played through, it hides the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Common.UI;

namespace MiniGame05
{
    public class MiniGame05_StartExplanation : MonoBehaviour
    {
        /// <summary>
        /// 開始時の説明アニメーター
        /// </summary>
        [SerializeField]
        [Header("開始時の説明アニメーター")]
        private Animator _StartExplanationAnimator;

        /// <summary>
        /// 開始時の説明用タッチオブジェクトリスト
        /// </summary>
        [SerializeField]
        [Header("開始時の説明用タッチオブジェクトリスト")]
        private List<MiniGame05_TouchObject> _StartExplanationTuchObjectList;

        /// <summary>
        /// 手の画像の指先
        /// </summary>
        [SerializeField]
        [Header("手の画像の指先")]
        private GameObject _HandFingerTip;

        /// <summary>
        /// 2Dカメラ
        /// </summary>
        [SerializeField]
        [Header("2Dカメラ")]
        private Camera _2DCamera;

        /// <summary>
        /// 2DLayerMask
        /// </summary>
        [SerializeField]
        [Header("2DLayerMask")]
        private LayerMask _LayerMask2D;

        /// <summary>
        /// 説明処理
        /// </summary>
        public IEnumerator ShowExplanation()
        {
            _StartExplanationAnimator.gameObject.SetActive(true);

            // Hides every object first so that each entry starts from its not-in-view state.
            for (int i= 0; i< _StartExplanationTuchObjectList.Count; i++)
            {
                _StartExplanationTuchObjectList[i].TouchObjectInNotView();
            }

            for (int i = 0; i < _StartExplanationTuchObjectList.Count; i++)
            {
                // Each entry runs as its own coroutine; the one-frame yield staggers their starts.
                StartCoroutine(_StartExplanationTuchObjectList[i].TouchObjectIn(null));
                yield return null;
            }

            // Checked once per frame: the flag is cleared each pass, set by the first object not
            // yet in WAIT, and i = Count ends the inner loop early; an empty list exits after one
            // pass.
            bool TouchObjectCheckFlag_ = true;
            while (TouchObjectCheckFlag_)
            {
                TouchObjectCheckFlag_ = false;
                for (int i = 0; i < _StartExplanationTuchObjectList.Count; i++)
                {
                    if(_StartExplanationTuchObjectList[i].getTouchObjectState_ != MiniGame05_TouchObject.eTouchObjectState.WAIT)
                    {
                        TouchObjectCheckFlag_ = true;
                        i = _StartExplanationTuchObjectList.Count;
                    }
                }
                yield return null;
            }

            _StartExplanationAnimator.Play("Wait");
            yield return null;

            yield return StartCoroutine(HandImageRay());

            _StartExplanationAnimator.gameObject.SetActive(false);
        }

        /// <summary>
        /// レイを出して切る判定
        /// </summary>
        public IEnumerator HandImageRay()
        {
            // Keeps looping until layer 0 is in "End" with normalizedTime at least 1; for example
            // "End" at 0.6 continues and at 1.0 stops, and it never ends if "End" is never
            // reached.
            while(!_StartExplanationAnimator.GetCurrentAnimatorStateInfo(0).IsName("End") ||
                _StartExplanationAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
            {
                // Converts the fingertip's world position to screen space and back into a camera
                // ray, matching how a screen touch would be cast.
                Vector3 screenPos = _2DCamera.WorldToScreenPoint(_HandFingerTip.transform.position);
                Ray ray = _2DCamera.ScreenPointToRay(screenPos);
                // Takes only the first 2D hit within 1000 units on the mask's layers.
                RaycastHit2D Hit2D_ = Physics2D.Raycast(ray.origin, ray.direction, 1000f, _LayerMask2D);
                if (Hit2D_.collider != null)
                {
                    Common.HitRayBase HitRay_ = Hit2D_.collider.gameObject.GetComponent<Common.HitRayBase>();
                    if (HitRay_ != null)
                    {
                        // Sends a Moved touch at the fingertip's screen position on every frame
                        // the ray stays on a HitRayBase collider.
                        HitRay_.OnTouch(screenPos, Common.TouchManager.TouchInfo.Moved);
                    }
                }

                yield return null;
            }
        }
    }
}
