/*
 * Runs the minigame's state sequence. Start zeroes the score, caches managers and subscribes
 * handlers for the INIT and CLEAR steps, and Update advances the sequence every frame. INIT
 * readies the player and moves on to COUNTDOWN. Minigame10_GameStage calls SetExec when its
 * countdown ends, which starts rays and field movement. SetGameover and SetClear stop the field
 * and record the win or loss on the stage, which later reads that result and getScore_ when
 * saving.
 */
using System;
using UnityEngine;
using UniRx;
using UnityEngine.UI;

namespace MiniGame10
{
	public class MiniGame10_GameControl : Common.SequenceMonoBehaviour
	{
		//シーケンス
		public enum GameSequence
		{
			GSEQ_INIT,					//初期化
			GSEQ_COUNTDOWN,				//カウントダウン中
			GSEQ_EXEC,					//実行中
			GSEQ_CLEAR,					//クリア
			GSEQ_GAMEOVER,				//ゲームオーバー
			GSEQ_GAMEEND,				//ゲーム終了

			GSEQ_MAX
		};

		[SerializeField, Header("プレイヤーマネージャ オブジェクト")]
		private PlayerManager _PlayerManager;
		[SerializeField, Header("フィールドマネージャ オブジェクト")]
		private FieldManager _FieldManager;
		[SerializeField, Header("MiniGame10 StageContents")]
		private Minigame10_GameStage _GameStage;
		[SerializeField, Header("RayManager")]
		private Common.RayManager _RayManager;

		private int Score_;

		private UserDataManager _userDataManager;	//ローカルデータマネージャー
		private Common.PauseManager _pauseManager;	//ポーズマネージャー

		public PlayerManager getPlayerManager_
		{
			get
			{
				return _PlayerManager;
			}
		}
		public int getScore_
		{
			get
			{
				return Score_;
			}
		}
		public MiniGame10_StageLevelData.Param getStageLevelParam_
		{
			get
			{
				return _GameStage.getStageLevelParam_;
			}
		}

		public void SetExec()
		{
			_RayManager.setRayFlag3D_ = true;
			_RayManager.StartRay();
			_FieldManager.SetMoveStart();
			_SeqIndex = (int)GameSequence.GSEQ_EXEC;
		}

		public void SetGameover()
		{
			_FieldManager.SetMoveStop();
			// A game over is a loss only in NORMAL stages. In ENDRESS it counts as a win, because
			// the stage saves the score only for a win.
			switch (_GameStage.getStageParam_._StageType)
			{
				case StageParam.eSTAGE_TYPE.NORMAL:
					_GameStage.isWinLose_ = Common.CommonDefine.eWIN_LOSE.LOSE;
					break;
				case StageParam.eSTAGE_TYPE.ENDRESS:
					_GameStage.isWinLose_ = Common.CommonDefine.eWIN_LOSE.WIN;
					break;
				default:
					break;
			} 
			_GameStage.setMainGameStatus_ = MainGameContents.eMAINGAME_STATUS.GAMEEND_EFECT;
			_SeqIndex = (int)GameSequence.GSEQ_GAMEOVER;
		}

		public void SetClear()
		{
			_FieldManager.SetMoveStop();
			_GameStage.isWinLose_ = Common.CommonDefine.eWIN_LOSE.WIN;
			_SeqIndex = (int)GameSequence.GSEQ_CLEAR;
		}

		public void AddScore()
		{
			// The score always rises by one, but only ENDRESS stages also show it on the header
			// counter.
			Score_++;
			if(_GameStage.getStageParam_._StageType == StageParam.eSTAGE_TYPE.ENDRESS)
			{
				Common.CommonCanvas._Instance.GetSubHeader_.getHeaderKnockoutCount.AddScore(1);
			}
		}

		private void GameSeqInit()
		{
			_PlayerManager.PlayerInit();
			_PlayerManager.SetPlayerStateRun();
			// Moving to COUNTDOWN at once means this setup runs a single time, since only INIT and
			// CLEAR have handlers.
			_SeqIndex = (int)GameSequence.GSEQ_COUNTDOWN;
		}

		private void GameSeqClear()
		{
			// This is polled on each CLEAR update until the player's goal move ends. Then the goal
			// close runs as a coroutine and the sequence moves to its end state.
			if (_PlayerManager.CheckGoalMoveEnd())
			{
				StartCoroutine(_FieldManager.GoalClose());
				_SeqIndex = (int)GameSequence.GSEQ_GAMEEND;
			}
		}

		// Use this for initialization
		void Start()
		{
			//最初のシーケンスをセット
			_SeqIndex = (int)GameSequence.GSEQ_INIT;

			//ローカルデータマネージャー　取得（キャッシュ）
			_userDataManager = Common.GameManager._Instance.GetUserDataManager;

			//スコアをセット
			Score_ = 0;

			_pauseManager = Common.PauseManager._Instance;

			//---------------------------------------
			//シーケンス設定
			//---------------------------------------
			// 初期化
			OnUpdateSequence.Where((int idx) => idx == (int)GameSequence.GSEQ_INIT)
				.Subscribe((int _) => GameSeqInit()).AddTo(this.gameObject);

			// クリア
			OnUpdateSequence.Where((int idx) => idx == (int)GameSequence.GSEQ_CLEAR)
				.Subscribe((int _) => GameSeqClear()).AddTo(this.gameObject);   
		}

		// Update is called once per frame
		private void Update()
		{
			//毎フレーム、シーケンス更新
			SequenceUpdate();
		}
	}
}
