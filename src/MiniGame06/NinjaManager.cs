/*
 * Keeps at most one ninja. CreateNinja plays a particle where any existing ninja stands and
 * destroys it, then spawns the prefab at the given position, turns it 180° about Y and parents it
 * here. The ninja reaches stage settings through getGameControl.
 */
using UnityEngine;

namespace MiniGame06
{
	/// <summary>
	/// ニンジャ管理
	/// </summary>
	public class NinjaManager : MonoBehaviour 
	{
		/// <summary>
		/// ミニゲームデータ ScriptableObject
		/// </summary>
		[SerializeField]
		[Header( "ミニゲームデータ ScriptableObject" )]
		private MiniGame06Data _MinigameData = null;

		/// <summary>
		/// ニンジャモデル プレハブ
		/// </summary>
		[SerializeField]
		[Header( "ニンジャモデル プレハブ" )]
		private NinjaControl _Prefab;

		/// <summary>
		/// ゲーム管理クラス
		/// </summary>
		[SerializeField]
		[Header( "ゲーム管理" )]
		private MiniGame06_GameControl _GameControl;
		public MiniGame06_GameControl getGameControl { get { return _GameControl; } }

		/// <summary>
		/// ニンジャ
		/// </summary>
		private NinjaControl _ninjaControl = null;
		public NinjaControl getNinjaControl { get { return _ninjaControl; } }

		/// <summary>
		/// ニンジャを作成
		/// </summary>
		public void CreateNinja( Vector3 Position_ )
		{
			if ( _ninjaControl != null )
			{
				Common.ParticleManager.Instance_.SetParticle( 0, _ninjaControl.transform.position, this.transform, true );
				// Destroy takes effect at the end of the frame, so the old ninja briefly exists
				// alongside the new one.
				Destroy( _ninjaControl.gameObject );
			}

			//ニンジャを作成し、初期位置をセット
			NinjaControl ninja = Instantiate( _Prefab, Position_, Quaternion.identity );

			ninja.transform.Rotate( new Vector3( 0f, 180f, 0f ) );
			ninja.transform.parent = this.transform;
			_ninjaControl = ninja;
		}
	}
}
