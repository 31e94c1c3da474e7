/*
 * Spawns the two duelling characters for a stage and turns each round's touch statuses into
 * animations, win points and a match winner. Init builds dictionaries keyed by side from the stage
 * character data, and it must run before the other methods, which look up LEFT and RIGHT in those
 * dictionaries. Each round, the touch-timing class sets character statuses and the miss flag.
 * TouchWinLose then plays the miss, attack or damage reactions and waits for the animations and
 * the miss effect. Once the game stage holds a winner direction, it runs GameEnd, which plays the
 * lose and win animations and clears the stage's game-loop flag. WaitCharacter resets positions,
 * animations and statuses between rounds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame09
{
    /// <summary>
    /// キャラクターマネージャー
    /// </summary>
    public class MiniGame09_CharacterManager : MonoBehaviour
    {
        /// <summary>
        /// モデル管理マネージャー
        /// </summary>
        [SerializeField, Header("モデル管理マネージャー")]
        private Common.ModelObjectManager _ModelObjectManager = null;

        /// <summary>
        /// ゲームステージコンテンツ
        /// </summary>
        [SerializeField, Header("ゲームステージコンテンツ")]
        private MiniGame09_GameStage _GameStage = null;

        /// <summary>
        /// キャラクターの左位置
        /// </summary>
        [SerializeField, Header("キャラクターの左位置")]
        private GameObject _CharacterLeftPosition = null;

        /// <summary>
        /// キャラクターの右位置
        /// </summary>
        [SerializeField, Header("キャラクターの右位置")]
        private GameObject _CharacterRightPosition = null;

        /// <summary>
        /// ステージごとのキャラクターデータ
        /// </summary>
        [SerializeField, Header("ステージごとのキャラクターデータ")]
        private MiniGame09_StageCharacterData _StageCharacterData = null;

        /// <summary>
        /// 左の勝利ポイント
        /// </summary>
        [SerializeField, Header("左の勝利ポイント")]
        private MiniGame09_WinPointManager _LeftWinPoint = null;

        /// <summary>
        /// 右の勝利ポイント
        /// </summary>
        [SerializeField, Header("右の勝利ポイント")]
        private MiniGame09_WinPointManager _RightWinPoint = null;

        /// <summary>
        /// 左右のキャラクターリスト
        /// </summary>
        private Dictionary<Common.CommonDefine.eDIR, MiniGame09_Character> CharacterList_ = null;

        /// <summary>
        /// 勝利ポイントリスト
        /// </summary>
        private Dictionary<Common.CommonDefine.eDIR, MiniGame09_WinPointManager> WinPointList_ = null;

        /// <summary>
        /// お手つきしたかのフラグ
        /// </summary>
        private bool TouchMissFlag_ = false;

        /// <summary>
        /// 左右のキャラクターリスト
        /// </summary>
        public Dictionary<Common.CommonDefine.eDIR, MiniGame09_Character> getCharacterList_ => CharacterList_;

        /// <summary>
        /// 勝利ポイントリスト
        /// </summary>
        public Dictionary<Common.CommonDefine.eDIR, MiniGame09_WinPointManager> getWinPointList_ => WinPointList_;

        /// <summary>
        /// お手つきしたかのフラグ
        /// </summary>
        public bool isTouchMissFlag_ { get => TouchMissFlag_; set => TouchMissFlag_ = value;}

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="StageId_"></param>
        public void Init(int StageId_)
        {
            // Both dictionaries are rebuilt on each call, so calling Init again starts from empty
            // maps instead of adding to the previous stage's keys.
            CharacterList_ = new Dictionary<Common.CommonDefine.eDIR, MiniGame09_Character>();

            WinPointList_ = new Dictionary<Common.CommonDefine.eDIR, MiniGame09_WinPointManager>();

            // StageId_ indexes CharactetrDataList_ directly, so it must be a valid zero-based
            // index. The stage's list needs at least two entries: entry 0 fills the left marker
            // and entry 1 the right.
            MiniGame09_StageCharacterData.StageCharacterParam LeftStageCharacterParam_ = _StageCharacterData.CharactetrDataList_[StageId_].LeftRightCharacterList_[0];
            MiniGame09_StageCharacterData.StageCharacterParam RightStageCharacterParam_ = _StageCharacterData.CharactetrDataList_[StageId_].LeftRightCharacterList_[1];

            // 左モデルの生成
            MiniGame09_Character LeftCharacter_ = _ModelObjectManager.ModelObjectCreate(LeftStageCharacterParam_.ModelType_, LeftStageCharacterParam_.CharacterId_, _CharacterLeftPosition.transform.localPosition, "STAY") as MiniGame09_Character;
            // Hands the character the stage's miss manager, this side's win-point display and its
            // data row.
            LeftCharacter_.SettingCharacterInit(_GameStage.getTouchMissManager_, _LeftWinPoint, LeftStageCharacterParam_);
            // The key comes from the data's Position_, not from the slot. The data must therefore
            // mark entry 0 as LEFT so that later LEFT lookups find this character.
            CharacterList_.Add(LeftStageCharacterParam_.Position_, LeftCharacter_);
            WinPointList_.Add(LeftStageCharacterParam_.Position_, _LeftWinPoint);

            // Resets this side's point row and shows the character's name in its configured
            // colour.
            WinPointList_[LeftStageCharacterParam_.Position_].Init(LeftStageCharacterParam_.CharacterName_, LeftStageCharacterParam_.NameColor_);

            // 右モデルの生成
            MiniGame09_Character RightCharacter_ = _ModelObjectManager.ModelObjectCreate(RightStageCharacterParam_.ModelType_, RightStageCharacterParam_.CharacterId_, _CharacterRightPosition.transform.localPosition, "STAY") as MiniGame09_Character;
            RightCharacter_.SettingCharacterInit(_GameStage.getTouchMissManager_, _RightWinPoint, RightStageCharacterParam_);
            CharacterList_.Add(RightStageCharacterParam_.Position_, RightCharacter_);

            // The key here is always RIGHT, while the next line reads the entry at Position_; if the
            // right entry's Position_ is not RIGHT, the next line throws KeyNotFoundException.
            WinPointList_.Add(Common.CommonDefine.eDIR.RIGHT, _RightWinPoint);
            WinPointList_[RightStageCharacterParam_.Position_].Init(RightStageCharacterParam_.CharacterName_, RightStageCharacterParam_.NameColor_);
        }

        /// <summary>
        /// 待機状態にする
        /// </summary>
        public void WaitCharacter()
        {
            // Clearing the miss flag lets GameMain play the white flash again on the next round.
            TouchMissFlag_ = false;

            // Puts both models back on the same start markers that Init spawned them at.
            CharacterList_[Common.CommonDefine.eDIR.LEFT].transform.localPosition = _CharacterLeftPosition.transform.localPosition;
            CharacterList_[Common.CommonDefine.eDIR.RIGHT].transform.localPosition = _CharacterRightPosition.transform.localPosition;

            // Each character returns to the STAY animation, WAIT status and face texture 0, ready
            // for the next touch.
            List<Common.CommonDefine.eDIR> KeyList_ = new List<Common.CommonDefine.eDIR>(CharacterList_.Keys);

            for (int i = 0; i < KeyList_.Count; ++i)
            {
                CharacterList_[KeyList_[i]].getAnimationManager_.AnimationChange("STAY", false, true);
                CharacterList_[KeyList_[i]].isStatus_ = MiniGame09_Character.eCHARACTER_STATUS.WAIT;
                CharacterList_[KeyList_[i]].getAnimationEvent_.FaceTextureSet(0);
            }
        }

        /// <summary>
        /// タッチの結果処理
        /// </summary>
        public IEnumerator TouchWinLose()
        {
            List<Common.CommonDefine.eDIR> KeyList_ = new List<Common.CommonDefine.eDIR>(CharacterList_.Keys);

            for (int i = 0; i < KeyList_.Count; ++i)
            {
                // The touch-timing class set these statuses: TOUCH_MISS is the false starter, and
                // TOUCH_WIN and TOUCH_LOSE come from a timed touch. Other statuses, such as
                // OPPONENT_TOUCH_MISS, get no reaction here.
                switch (CharacterList_[KeyList_[i]].isStatus_)
                {
                    case MiniGame09_Character.eCHARACTER_STATUS.TOUCH_MISS:
                        CharacterList_[KeyList_[i]].getAnimationManager_.AnimationChange("MISS", false, true);

                        // This is started on the pause manager and not awaited; the wait loop
                        // after the switch polls getWaitEndFlag_ instead.
                        Common.PauseManager._Instance.StartCoroutine(CharacterList_[KeyList_[i]].getAnimationManager_.WaitAnimation());

                        // どちらかがお手つきしていた場合
                        if (CharacterList_[KeyList_[i]].getTouchMissManager_.CheckTouchMissVal(CharacterList_[KeyList_[i]].getPositionType_) == true)
                        {
                            // A false start hands the match to the other side: a LEFT miss makes
                            // RIGHT the winner, and a RIGHT miss makes LEFT the winner.
                            switch (CharacterList_[KeyList_[i]].getPositionType_)
                            {
                                case Common.CommonDefine.eDIR.LEFT:
                                    _GameStage.isWinCharacterDir_ = Common.CommonDefine.eDIR.RIGHT;
                                    break;
                                case Common.CommonDefine.eDIR.RIGHT:
                                    _GameStage.isWinCharacterDir_ = Common.CommonDefine.eDIR.LEFT;
                                    break;
                            }
                        }

                        break;
                    case MiniGame09_Character.eCHARACTER_STATUS.TOUCH_WIN:
                        // The touch winner attacks and scores. AddPoint returns true only on the
                        // point that fills the last slot (for example the fifth of five), and that
                        // point makes this side the match winner.
                        CharacterList_[KeyList_[i]].AtackCharacter();

                        if (CharacterList_[KeyList_[i]].getWinPointManager_.AddPoint() == true)
                        {
                            _GameStage.isWinCharacterDir_ = CharacterList_[KeyList_[i]].getPositionType_;
                        }

                        break;
                    case MiniGame09_Character.eCHARACTER_STATUS.TOUCH_LOSE:
                        // The touch loser only plays damage; its point count does not change.
                        CharacterList_[KeyList_[i]].DamageCharacter();
                        break;
                }
            }

            // Both sides' animation wait flags must be clear before the result is judged, so
            // neither reaction is cut short.
            while (CharacterList_[Common.CommonDefine.eDIR.LEFT].getAnimationManager_.getWaitEndFlag_ == true || CharacterList_[Common.CommonDefine.eDIR.RIGHT].getAnimationManager_.getWaitEndFlag_ == true)
            {
                yield return null;
            }

            // Then waits until the miss effect is no longer being shown.
            while(_GameStage.getTouchMissManager_.getTouchMissEfectViewFlag_ == true)
            {
                yield return null;
            }

            // NONE means nobody has won the match yet. The coroutine simply returns, and GameMain
            // goes on to the next round.
            if(_GameStage.isWinCharacterDir_ != Common.CommonDefine.eDIR.NONE)
            {
                // The ending runs to completion before this coroutine returns, so GameMain sees
                // GameMain_ already false.
                yield return StartCoroutine(GameEnd());
            }
        }

        /// <summary>
        /// ゲーム終了処理
        /// </summary>
        private IEnumerator GameEnd()
        {
            // This is only reached when the winner direction is not NONE; the switch below takes
            // the opposite side as the loser.
            MiniGame09_Character WinCharacter_ = CharacterList_[_GameStage.isWinCharacterDir_];
            MiniGame09_Character LoseCharacter_ = null;

            switch (_GameStage.isWinCharacterDir_)
            {
                case Common.CommonDefine.eDIR.LEFT:
                    LoseCharacter_ = CharacterList_[Common.CommonDefine.eDIR.RIGHT];
                    break;
                case Common.CommonDefine.eDIR.RIGHT:
                    LoseCharacter_ = CharacterList_[Common.CommonDefine.eDIR.LEFT];
                    break;
            }

            // A loser who false-started is already playing MISS, so that animation is only waited
            // for. Any other loser plays LOSE first. In both cases the winner's WIN starts only
            // after the loser's animation has ended.
            if(LoseCharacter_.isStatus_ == MiniGame09_Character.eCHARACTER_STATUS.TOUCH_MISS)
            {
                yield return Common.PauseManager._Instance.StartCoroutine(LoseCharacter_.getAnimationManager_.WaitAnimation());
                WinCharacter_.getAnimationManager_.AnimationChange("WIN", true, true);

                yield return Common.PauseManager._Instance.StartCoroutine(WinCharacter_.getAnimationManager_.WaitAnimation());
            }
            else
            {
                LoseCharacter_.getAnimationManager_.AnimationChange("LOSE", false, true);
                yield return Common.PauseManager._Instance.StartCoroutine(LoseCharacter_.getAnimationManager_.WaitAnimation());

                WinCharacter_.getAnimationManager_.AnimationChange("WIN", true, true);

                yield return Common.PauseManager._Instance.StartCoroutine(WinCharacter_.getAnimationManager_.WaitAnimation());
            }

            // Clearing the flag stops GameMain's round loop, which then runs the stage's own
            // ending.
            _GameStage.setGameMain_ = false;
        }
    }
}
