/*
 * Scrolls a line of field tiles along +z and recycles them. Start subscribes FieldSeqInit and
 * FieldSeqMove to the sequence index, and Update drives them; INIT lays out the first tiles and
 * drops to STOP until SetMoveStart switches to MOVE. Each MOVE frame shifts every tile, destroys
 * the front tile once it passes FieldOutPos and, while creation is on, appends a new tile with
 * obstacles behind the last one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UniRx;

using Common;

namespace MiniGame10
{
	public class FieldManager : SequenceMonoBehaviour
	{
		public enum FieldSequence {
			FLSEQ_INIT = 0,
			FLSEQ_STOP,
			FLSEQ_MOVE,
			FLSEQ_MAX,
		};
		[SerializeField ,Header("ミニゲームデータ ScriptableObject")]public MiniGame10Data _MinigameData;
		[SerializeField ,Header("フィールドプレハブ")]public ObstacleManager _Prefab;

		//List の inti に指定した分繰り下げて生成。
		private List<GameObject> _fieldObjList = new List<GameObject>();
		[SerializeField ,Header("ゴールプレハブオブジェクト")]private GoalObject _GoalObject;

		public Minigame10_GameStage getGameStage_{ get{ return _GameStage; } }
		[SerializeField ,Header("GameStageContents")]private Minigame10_GameStage _GameStage;
		[SerializeField ,Header("GameControl")]private MiniGame10_GameControl _GameControl;

		//スクロールをやめる用フラグ
		bool CreateObjectFlag_ = false;
		//生成カウント
		int CreateCount_;
		//生成したゴール保持
		GoalObject CreateGoal_;

		public void SetMoveStart(){
			CreateObjectFlag_ = true;
			CreateCount_ = 0;
			_SeqIndex = (int)FieldSequence.FLSEQ_MOVE;
		}
		public void SetMoveStop(){
			_SeqIndex = (int)FieldSequence.FLSEQ_STOP;
		}

		private void FieldSeqInit(){
			// FieldStartVal is a float, so 5.5 yields six tiles (i = 0 to 5), each FieldDistance
			// further along -z; these first tiles are not passed through Init or CreateObstacle.
			for( int i = 0; i < _MinigameData.FieldStartVal; i++ )
			{
				Vector3 CreatePos_ = new Vector3( this.transform.position.x , this.transform.position.y , this.transform.position.z - ( _MinigameData.FieldDistance * i ) );
				var create = Instantiate( _Prefab , CreatePos_ , Quaternion.identity );
				create.transform.parent = this.transform;
				_fieldObjList.Add( create.gameObject );
			}
			_SeqIndex = (int)FieldSequence.FLSEQ_STOP;
		}

		private void FieldSeqMove(){
			// The step scales with frame time and the stage level's MoveSpeed_, so a level up
			// speeds the whole field.
			float MoveVal_ = _MinigameData.FieldMoveSpeed * Time.deltaTime * _GameStage.getStageLevelParam_.MoveSpeed_;
			_fieldObjList.ForEach((obsMgr)=>{
				obsMgr.transform.position = new Vector3(obsMgr.transform.position.x , obsMgr.transform.position.y , obsMgr.transform.position.z + MoveVal_ );
			});
			// With one tile or none left, nothing is removed or created.
			if( _fieldObjList.Count <= 1 )	return;

			//ラインの一番初めのものが移動位置に達したら消滅と移動対象から外す
			if ( _fieldObjList[0].transform.position.z >= _MinigameData.FieldOutPos ){
				//オブジェクトを削除
				Destroy( _fieldObjList[0].gameObject );
				//移動から除外
				_fieldObjList.RemoveAt( 0 );
				//オブジェクトを増やすフラグがtrueなら。
				if( CreateObjectFlag_ ){
					//生成をカウント
					CreateCount_++;
					Vector3 CreatePos_ = new Vector3( this.transform.position.x , this.transform.position.y , _fieldObjList[ _fieldObjList.Count -1 ].transform.position.z - _MinigameData.FieldDistance );
					var create = Instantiate( _Prefab , CreatePos_ , Quaternion.identity );
					create.transform.parent = this.transform;
					create.Init();
					create.CreateObstacle( this );
					_fieldObjList.Add( create.gameObject );
					// After StageLong_ new tiles, a NORMAL stage appends the goal behind the last
					// tile and stops creation; an ENDRESS stage raises the level and counts again.
					// With StageLong_ 10 the goal follows the tenth new tile.
					if( CreateCount_ >= _GameStage.getStageLevelParam_.StageLong_ )
					{
						switch( _GameStage.getStageParam_._StageType )
						{
							case StageParam.eSTAGE_TYPE.NORMAL:
								CreateObjectFlag_ = false;
								CreatePos_ = new Vector3( this.transform.position.x , this.transform.position.y , _fieldObjList[ _fieldObjList.Count -1 ].transform.position.z - _MinigameData.FieldDistance );
								var createGoal = Instantiate( _GoalObject , CreatePos_ , Quaternion.identity );
								createGoal.transform.parent = this.transform;
								CreateGoal_ = createGoal;
								_fieldObjList.Add( CreateGoal_.gameObject );
								break;
							case StageParam.eSTAGE_TYPE.ENDRESS:
								_GameStage.StageLevelUp();
								CreateCount_ = 0;
								break;
						}
					}
				}
			}
		}
		/// <summary>
		/// Waits for the goal's closing animation if a goal was placed, then moves the main game to
		/// GAMEEND_EFECT.
		/// </summary>
		public IEnumerator GoalClose(){
			if( CreateGoal_ != null ) {
				yield return StartCoroutine( CreateGoal_.GoalClose() );
			}
			_GameStage.setMainGameStatus_ = MainGameContents.eMAINGAME_STATUS.GAMEEND_EFECT;
		}

		void Start () {
			_SeqIndex = (int)FieldSequence.FLSEQ_INIT;

			OnUpdateSequence
				.Where(idx => idx == (int)FieldSequence.FLSEQ_INIT)
				.Subscribe(_ => FieldSeqInit())
				.AddTo(gameObject);
			//障害物移動用
			OnUpdateSequence
				.Where(idx => idx == (int)FieldSequence.FLSEQ_MOVE)
				.Subscribe(_ => FieldSeqMove())
				.AddTo(gameObject);
		}

		void Update(){
			SequenceUpdate();
		}
	}
}
