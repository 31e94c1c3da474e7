/*
 * Spawns characters onto the stage lines in timed waves and switches to a boss once enough enemies
 * have been counted. Init parses the level's comma-separated boss HP and boss timing strings into
 * parallel lists and resets the counters. StartShowCharacter then runs ShowCharacter, which
 * repeatedly spawns either a wave through SetShowCharacter or a boss through SetShowBoss, then
 * waits ShowInterval_. KillCountPlus advances ShowBossTimingCount_, and both spawners compare it
 * with the current BossShowList_ entry. CharacterShowFlag_ is shared: SetShowBoss and
 * AllCharacterStop clear it to end the loop, and Init must run before the loop because it creates
 * the lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;

namespace MiniGame08{
	public class MiniGame08_CharacterManager : MonoBehaviour {

		/// <summary>
		/// キャラを作成する間隔
		/// </summary>
		private const float cCREATE_CHARA_INTERVAL = 0.4f;

		[SerializeField,HeaderAttribute("3Dモデルマネージャー")]
		private ModelObjectManager _ModelObjectManager;

		[SerializeField,HeaderAttribute("キャラクターの移動するライン")]
		private Minigame08_CharacterLine _CharacterLine;

		[SerializeField,HeaderAttribute("GameContent")]
		private Minigame08_GameStage _GameStageContent;

		[SerializeField,HeaderAttribute("プレイヤーのHP")]
		private HpGauge _HpGauge;
		public Minigame08_GameStage getGameStageContent_{
			get{return _GameStageContent;}
		}
		public HpGauge isHpGauge_{
			get{return _HpGauge;}
		}

		[SerializeField,HeaderAttribute("火縄管理マネージャー")]
		private MiniGame08_Gun _GunManager;
		public MiniGame08_Gun getGunManager_{
			get{ return _GunManager; }
		}

		/// <summary>
		/// Keeps the ShowCharacter loop running; cleared by SetShowBoss, AllCharacterStop or the
		/// setter.
		/// </summary>
		private bool CharacterShowFlag_;
		public bool setCharacterShowFlag_{
			set{CharacterShowFlag_ = value;}
		}

		private int KillEnemyCount_;
		public int getKillEnemyCount_{
			get{return KillEnemyCount_;}
		}

		private float KillBossTime_;
		public float isKillBossTime_{
			get{ return KillBossTime_; }
			set{ KillBossTime_ = value; }
		}

		/// <summary>
		/// Starts at the level's EnemyVal_ and drops by one for each KillCountPlus call.
		/// </summary>
		private int RestEnemyVal_;
		public int getRestEnemyVal_{
			get{ return RestEnemyVal_; }
		}

		/// <summary>
		/// Running count of KillCountPlus calls since Init, compared against boss timings; it is
		/// not reset when a boss appears.
		/// </summary>
		private int ShowBossTimingCount_;
		/// <summary>
		/// Init the specified SetKillBossTime_.
		/// </summary>
		/// <param name="SetKillBossTime_">Set kill boss time.</param>
		public void Init( float SetKillBossTime_ ) {
			ShowBossTimingCount_ = 0;
			ShowBossCount_ = 0;
			KillBossTime_ = SetKillBossTime_;
			RestEnemyVal_ = 0;

			BossHpList_ = new List<int>();
			BossShowList_ = new List<int>();

			string[] m_Tmp_BossHp_ = _GameStageContent.getLevelParam_.BossHp_.Split( new char[]{','} );
			string[] m_Tmp_ShowTiming_ = _GameStageContent.getLevelParam_.BossShowTiming_.Split( new char[]{','} );
			// The loop length comes from the timing list, so BossHp_ needs at least as many
			// entries; int.Parse throws on a non-numeric entry. For example, timings "5,10" with
			// HP "3,6" give BossShowList_ [5,10] and BossHpList_ [3,6].
			for( int m_i = 0; m_i < m_Tmp_ShowTiming_.Length; m_i++ ) {
				BossHpList_.Add( int.Parse( m_Tmp_BossHp_[m_i] ) );
				BossShowList_.Add( int.Parse( m_Tmp_ShowTiming_[m_i] ) );
			}
			RestEnemyVal_ = _GameStageContent.getLevelParam_.EnemyVal_;
		}

		private List<int> BossHpList_;
		private List<int> BossShowList_;

		private Coroutine ShowCoroutine_;
		public void StartShowCharacter() {
			// Stops a running spawn loop first, so only one ShowCharacter coroutine runs at a
			// time.
			if( ShowCoroutine_ != null ) {
				StopCoroutine( ShowCoroutine_ );
				ShowCoroutine_ = null;
			}
			ShowCoroutine_ = StartCoroutine( ShowCharacter() );
		}

		private int ShowBossCount_;
		public IEnumerator ShowCharacter() {
			CharacterShowFlag_ = true;

			while( CharacterShowFlag_ ) {
				// With a timing of 5, the boss comes once 4 kills are counted, so the boss
				// replaces the next wave.
				if( ShowBossTimingCount_ >= BossShowList_[ShowBossCount_] - 1 ) {
					yield return StartCoroutine( SetShowBoss() );
				}
				else {
					yield return StartCoroutine( SetShowCharacter() );
				}

				float m_Count_ = 0.0f;
				// Counts the interval by adding deltaTime each frame.
				while( m_Count_ < _GameStageContent.getLevelParam_.ShowInterval_ ) {
					m_Count_ += Time.deltaTime;
					yield return null;
				}
			}

			ShowCoroutine_ = null;
			yield break;
		}

		private IEnumerator SetShowCharacter() {
			// The integer Random.Range excludes its upper bound, so one wave has between 1 and the
			// line count of characters.
			int m_ShowVal_ = Random.Range( 1, _CharacterLine.getLineDictionary_.Count + 1 );
			List<int> m_LineNumList_ = new List<int>();

			// Each chosen line index is removed at the end of the iteration, so no two characters
			// of one wave share a line.
			for( int m_i = 0; m_i < _CharacterLine.getLineDictionary_.Count; m_i++ ) {
				m_LineNumList_.Add( m_i );
			}

			for( int m_i = 0; m_i < m_ShowVal_; m_i++ ) {
				ModelObjectBase.eMODEL_TYPE m_CharacterType_ = ModelObjectBase.eMODEL_TYPE.NONE;
				// Before the first kill every spawn is an enemy, and the first character of each
				// wave always is.
				if( KillEnemyCount_ == 0 || m_i == 0 ) {
					m_CharacterType_ = ModelObjectBase.eMODEL_TYPE.ENEMY;
				}
				else {
					m_CharacterType_ = (ModelObjectBase.eMODEL_TYPE)Random.Range( 0, 2 );
				}

				// Skips an enemy that would reach the boss threshold; with timing 5 and 3 kills,
				// m_i = 1 gives 4 ≥ 4 and is skipped. Its line stays available.
				if( m_CharacterType_ == ModelObjectBase.eMODEL_TYPE.ENEMY && ((m_i + ShowBossTimingCount_) >= BossShowList_[ShowBossCount_] - 1) ) {
					continue;
				}

				Vector3 m_ShowLinePosition_ = Vector3.zero;
				int m_LineNum_ = Random.Range( 0, m_LineNumList_.Count );
				m_ShowLinePosition_ = _CharacterLine.GetLinePosition( (Minigame08_CharacterLine.eLINE_TYPE)m_LineNumList_[m_LineNum_] );

				MiniGame08_CharacterBase m_ModelObjectBase_ = _ModelObjectManager.ModelObjectCreate( m_CharacterType_, 0, m_ShowLinePosition_, "RUN" ) as MiniGame08_CharacterBase;

				int m_ShowTypeRandom_ = Random.Range( 0, 3 );

				// ランダムで走り方を設定する
				if( m_CharacterType_ == ModelObjectBase.eMODEL_TYPE.ENEMY ) {
					// Enemies may get status 0, 1 or 2, while other types get only 1 or 2.
					m_ShowTypeRandom_ = Random.Range( 0, 3 );
				}
				else {
					m_ShowTypeRandom_ = Random.Range( 1, 3 );
				}

				m_ModelObjectBase_.isCharacterStatus_ = (MiniGame08_CharacterBase.eCHARACTER_STATUS)(m_ShowTypeRandom_);
				StartCoroutine( m_ModelObjectBase_.ShowStage( this, _CharacterLine, _GameStageContent.getLevelParam_.CharacterSpeed_, (Minigame08_CharacterLine.eLINE_TYPE)m_LineNumList_[m_LineNum_] ) );
				m_LineNumList_.RemoveAt( m_LineNum_ );
				// Spaces the characters of a wave 0.4 seconds apart.
				yield return new WaitForSeconds( cCREATE_CHARA_INTERVAL );
			}
		}

		/// <summary>
		/// ボスの出現
		/// </summary>
		/// <returns>The show boss.</returns>
		private IEnumerator SetShowBoss() {
			int m_CharacterCnt_ = 0;
			// Checks every frame and waits until no boss, enemy or player models remain in the
			// manager.
			do {
				m_CharacterCnt_ = _ModelObjectManager.getCreateModelDictionary_[ModelObjectBase.eMODEL_TYPE.BOSS].Count +  _ModelObjectManager.getCreateModelDictionary_[ModelObjectBase.eMODEL_TYPE.ENEMY].Count + _ModelObjectManager.getCreateModelDictionary_[ModelObjectBase.eMODEL_TYPE.PLAYER].Count;
				yield return null;
			}while( m_CharacterCnt_ != 0 );

			Vector3 m_ShowLinePosition_ = Vector3.zero;
			m_ShowLinePosition_ = _CharacterLine.GetLinePosition( Minigame08_CharacterLine.eLINE_TYPE.CENTER );

			// Clears the flag so the outer loop ends after this boss appears.
			CharacterShowFlag_ = false;

			MiniGame08_Boss00 m_ModelObjectBase_ = _ModelObjectManager.ModelObjectCreate( ModelObjectBase.eMODEL_TYPE.BOSS, 0, m_ShowLinePosition_, "STAY" ) as MiniGame08_Boss00;
			m_ModelObjectBase_.isCharacterStatus_ = MiniGame08_CharacterBase.eCHARACTER_STATUS.SHOW_JUMP;
			// The HP comes from the entry for the current boss index, which is then advanced so
			// the next boss uses the next entry.
			m_ModelObjectBase_.setCharacterHp_ = BossHpList_[ShowBossCount_];
			m_ModelObjectBase_.HpTextUpdate();

			ShowBossCount_++;
			// Holds the spawn loop until the boss's ShowStage coroutine finishes.
			yield return StartCoroutine( m_ModelObjectBase_.ShowStage( this, _CharacterLine, _GameStageContent.getLevelParam_.CharacterSpeed_, Minigame08_CharacterLine.eLINE_TYPE.CENTER ) );
		}

		/// <summary>
		/// キャラクター達を停止させる
		/// </summary>
		public void AllCharacterStop() {
			// Copies the models into a new list and sets each one to GAME_END. The cast requires
			// every model to be a MiniGame08_CharacterBase.
			List<ModelObjectBase> m_Model_List_ = new List<ModelObjectBase>( _ModelObjectManager.getCreateModelDictionary_[ModelObjectBase.eMODEL_TYPE.PLAYER] );
			m_Model_List_.AddRange( _ModelObjectManager.getCreateModelDictionary_[ModelObjectBase.eMODEL_TYPE.ENEMY] );
			m_Model_List_.AddRange( _ModelObjectManager.getCreateModelDictionary_[ModelObjectBase.eMODEL_TYPE.BOSS] );
			for (int i = 0; i < m_Model_List_.Count; i++) {
				MiniGame08_CharacterBase m_ModelObjectBase = (MiniGame08_CharacterBase)m_Model_List_[i];
				m_ModelObjectBase.isCharacterStatus_ = MiniGame08_CharacterBase.eCHARACTER_STATUS.GAME_END;
			}
			CharacterShowFlag_ = false;
		}

		/// <summary>
		/// Stores the result on the stage and moves the main game status to GAMEEND.
		/// </summary>
		public void GameEnd( Common.CommonDefine.eWIN_LOSE WinLose_ ) {
			_GameStageContent.isWinLose_ = WinLose_;
			_GameStageContent.setMainGameStatus_ = MainGameContents.eMAINGAME_STATUS.GAMEEND;
		}

		/// <summary>
		/// 敵を倒した数をプラスする
		/// </summary>
		public void KillCountPlus() {
			// Each call adds one to the kill count and the header knockout score, lowers the
			// remaining enemies and moves closer to the next boss.
			KillEnemyCount_++;
			CommonCanvas._Instance.GetSubHeader_.getHeaderKnockoutCount.AddScore( 1 );
			RestEnemyVal_--;

			ShowBossTimingCount_++;
		}
	}
}
