/*
 * An obstacle that drops once the field carries it far enough. Init hides the first child and
 * starts FallMakibishi, which waits until z reaches FallPositionZ, shows the child, plays a sound
 * and lowers the object each frame until it rests at y = 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SelraRia;
using Common;
namespace MiniGame10
{
	public class MakibishiObject : ObstacleBase
	{
		[SerializeField,Header("等速移動クラス")]
		private ConstantSpeedMove _ConstantSpeedMove;

		[SerializeField,Header("ミニゲームデータ")]
		private MiniGame10Data _MiniGameData;

		public override void Init(FieldManager SetFieldManager_) 
		{
			base.Init(SetFieldManager_);
			transform.GetChild(0).gameObject.SetActive(false);
			StartCoroutine(FallMakibishi());
		}

		public override void PlayHitSe()
		{
			OBVIVEXSoundManager.Instance.PlaySe( "miss_se" );
		}

		public IEnumerator FallMakibishi()
		{
			while(transform.position.z < _MiniGameData.FallPositionZ)
			{
				yield return null;
			}

			transform.GetChild(0).gameObject.SetActive(true);
			OBVIVEXSoundManager.Instance.PlaySe( "makibisi_se" );
			do{
				yield return null;
				// The fall scales with the stage level's MoveSpeed_, like the field scroll; with
				// FallSpeed 6, MoveSpeed_ 1 and 0.02 s frames it drops 0.12 per frame.
				transform.position = new Vector3(transform.position.x,transform.position.y -Time.deltaTime * _MiniGameData.FallSpeed * FieldManager_.getGameStage_.getStageLevelParam_.MoveSpeed_,transform.position.z);
			}while(transform.position.y > 0);

			transform.position = new Vector3(transform.position.x,0,transform.position.z);
		}
	}
}
