/*
 * Sets up one play of the minigame. ContentsSetting starts the BGM at half volume and picks the
 * stage from saved stage data, or the first stage if there is none. It then loads that stage's
 * level row, configures the headers by stage type, and after the base setup initializes the game
 * control and starts the timer. Initialize enables scrolling for normal stages and starts the
 * game's main coroutine. During play, StageLevelUp advances the level row that the player and
 * other objects read through getStageLevelData_.
 */
using UnityEngine;
using System.Collections;

namespace MiniGame01
{
	public class Minigame01_GameStage : SelraRia.ContentsBase
	{
		/// <summary>
        /// ステージマスターデータ ScriptableObject
        /// </summary>
		[SerializeField][Header("ステージマスターデータ")]
		StageMasterData _StageMasterData;
		/// <summary>
        /// ステージレベルマスターデータ ScriptableObject
        /// </summary>
		[SerializeField][Header("ステージレベルマスターデータ")]
		MiniGame01_StageLevel _StageLevelMasterData;
		/// <summary>
        /// ランキングマスターデータ ScriptableObject
        /// </summary>
		[SerializeField][Header("ランキングマスターデータ")]
		RankingMasterData _RankingMasterData;
		/// <summary>
        /// ミニゲーム01 制御オブジェクトインスタンス
        /// </summary>
		[SerializeField][Header("ミニゲーム01　制御クラス")]
		MiniGame01_GameControl _GameControl;
		
		/// <summary>
		/// Both are filled in ContentsSetting, so their getters should only be read after that
		/// coroutine has run.
		/// </summary>
		StageParam StageParam_;						//!< ステージパラメータ
		MiniGame01_StageLevel.Param StageLevelData_;//!< ステージレベルデータ
	
		/// <summary>
		/// Index of the current row in sheets[0].list; it starts at the stage's _LevelId and
		/// changes only through StageLevelUp.
		/// </summary>
		int StageLevel_;	//!< ステージレベル

		/// <summary>
		/// ランキングマスターデータを取得
		/// </summary>
		/// <value>ランキングマスターデータ</value>
		public RankingMasterData getRankingMasterData
		{
			get { return _RankingMasterData; }
		}

		/// <summary>
		/// ゲームコントロールプロパティ
		/// </summary>
		/// <value>ミニゲーム01 制御クラスのインスタンス</value>
		public MiniGame01_GameControl getGameControl_
		{
			get { return _GameControl; }
		}

		/// <summary>
		/// ステージパラメータプロパティ
		/// </summary>
		/// <value>ステージパラメータ</value>
		public StageParam getStageParam_
		{
			get { return StageParam_; }
		}

		/// <summary>
		/// ステージレベルプロパティ
		/// </summary>
		/// <value>ステージレベルデータ</value>
		public MiniGame01_StageLevel.Param getStageLevelData_
		{
			get { return StageLevelData_; }
		}

		/// <summary>
		/// ゲーム更新前処理
		/// 楽曲の再生とボリューム設定なども行う
		/// ゲームモード別ステージ情報の設定も行う
		/// </summary>
		/// <returns></returns>
		public override IEnumerator ContentsSetting()
		{
			SelraRia.OBVIVEXSoundManager.Instance.SettingBgmVolume(
				(SelraRia.OBVIVEXSoundManager.Instance.volume.BgmVolume_ / 2f)
				);
			SelraRia.OBVIVEXSoundManager.Instance.PlayBgm("game_bgm");

			//	セーブデータ存在チェック
			var StageData_ = SelraRia.StorageDataSystem._Instance.DataRetrieve(
				SelraRia.StorageDataSystem.eDataType.STAGE_DATA
				) as StageData;
			
			//	共通ヘッダー 右上のボタン配置
			Common.CommonCanvas._Instance.GetHeader.SettingRightButton(
				Common.CommonCanvas._Instance.GetHeader.getPauseSprite,
				Common.CommonCanvas._Instance.OnClickPouseStart
				);
			
			//	セーブデータがあった場合のみ
			if(StageData_ != null )
			{
				// The saved _StageId is used directly as a list index, and _LevelId likewise as an
				// index into sheets[0].list, so ids must match list positions.
				StageParam_ = _StageMasterData._StageList[ StageData_._StageId ];
				StageLevelData_ = _StageLevelMasterData.sheets[0].list[ StageParam_._LevelId ];
			}
			else	//	ノーマルモードのステージ１から
			{
				StageParam_ = _StageMasterData._StageList[0];
				StageLevelData_ = _StageLevelMasterData.sheets[0].list[ StageParam_._LevelId ];
			}
			
			// Normal stages show their name image and turn _SubTime off, and endless stages turn
			// _SubTime on and _StageName off; any other type leaves the settings unchanged.
			switch( StageParam_._StageType )
			{
				case StageParam.eSTAGE_TYPE.NORMAL:
					Common.CommonCanvas._Instance.GetSubHeader_.SetTitleNameImage(
						StageParam_._StageNameImage
						);
					_CommonSettingParameter._SubTime = false;
					break;
				case StageParam.eSTAGE_TYPE.ENDRESS:			
					_CommonSettingParameter._SubTime = true;
					_CommonSettingParameter._StageName = false;
					break;
			}
			
			StageLevel_ = StageParam_._LevelId;
			
			Common.GameManager._Instance.setStageData_
			= StageData_;
			
			Common.CommonCanvas._Instance.GetHeader.setTitleText
			= StageParam_._StageNameText;		
			
			
			yield return base.ContentsSetting();			
			Common.GameManager._Instance.setStageData_
			= StageData_;
			// GameControlInit runs only after the base setup has finished; after it, the pause
			// button is disabled and the time manager starts a TIME_ATACK_COUNT count with both
			// values at zero.
			_GameControl.GameControlInit();			
			// ゲーム停止ボタン無効に
			Common.CommonCanvas._Instance.GetHeader.getRightButton.GetButton.interactable = false;
			// タイム初期化 時間計測開始
			Common.GameManager._Instance.getTimeManager_.Init(
				Common.TimeManager.eCheckTimeType.TIME_ATACK_COUNT,
				0f,
				0f
				);
		}
		
		/// <summary>
		/// 初期化
		/// </summary>
		/// <returns>IEnumerator yield</returns>
		public override IEnumerator Initialize()
		{
			// StartCoroutine runs GameMain on this stage object, so it stops if this object is
			// disabled or destroyed.
			yield return base.Initialize();
			//	ノーマルモード時はスクロールを設定
			if( StageParam_._StageType == StageParam.eSTAGE_TYPE.NORMAL)
			{	
				_GameControl.SetScroll();
			}
			//	ゲームメイン更新開始
			StartCoroutine( _GameControl.GameMain() );
		}
		
		/// <summary>
		/// ゲーム終了時 開放処理
		/// </summary>
		/// <returns>IEnumerator yield</returns>
		public override IEnumerator Uninitialize()
		{
			yield return base.Uninitialize();
		}
		
		/// <summary>
		/// ステージレベルアップ
		/// </summary>
		public void StageLevelUp()
		{
			// Already on the last row, nothing changes; with 5 rows, levels 0 to 3 advance by one
			// and level 4 stays.
			if ( StageLevel_ >= _StageLevelMasterData.sheets[0].list.Count - 1 )
			{
				return;
			}
			StageLevel_++;
			if ( StageLevel_ >= _StageLevelMasterData.sheets[0].list.Count )
			{
				// ステージ最終レベルに制限
				StageLevel_ = _StageLevelMasterData.sheets[0].list.Count -1;
			}
			// The row is swapped in place, so the player's next read of MoveSpeed_ already uses
			// the new level.
			StageLevelData_ = _StageLevelMasterData.sheets[0].list[ StageLevel_ ];
		}

		/// <summary>
		/// True only when every NORMAL stage's _StageId is in the user's _ClearStageList; other
		/// stage types are ignored, a missing master asset gives false, and a list with no NORMAL
		/// stage gives true.
		/// </summary>
		public bool IsAllNormalStageClear()
		{
			if( _StageMasterData != null ){
				var userData	= Common.GameManager._Instance.GetUserDataManager.IsUserData;
				foreach( StageParam sp in _StageMasterData._StageList )
				{
					if( sp._StageType == StageParam.eSTAGE_TYPE.NORMAL  )
					{
						if( userData._ClearStageList.ContainsKey( sp._StageId ) == false )
						{
							return false;
						}
					}
				}
				return true;
			}
			return false;
		}	
		
	}
}
