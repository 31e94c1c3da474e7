/*
 * Shows either the real touch icon or the feint icon at a local position and plays its entry
 * animation. ShowIcon picks the animator and starts StartAnimation, which plays START and then IN
 * one frame later; NotActiveIcon stops that coroutine if it is still pending, hides the icon and
 * clears NowIcon_.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame09
{
	public class MiniGame09_TouchTimingIcon : MonoBehaviour
	{
		public enum eICON_TYPE
		{
			TOUCH_TIMING = 0,
			FEINT,
			NONE = -1
		}

		[SerializeField, Header("タッチタイミングアイコン")]private Animator _TouchTimingIcon;
		[SerializeField, Header("フェイントアイコン")]private Animator _FeintIcon;

		[SerializeField, Header("このオブジェクトのRectTransform")]private RectTransform _ThisRectTransform;
		public RectTransform getThisRectTransform_{ get{ return _ThisRectTransform; } }

		private Animator NowIcon_;
		private Coroutine StartAnimationCoroutine_;

		public void ShowIcon( eICON_TYPE IconType_, Vector3 ShowPosition_ )
		{
			// NONE matches no case, so NowIcon_ keeps whatever it held before.
			switch( IconType_ )
			{
				case eICON_TYPE.TOUCH_TIMING:
					NowIcon_ = _TouchTimingIcon;
					break;

				case eICON_TYPE.FEINT:
					NowIcon_ = _FeintIcon;
					break;
			}

			NowIcon_.gameObject.SetActive( true );
			NowIcon_.gameObject.transform.localPosition = ShowPosition_;
			// Runs on PauseManager's instance, so NotActiveIcon stops it there.
			StartAnimationCoroutine_ = Common.PauseManager._Instance.StartCoroutine( StartAnimation() );
		}

		private IEnumerator StartAnimation()
		{
			NowIcon_.Play( "START" );

			yield return null;

			NowIcon_.Play( "IN" );

			// Clearing the handle tells NotActiveIcon there is nothing left to stop.
			StartAnimationCoroutine_ = null;
		}

		public void NotActiveIcon()
		{
			if( StartAnimationCoroutine_ != null )
			{
				Common.PauseManager._Instance.StopCoroutine( StartAnimationCoroutine_ );
				StartAnimationCoroutine_ = null;
			}

			NowIcon_.gameObject.SetActive( false );
			NowIcon_ = null;
		}
	}
}
