/*
 * Maps a touch to a line by splitting the screen width into thirds and fires that line's gun.
 */
using UnityEngine;

namespace MiniGame08{
	public class MiniGame08_NopeShot : Common.HitRayBase {

		[SerializeField,HeaderAttribute("火縄マネージャー")]
		private MiniGame08_Gun _GunManager;

		protected override void TouchBegan(Vector3 TouchPosition_, global::Common.TouchManager.TouchInfo TouchInfo_) {


			int m_w = 0;
			// 幅
			m_w = Screen.width / 3;

			Minigame08_CharacterLine.eLINE_TYPE m_LineType = Minigame08_CharacterLine.eLINE_TYPE.NONE;

			if( TouchPosition_.x <= m_w ) {
				// LEFTライン
				m_LineType =  Minigame08_CharacterLine.eLINE_TYPE.LEFT;
			}
			else if( TouchPosition_.x >= m_w * 2 ) {
				// RIGHTライン
				m_LineType =  Minigame08_CharacterLine.eLINE_TYPE.RIGHT;
			}
			else {
				// CENTERライン
				m_LineType =  Minigame08_CharacterLine.eLINE_TYPE.CENTER;
			}

			_GunManager.Shot( m_LineType );
		}
	}
}
