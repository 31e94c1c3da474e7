/*
 * Plays a recoil on the gun assigned to each line. Start builds a dictionary from the serialized
 * list, keyed by line, keeping the first entry per line and storing its local position. Shot sets
 * the gun's local z to -33, then tweens it back 3 units in world z over 0.05 s. iTween then calls
 * Return by name, which moves it forward 3 units over 0.5 s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MiniGame08{
	public class MiniGame08_Gun : MonoBehaviour {

		[System.Serializable]
		public class GunBase {
			public Minigame08_CharacterLine.eLINE_TYPE _LineType = Minigame08_CharacterLine.eLINE_TYPE.NONE;
			public GameObject _GunObject;
			public Vector3 _DefaultPosition;
		}

		[SerializeField,HeaderAttribute("火縄リスト")]
		private List<GunBase> _GunList;
		private Dictionary<Minigame08_CharacterLine.eLINE_TYPE, GunBase> GunDictionary_;

		void Start() {
			GunDictionary_ = new Dictionary<Minigame08_CharacterLine.eLINE_TYPE, GunBase>();
			for (int i = 0; i < _GunList.Count; i++) {
				// Later entries for a line already present are ignored.
				if( !GunDictionary_.ContainsKey( _GunList[i]._LineType ) ) {
					GunDictionary_.Add( _GunList[i]._LineType, _GunList[i] );
					GunDictionary_[_GunList[i]._LineType]._DefaultPosition = GunDictionary_[_GunList[i]._LineType]._GunObject.transform.localPosition;
				}
			}
		}

		public void Shot( Minigame08_CharacterLine.eLINE_TYPE LineType_ ) {
			// ShotFlag_ stays set for one frame only, so it blocks a second shot in the same
			// frame. Start must have run, and LineType_ must be in the dictionary.
			if( ShotFlag_ ) return;
			StartCoroutine( ShotFlagSetting() );
			GunDictionary_[LineType_]._GunObject.transform.localPosition = new Vector3( GunDictionary_[LineType_]._GunObject.transform.localPosition.x,GunDictionary_[LineType_]._GunObject.transform.localPosition.y, -33.0f );
			iTween.MoveTo( GunDictionary_[LineType_]._GunObject, iTween.Hash( "z", GunDictionary_[LineType_]._GunObject.transform.position.z - 3.0f, 
				"time", 0.05f, "easeType", "easeOutQuad", "oncompletetarget", this.gameObject, "oncomplete", "Return", "oncompleteparams", LineType_ ) );
		}

		private void Return( Minigame08_CharacterLine.eLINE_TYPE LineType_ ) {
			iTween.MoveTo( GunDictionary_[LineType_]._GunObject, iTween.Hash( "z", GunDictionary_[LineType_]._GunObject.transform.position.z + 3.0f, 
				"time", 0.5f, "easeType", "easeOutQuad" ) );
		}

		private bool ShotFlag_;
		private IEnumerator ShotFlagSetting() {
			// Clears after one yield, so it blocks shots only for the rest of the current frame.
			ShotFlag_ = true;
			yield return null;
			ShotFlag_ = false;
		}
	}
}
