/*
 * Scrolls the playing field and decides when and where obstacles spawn. Start points the sequence
 * at FLSEQ_INIT and subscribes handlers to OnUpdateSequence, and Update drives them through
 * SequenceUpdate; the init handler moves straight on to FLSEQ_STOP. SetMoveInit builds lines and
 * waves, then SetMoveStart switches to FLSEQ_MOVE and turns on their movement. In FLSEQ_MOVE each
 * frame moves both and, while obstacle creation is on, counts scrolled distance to pick a line or
 * wave obstacle.
 */
using UnityEngine;
using Common;
using Common.Function;
using UniRx;
#pragma warning disable 108
namespace MiniGame06
{
	///--------------------------------------------------------------------
	/// <summary>
	/// フィールドの管理クラス
	/// </summary>
	//---------------------------------------------------------------------
	public class FieldManager : SequenceMonoBehaviour
	{
		/// <summary>
		/// Only INIT and MOVE have handlers, so in STOP the field does nothing per frame.
		/// </summary>
		public enum FieldSequence
		{
			FLSEQ_INIT = 0,
			FLSEQ_STOP,
			FLSEQ_MOVE,
			FLSEQ_MAX,
		}

		[SerializeField ,Header("ラインマネージャ オブジェクト")]
		private LineManager _LineManager;
		[SerializeField ,Header("ウェーブマネージャ オブジェクト")]
		private WaveManager _WaveManager;

		[SerializeField , Header("ミニゲームデータ ScriptableObject")]
		public MiniGame06Data _MinigameData;

		[SerializeField , Header("フィールド用プレハブ")]
		public GameObject _Prefab;

		[SerializeField , Header("ゲーム管理")]
		private MiniGame06_GameControl _GameControl;

		/// <summary>
		/// Distance scrolled since the last spacing tick; it is reset to zero rather than reduced,
		/// so any overshoot past LineObstSpace is dropped.
		/// </summary>
		private float _moveDistance = 0.0f;

		/// <summary>
		/// Spacing ticks since the last spawn, compared against the stage's ObjectInterval_.
		/// </summary>
		private int CreateCount_;


		/// <summary>
		/// Spawning stays off until setObstacleCreate_ turns it on; SetMoveEnd turns it off.
		/// </summary>
		private bool ObstacleCreate_;


		public bool setObstacleCreate_	{ set{ ObstacleCreate_ = value; } }

#region 初期化処理系
		///---------------------------------
		///初期化処理
		///---------------------------------
		private void Start()
		{
			_SeqIndex = (int)FieldSequence.FLSEQ_INIT;

			///-----------------------
			///処理の購読開始
			///-----------------------
			///初期処理
			OnUpdateSequence
				.Where( idx => idx == (int)FieldSequence.FLSEQ_INIT )
				.Subscribe( _ => FieldSeqInit())
				.AddTo(gameObject);
				
		
			///移動処理
			OnUpdateSequence
				.Where( idx => idx == (int)FieldSequence.FLSEQ_MOVE )
				.Subscribe( _ => FieldSeqMove())
				.AddTo(gameObject);
		
		}
#endregion //初期化処理系

		///---------------------------------
		///更新処理
		///---------------------------------
		private void Update()
		{
			SequenceUpdate();
		}

		///----------------------------------
		///移動準備関数
		///----------------------------------
		public void SetMoveInit()
		{
			_LineManager.LineInit();

			_WaveManager.WaveInit();
		}

		///----------------------------------
		///移動開始関数
		///----------------------------------
		public void SetMoveStart()
		{
			_SeqIndex = (int)FieldSequence.FLSEQ_MOVE;

			_WaveManager.setMoveFlag_ = true;

			_LineManager.setMoveFlag_ = true;
		}
		/// <summary>
		/// Only the movement flags are cleared; the sequence stays in FLSEQ_MOVE, so FieldSeqMove
		/// keeps running and the spawn counter still advances while ObstacleCreate_ is set.
		/// </summary>
		public void SetMoveStop()
		{
			///ラインとウェーブを非移動状態にする
			_LineManager.setMoveFlag_ = false;
			_WaveManager.setMoveFlag_ = false;
		}
		/// <summary>
		/// Stops the lines and spawning but leaves the waves' move flag as it was.
		/// </summary>
		public void SetMoveEnd()
		{
			///-----------------------
			///ラインを止める
			///-----------------------
			_LineManager.setMoveFlag_ = false;

			///-----------------------
			///オブジェクト生成を止める
			///-----------------------
			ObstacleCreate_ = false;

		}

#region FieldSequence処理
		///-----------------------------------
		///フィールドの初期化 
		///-----------------------------------
		private void FieldSeqInit()
		{
			_SeqIndex = (int)FieldSequence.FLSEQ_STOP;		///停止中に変更
		}
		///-----------------------------------
		///フィールドの移動 
		///-----------------------------------
		private void FieldSeqMove()
		{
			///ラインとウェーブの移動
			_LineManager.LineMove();
			_WaveManager.WaveMove();
 
			///生成フラグが立っていたら障害物生成
			if( ObstacleCreate_ == true )
			{
				// Uses the same speed product as LineManager.LineMove, so the counted distance
				// matches how far the segments scroll. Example: speed 10, stage factor 1 and
				// LineObstSpace 5 give one tick every 0.5 s.
				_moveDistance += _MinigameData.FieldMoveSpeed * _GameControl.getStageLevel_.FieldSpeed_ * Time.deltaTime;

				///---------------------------------
				///障害物との間隔より広くなったら
				///---------------------------------
				if( _moveDistance >= _MinigameData.LineObstSpace )
				{
					_moveDistance = 0.0f;
					CreateCount_ ++;

					///-----------------------------
					///生成カウントより上なら
					///-----------------------------
					if( CreateCount_ >= _GameControl.getStageLevel_.ObjectInterval_ )
					{
						// With ObjectInterval_ 3 in that example, a spawn happens every third
						// tick, i.e. every 1.5 s.
						CreateCount_ = 0;
						///障害物を置く
						if( Random.Range( 0, 100 ) < _GameControl.getStageLevel_.ObjectCreateParcent_ )
						{
							// Random.Range on ints excludes the maximum, giving 0 to 99; with
							// ObjectCreateParcent_ 70, values 0 to 69 place a line obstacle and 70
							// to 99 a wave obstacle.
							_LineManager.CreateObstacle();
						}
						else
						{
							_WaveManager.CreateObstacle();
						}
					}
				}
			}
		}
#endregion //FieldSequence処理
	}
}
///-- end ---
