/*
 * Sets up and scores one MiniGame10 stage on top of MainGameContents. GetStageData picks the level
 * row for the stage and builds the obstacle odds table, and StageLevelUp rebuilds both as the
 * level rises. GameStart sets the player running, CountDown starts the timer and hands control to
 * MiniGame10_GameControl, and GameEnd stops timing. On a win, SaveScore stores the ENDRESS score
 * and SaveAchieve updates achievements from the control's score and the elapsed time.
 */
using System.Collections;
using UnityEngine;
using SelraRia;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

namespace MiniGame10
{
	public class Minigame10_GameStage : MainGameContents
	{
		[SerializeField, Header("ステージレベルマスターデータ")]
		private MiniGame10_StageLevelData _LevelData;
		[SerializeField, Header("GameControl")]
		private MiniGame10_GameControl _GameControl;
		[SerializeField, Header("PlayerManager")]
		private PlayerManager _PlayerManager;
		[SerializeField, Header("エンドレスモード時のスコアテキスト画像")]
		private Sprite _EndressModeScoreText;
		[SerializeField, Header("ミニゲームデータ")]
		private MiniGame10Data _MiniGameData;

		MiniGame10_StageLevelData.Param StageLevelParam_;

		Dictionary<ObstacleManager.ObstacleType, int> ObstacleCreateParcent_;

		public MiniGame10_StageLevelData.Param getStageLevelParam_
		{
			get
			{
				return StageLevelParam_;
			}
		}
		public Dictionary<ObstacleManager.ObstacleType, int> getObstacleCreateParcent_
		{
			get
			{
				return ObstacleCreateParcent_;
			}
		}

		public override IEnumerator ContentsSetting()
		{
			//　コンテンツ固有の設定
			//共通部分の設定
			yield return base.ContentsSetting();

			//時間計測スタート
			Common.GameManager._Instance.getTimeManager_.Init(Common.TimeManager.eCheckTimeType.TIME_ATACK_COUNT, 0, 0);
		}

		protected override void GetStageData()
		{
			//ステージデータの取得
			base.GetStageData();
			//levelDataから現在のレベルのステータスをセットする
			StageLevelParam_ = _LevelData.sheets[0].list[StageParam_._LevelId];
			SettingObstacleCreateParcent();
		}

		protected override IEnumerator SettingCommonCanvas()
		{
			// This method has no yield, so the switch runs as soon as it is called, and the base
			// coroutine is returned for the caller to run.
			switch (StageParam_._StageType)
				{
					case StageParam.eSTAGE_TYPE.NORMAL:
						_CommonSettingParameter._SubTime = false;
						_CommonSettingParameter._SubScore = false;
						break;

					case StageParam.eSTAGE_TYPE.ENDRESS:
						_CommonSettingParameter._SubScore = true;
						Common.CommonCanvas._Instance.GetSubHeader_.getHeaderKnockoutCount.SettingCountImage(_EndressModeScoreText, _MiniGameData._KnockOutCountPositionX);
						break;
					default:
						break;
				}

			return base.SettingCommonCanvas();
		}

		public override IEnumerator Initialize()
		{
			//共通部分の初期化
			yield return base.Initialize();
		}

		public override IEnumerator Uninitialize()
		{
			//共通部分の終了		
			yield return base.Uninitialize();
		}

		protected override IEnumerator GameLoop()
		{
			yield return base.GameLoop();
		}

		protected override IEnumerator GameStart()
		{
			//プレイヤー走らせる(イマイチな実装orz)
			_PlayerManager.SetPlayerStateStart();

			MainGameStatus_ = eMAINGAME_STATUS.COUNT_DOWN;

			yield return base.GameStart();
		}

		protected override IEnumerator CountDown()
		{
			yield return base.CountDown();
			StartCoroutine(Common.GameManager._Instance.getTimeManager_.CheckTime());
			// The control switches to EXEC only after the base countdown finishes, so field
			// movement and rays start once the countdown is over.
			_GameControl.SetExec();
		}

		protected override IEnumerator MainGameProcess()
		{
			yield return base.MainGameProcess();
		}

		protected override IEnumerator GameEnd()
		{
			Common.GameManager._Instance.getTimeManager_.isCheckTimeFlag_ = false;

			yield return base.GameEnd();
		}

		protected override IEnumerator GameEndEfect()
		{
			yield return base.GameEndEfect();
		}


		protected override void SaveScore()
		{
			//勝ったならスコアをデータに保存
			if (WinLose_ == Common.CommonDefine.eWIN_LOSE.WIN)
			{
				switch (StageParam_._StageType)
				{
					case StageParam.eSTAGE_TYPE.ENDRESS:
						// Only ENDRESS stages store a score, and NewRecordListNum_ takes whatever
						// AddScore returns for this ranking.
						NewRecordListNum_ = UserData_.AddScore(_GameControl.getScore_, RankingId_, _RankingMasterData._DataList[RankingId_]._RankingType);
						break;
					default:
						break;
				}
			}
		}

		protected override void SaveAchieve()
		{
			//勝ったなら達成状況更新
			if (WinLose_ == Common.CommonDefine.eWIN_LOSE.WIN)
			{
				switch (StageParam_._StageType)
				{
					case StageParam.eSTAGE_TYPE.NORMAL:
						var result = UserData_.ClearStageSave(StageParam_._StageId);
						if (result)
						{
							Common.GameManager._Instance.getAchieveManager_.CheckAchieve(0, UserData_._ClearStageList.Count, Common.AchieveManager.eACHIEVE_TYPE.HIGH);
							SettingStageOpenFlag();
						}
						if (_PlayerManager.getNoMissFlag_)
						{
							// Achievement 4 is checked against its saved value plus one, so each
							// no-miss clear adds one.
							var _resultScore = UserData_._AchieveSaveList[4]._AchieveScore + 1;
							Common.GameManager._Instance.getAchieveManager_.CheckAchieve(4, _resultScore, Common.AchieveManager.eACHIEVE_TYPE.HIGH);
						}
						break;
					case StageParam.eSTAGE_TYPE.ENDRESS:
						// Gives the whole minutes of the run, treating the time difference as
						// seconds as the running total below does; for example, 150 gives 2.
						var _time = Mathf.Floor(Common.GameManager._Instance.getTimeManager_.getTimeDifference_/60);
						Debug.Log(_time);
						Common.GameManager._Instance.getAchieveManager_.CheckAchieve(3, _time, Common.AchieveManager.eACHIEVE_TYPE.HIGH);
						break;
					default:
						break;
				} 
				
				//実績の値を計算
				//玉壊しの個数
				var _tamaScore = UserData_._AchieveSaveList[1]._AchieveScore + _GameControl.getScore_;
				Common.GameManager._Instance.getAchieveManager_.CheckAchieve(1, _tamaScore, Common.AchieveManager.eACHIEVE_TYPE.HIGH);

				//経過時間の累計
				var _so_min = 0f;
				var _so_hyak = 0f; 
				var _so = UserData_._AchieveSaveList[2]._AchieveScore;
				// The saved total packs minutes times 100 plus seconds; for example, 305 unpacks
				// to 3 minutes and 5 seconds. A zero total skips the unpacking and both parts stay
				// 0.
				if(_so != 0) { _so_min = Mathf.Floor(_so / 100); _so_hyak = _so - (_so_min * 100); }

				// Adds this run's seconds to the unpacked total and repacks it. For example, 185
				// seconds plus 100 gives 285, which is 4 minutes and 45 seconds, stored as 445.
				var _tmp_sec = Common.GameManager._Instance.getTimeManager_.getTimeDifference_ + _so_min * 60 + _so_hyak;
				var _tmp_min = Mathf.Floor(_tmp_sec/60);
				var _tmp_hyak = Mathf.Floor(_tmp_sec - 60 * _tmp_min);
				var _result_score = _tmp_hyak + _tmp_min * 100;

				Common.GameManager._Instance.getAchieveManager_.CheckAchieve(2, _result_score, Common.AchieveManager.eACHIEVE_TYPE.HIGH);
			}
		}

		public override void StageLevelUp()
		{
			//StageLevelが最大を超えていないか
			if (StageLevel_ + 1 >= _LevelData.sheets[0].list.Count)
			{
				return;
			}
			base.StageLevelUp();
			StageLevelParam_ = _LevelData.sheets[0].list[StageLevel_];
			SettingObstacleCreateParcent();
			_PlayerManager.ChangeAnimationSpeed();
			Debug.Log(StageLevel_);
		}

		/// <summary>
		/// Rebuilds the odds table from the level row's comma-separated field, keying each value by
		/// its position cast to an obstacle type; "50,30,20" maps type 0 to 50, 1 to 30 and 2 to
		/// 20. A new dictionary replaces the old one, so no stale entries remain, and int.Parse
		/// throws on a non-numeric entry.
		/// </summary>
		void SettingObstacleCreateParcent()
		{
			//障害物の生成確率を出す
			ObstacleCreateParcent_ = new Dictionary<ObstacleManager.ObstacleType, int>();
			string[] _parcent = StageLevelParam_.DoorAndonMakibshiParcent_.Split(',');
			for (int i = 0; i < _parcent.Length; i++)
			{
				ObstacleCreateParcent_.Add((ObstacleManager.ObstacleType)i, int.Parse(_parcent[i]));
			}
		}
	}
}
