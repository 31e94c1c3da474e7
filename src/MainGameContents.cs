/*
 * Base screen for one play of a stage, driven by MainGameStatus_. ContentsSetting loads the stage,
 * sets the music and header, and sets status GAMESTART. Initialize starts GameLoop, which runs the
 * phases in order. GameStart and MainGameProcess only wait until the status leaves their state; it
 * changes through setMainGameStatus_ or subclass code. CountDown sets MAINGAME itself. At the end,
 * subclasses save through the SaveScore and SaveAchieve hooks and may set NewRecordListNum_ to
 * show the rank-in window before the screen changes to stage select.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using SelraRia;
using Common;

public class MainGameContents : ContentsBase
{
	public enum eMAINGAME_STATUS
	{
		GAMESTART = 0,
		COUNT_DOWN = 1,
		MAINGAME = 2,
		GAMEEND = 3,
		GAMEEND_EFECT = 4,
		UNINITIALIZE = 5,
		NONE = -1,
	}

	[SerializeField, Header("ステージマスターデータ")]
	protected StageMasterData _StageMasterData;

	[SerializeField, Header("ランキングマスターデータ")]
	protected RankingMasterData _RankingMasterData;

	protected StageParam StageParam_;

	protected int RankingId_;

	protected int StageLevel_;

	protected MainGameContents.eMAINGAME_STATUS MainGameStatus_ = MainGameContents.eMAINGAME_STATUS.NONE;

	protected CommonDefine.eWIN_LOSE WinLose_ = CommonDefine.eWIN_LOSE.NONE;

	/// <summary>
	/// -1 means no new record. Any other value is the ranking list position passed to the rank-in
	/// window.
	/// </summary>
	protected int NewRecordListNum_ = -1;

	protected UserData UserData_;

	public RankingMasterData getRankingMasterData
	{
		get
		{
			return this._RankingMasterData;
		}
	}

	public MainGameContents.eMAINGAME_STATUS getMainGameStatus_
	{
		get
		{
			return this.MainGameStatus_;
		}
	}

	public MainGameContents.eMAINGAME_STATUS setMainGameStatus_
	{
		set
		{
			this.MainGameStatus_ = value;
		}
	}

	public StageParam getStageParam_
	{
		get
		{
			return this.StageParam_;
		}
	}

	public int getRankingId_
	{
		get
		{
			return this.RankingId_;
		}
	}

	public int getStageLevel_
	{
		get
		{
			return this.StageLevel_;
		}
	}

	public CommonDefine.eWIN_LOSE isWinLose_
	{
		get
		{
			return this.WinLose_;
		}
		set
		{
			this.WinLose_ = value;
		}
	}

	public override IEnumerator ContentsSetting()
	{
		this.UserData_ = GameManager._Instance.GetUserDataManager.IsUserData;

		// Sets the music to half of the stored BGM volume during play.
		OBVIVEXSoundManager.Instance.SettingBgmVolume(OBVIVEXSoundManager.Instance.volume.BgmVolume_ / 2f);
		OBVIVEXSoundManager.Instance.PlayBgm("game_bgm");
		this.GetStageData();
		CommonCanvas._Instance.GetHeader.SettingRightButton(CommonCanvas._Instance.GetHeader.getPauseSprite, new UnityAction(CommonCanvas._Instance.OnClickPouseStart));
		// This coroutine belongs to PauseManager rather than to this component.
		yield return PauseManager._Instance.StartCoroutine(this.SettingCommonCanvas());
		this.MainGameStatus_ = MainGameContents.eMAINGAME_STATUS.GAMESTART;
		yield break;
	}

	public override IEnumerator Initialize()
	{
		yield return base.Initialize();
		base.StartCoroutine(this.GameLoop());
		yield break;
	}

	public override IEnumerator Uninitialize()
	{
		// PauseManager's coroutines are cleared before the base teardown.
		PauseManager._Instance.DestroyCoroutine();
		yield return base.Uninitialize();
		yield break;
	}

	/// <summary>
	/// The stored stage id is used directly as an index into _StageList. Without stored data, entry
	/// 0 is used, and null is still written to GameManager.
	/// </summary>
	protected virtual void GetStageData()
	{
		StageData stageData = StorageDataSystem._Instance.DataRetrieve(StorageDataSystem.eDataType.STAGE_DATA) as StageData;
		if (stageData != null)
		{
			this.StageParam_ = this._StageMasterData._StageList[stageData._StageId];
		}
		else
		{
			this.StageParam_ = this._StageMasterData._StageList[0];
		}
		GameManager._Instance.setStageData_ = stageData;
		this.StageLevel_ = this.StageParam_._LevelId;
		this.RankingId_ = this._RankingMasterData.GetRankingIdForStageId(this.StageParam_._StageId);
	}

	protected virtual IEnumerator SettingCommonCanvas()
	{
		// Only NORMAL and BLOCK_MOVE_LIMIT stages show a stage name image; ENDRESS turns the name
		// off.
		switch (this.StageParam_._StageType)
		{
		case StageParam.eSTAGE_TYPE.NORMAL:
		case StageParam.eSTAGE_TYPE.BLOCK_MOVE_LIMIT:
			this._CommonSettingParameter._StageName = true;
			CommonCanvas._Instance.GetSubHeader_.SetTitleNameImage(this.StageParam_._StageNameImage);
			break;
		case StageParam.eSTAGE_TYPE.ENDRESS:
			this._CommonSettingParameter._StageName = false;
			break;
		}
		CommonCanvas._Instance.GetHeader.setTitleText = this.StageParam_._StageNameText;
		yield return base.ContentsSetting();
        // The pause button stays disabled after the base canvas setup.
        CommonCanvas._Instance.GetHeader.getRightButton.GetButton.interactable = false;
        yield break;
	}

	protected virtual IEnumerator GameLoop()
	{
		yield return base.StartCoroutine(this.GameStart());
		yield return base.StartCoroutine(this.CountDown());
		yield return base.StartCoroutine(this.MainGameProcess());
		// Waits one frame between the end of play and the save step.
		yield return null;
		yield return base.StartCoroutine(this.GameEnd());
		yield return base.StartCoroutine(this.GameEndEfect());
		yield break;
	}

	protected virtual IEnumerator GameStart()
	{
		while (this.MainGameStatus_ == MainGameContents.eMAINGAME_STATUS.GAMESTART)
		{
			yield return null;
		}
		yield break;
	}

	protected virtual IEnumerator CountDown()
	{
		OBVIVEXSoundManager.Instance.PlaySe("321go_se");
		yield return base.StartCoroutine(CommonCanvas._Instance.GameStartEfect("GameStart"));
		this.MainGameStatus_ = MainGameContents.eMAINGAME_STATUS.MAINGAME;
		yield break;
	}

	protected virtual IEnumerator MainGameProcess()
	{
		while (this.MainGameStatus_ == MainGameContents.eMAINGAME_STATUS.MAINGAME)
		{
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// The user data save runs on PauseManager and is not awaited, so the end effect starts while
	/// saving may still be running.
	/// </summary>
	protected virtual IEnumerator GameEnd()
	{
		this.SaveScore();
		this.SaveAchieve();
		PauseManager._Instance.StartCoroutine(GameManager._Instance.GetUserDataManager.SaveUd(this.UserData_));
		this.MainGameStatus_ = MainGameContents.eMAINGAME_STATUS.GAMEEND_EFECT;
		yield return null;
		yield break;
	}

	protected virtual IEnumerator GameEndEfect()
	{
		yield return base.StartCoroutine(this.BgmFade());
		// Statuses other than WIN and LOSE play no end sound.
		switch (this.WinLose_)
		{
		case CommonDefine.eWIN_LOSE.WIN:
			OBVIVEXSoundManager.Instance.PlaySe("dodon");
			break;
		case CommonDefine.eWIN_LOSE.LOSE:
			OBVIVEXSoundManager.Instance.PlaySe("beben");
			break;
		}
		yield return base.StartCoroutine(CommonCanvas._Instance.GameStartEfect("GameEnd"));
		if (this.NewRecordListNum_ != -1)
		{
			yield return base.StartCoroutine(this.RankInShowWindow());
		}
		this.MainGameStatus_ = MainGameContents.eMAINGAME_STATUS.UNINITIALIZE;
		ContentsManager._Instance.ChangeContent(ContentsManager.eContent.StageSelect);
		yield break;
	}

	protected virtual void SaveScore()
	{
	}

	protected virtual void SaveAchieve()
	{
	}

	public virtual void StageLevelUp()
	{
		this.StageLevel_++;
	}

	/// <summary>
	/// Stores what stage select should unlock. The next stage is offered only when it exists in
	/// _StageList, the current stage is cleared, the next stage is not yet cleared and it is not
	/// _FirstOpen. Example: stage 2 cleared, stage 3 uncleared and not _FirstOpen gives
	/// _OpenStageId 3. If every normal stage is cleared, the all-clear flag takes priority and the
	/// open id is reset to -1.
	/// </summary>
	protected void SettingStageOpenFlag()
	{
		int stageId = this.StageParam_._StageId;
		int nextStageId = this.StageParam_._StageId + 1;
		GameToStageSelectData gameToStageSelectData = new GameToStageSelectData();
		gameToStageSelectData._OpenStageId = -1;
		gameToStageSelectData._IsAllStageClear = false;
		if (this._StageMasterData._StageList.Count > nextStageId)
		{
			UserData userData = GameManager._Instance.GetUserDataManager.IsUserData;
			if (userData._ClearStageList.ContainsKey(stageId) && !userData._ClearStageList.ContainsKey(nextStageId) && !this._StageMasterData._StageList[nextStageId]._FirstOpen)
			{
				gameToStageSelectData._OpenStageId = nextStageId;
			}
		}
		if (this.IsAllNormalStageClear())
		{
			gameToStageSelectData._IsAllStageClear = true;
			gameToStageSelectData._OpenStageId = -1;
		}
		StorageDataSystem._Instance.DataStorage(StorageDataSystem.eDataType.GAME_TO_STAGESELECT_DATA, gameToStageSelectData);
	}

	/// <summary>
	/// ENDRESS stages are not counted. An empty stage list returns true, and missing master data
	/// returns false.
	/// </summary>
	public bool IsAllNormalStageClear()
	{
		if (this._StageMasterData != null)
		{
			UserData userData = GameManager._Instance.GetUserDataManager.IsUserData;
			using (List<StageParam>.Enumerator enumerator = this._StageMasterData._StageList.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					StageParam current = enumerator.Current;
					if (current._StageType == StageParam.eSTAGE_TYPE.NORMAL || current._StageType == StageParam.eSTAGE_TYPE.BLOCK_MOVE_LIMIT)
					{
						if (!userData._ClearStageList.ContainsKey(current._StageId))
						{
							return false;
						}
					}
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Lowers the music to 30% of its current volume at one volume unit per second. Example: from
	/// 1.0 the target is 0.3, reached after about 0.7 seconds. The final assignment lands exactly
	/// on the target, which the per-frame steps usually overshoot.
	/// </summary>
	public IEnumerator BgmFade()
	{
		float TargetVolume_ = OBVIVEXSoundManager.Instance.volume.isNowBgmVolume_ * 0.3f;
		float NowVolume_ = OBVIVEXSoundManager.Instance.volume.isNowBgmVolume_;
		while (TargetVolume_ < NowVolume_)
		{
			NowVolume_ -= Time.deltaTime;
			OBVIVEXSoundManager.Instance.SettingBgmVolume(NowVolume_);
			yield return null;
		}
		NowVolume_ = TargetVolume_;
		OBVIVEXSoundManager.Instance.SettingBgmVolume(NowVolume_);
	}

	private IEnumerator RankInShowWindow()
	{
		RankingMasterData.RankInData RankInData_ = new RankingMasterData.RankInData();
		RankInData_._RankInListNum = this.NewRecordListNum_;
		RankInData_._RankingId = this.RankingId_;
		RankInData_._RankingMasterData = this._RankingMasterData;
		StorageDataSystem._Instance.DataStorage(StorageDataSystem.eDataType.RANKIN_WINDOW_DATA, RankInData_);
		WindowSystem._Instance.WindowShow(WindowSystem.eWindowListId.RANKIN_WINDOW);
		// The RANKIN window is shown, but the wait ends only once no window is showing and the
		// RANKING window is the last one opened.
		while (WindowSystem._Instance.GetWindowShow || WindowSystem._Instance.getLastOpenWindowId_ != WindowSystem.eWindowListId.RANKING_WINDOW)
		{
			yield return null;
		}
		yield break;
	}
}
