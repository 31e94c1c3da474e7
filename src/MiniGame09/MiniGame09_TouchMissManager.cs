/*
 * Tracks early-touch misses per position and shows a marker and a shared effect for each one.
 * Start indexes the inspector list by _PositionType; SettingTouchMissObject adds a marker and a
 * count to the matching entry and plays the effect, and CheckTouchMissVal reports whether that
 * entry has reached the losing count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Common;

namespace MiniGame09
{
	public class MiniGame09_TouchMissManager : MonoBehaviour
	{
		/// <summary>
		/// Misses needed to lose: the third miss on a position makes CheckTouchMissVal return true,
		/// since 3 &gt;= 3.
		/// </summary>
		public const int cLOSE_TOUCH_MISS_VAL = 3;
		[SerializeField, Header( "お手つきアイコン" )]
		private GameObject _TouchMissIcon;

		[SerializeField, Header( "お手つきオブジェクトリスト" )]
		private List<TouchMissObject> TouchMissObjectList_;

		[SerializeField, Header( "お手つきエフェクト" )]
		private Animator _TouchMissEfect;

		private Dictionary<CommonDefine.eDIR, TouchMissObject> TouchMissObjectDictionary_;
		public Dictionary<CommonDefine.eDIR, TouchMissObject> getTouchMissObjectDictionary_{ get{ return TouchMissObjectDictionary_; } }
		private bool TouchMissEfectViewFlag_;
		public bool getTouchMissEfectViewFlag_{ get{ return TouchMissEfectViewFlag_; } }

		void Start( )
		{
			TouchMissObjectDictionary_ = new Dictionary<CommonDefine.eDIR, TouchMissObject>( );

			for( int i = 0; i < TouchMissObjectList_.Count; ++i )
			{
				// Dictionary.Add throws on a repeated key, so each list entry needs its own
				// _PositionType.
				TouchMissObjectDictionary_.Add( TouchMissObjectList_[i]._PositionType, TouchMissObjectList_[i] );
			}
		}

		public void SettingTouchMissObject( CommonDefine.eDIR Key_ )
		{
			if( TouchMissObjectDictionary_.ContainsKey( Key_ ) )
			{
				TouchMissObjectDictionary_[Key_].AddMissCount( _TouchMissIcon );
				// Unknown keys skip this block, so they get neither a marker nor the effect; the
				// effect coroutine runs on the PauseManager instance, not on this component.
				PauseManager._Instance.StartCoroutine( ShowTouchMissEfect() );
			}
		}

		public bool CheckTouchMissVal( CommonDefine.eDIR Key_ )
		{
			if( TouchMissObjectDictionary_.ContainsKey( Key_ ) && TouchMissObjectDictionary_[Key_].getTouchMissVal_ >= cLOSE_TOUCH_MISS_VAL )
			{
				return true;
			}
			return false;
		}

		private IEnumerator ShowTouchMissEfect()
		{
			TouchMissEfectViewFlag_ = true;
			_TouchMissEfect.gameObject.SetActive( true );
			_TouchMissEfect.Play( "TouchMiss" );

			// Waits one frame after Play so the state info describes the newly started clip before
			// normalizedTime is read.
			yield return null;
			while( _TouchMissEfect.GetCurrentAnimatorStateInfo( 0 ).normalizedTime < 1 )
			{
				yield return null;
			}

			_TouchMissEfect.gameObject.SetActive( false );
			TouchMissEfectViewFlag_ = false;
		}

		[System.Serializable]
		public class TouchMissObject
		{
			public Transform _Parent;

			public CommonDefine.eDIR _PositionType = CommonDefine.eDIR.CENTER;
			private List<GameObject> TouchMissObjectList_ = new List<GameObject>();
			private int TouchMissVal_ = 0;

			public List<GameObject> getTouchMissObjectList_{ get{ return TouchMissObjectList_; } }
			public int getTouchMissVal_{ get{ return TouchMissVal_; } }

			/// <summary>
			/// Instantiates a copy of the shared icon under _Parent, activates it and raises the
			/// count that CheckTouchMissVal compares.
			/// </summary>
			public void AddMissCount( GameObject SetTouchMissIcon_ )
			{
				TouchMissObjectList_.Add( GameObject.Instantiate( SetTouchMissIcon_, _Parent, false ) );
				TouchMissObjectList_[TouchMissObjectList_.Count - 1].SetActive( true );
				TouchMissVal_ ++;
			}
		}
	}
}
