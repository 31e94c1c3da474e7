/*
 * Spawns the runners and passes state changes out to them. PlayerInit must run first: it builds
 * PlayerList_ keyed by direction and PlayerListKeys_ holding the keys in spawn order, and every
 * other method returns early while the dictionary is null. Runners with HitFlag_ set are skipped
 * for goal moves and counted as finished. Game over is sent to _GameControl only when every runner
 * is hit.
 */
using Common;
using System.Collections.Generic;
using UnityEngine;
using SelraRia;

namespace MiniGame10
{
    public class PlayerManager : MonoBehaviour
    {
        // ▼ ゲームコントロール
        [SerializeField, Header("ゲームコントロール オブジェクト")]
        public MiniGame10_GameControl _GameControl = null;
        /// <summary>
        /// Cleared by any call to CheckGameOver, which a runner makes only after it is damaged. It
        /// is reset only by PlayerInit.
        /// </summary>
        private bool NoMissFlag_ = true;    // 最初から一回もダメージを受けていないフラグ
        public bool getNoMissFlag_ { get { return NoMissFlag_; } }  // 最初から一回もダメージを受けていないフラグ

        [SerializeField, Header("プレイヤー用プレハブ")]
        public PlayerControl _Prefab = null;

        [SerializeField, Header("ミニゲームデータ ScriptableObject")]
        private MiniGame10Data _MinigameData = null;

        private Dictionary<CommonDefine.eDIR, PlayerControl> PlayerList_;
        /// <summary>
        /// Keeps the spawn order, so the loops visit runners as LEFT, CENTER, RIGHT, not in
        /// dictionary order.
        /// </summary>
        private List<CommonDefine.eDIR> PlayerListKeys_;

        [SerializeField, Header("設定するマテリアルリスト")]
        List<Material> _SetMaterialList = null;

        // ▼プレイヤーの状態をスタートにセット
        public void SetPlayerStateStart()
        {
            if (PlayerList_ == null) return;
            for (int ii = 0; ii < PlayerListKeys_.Count; ii++)
            {
                PlayerControl pc = PlayerList_[PlayerListKeys_[ii]];
                if (pc == null) continue;
                pc.SetPlayerStateStart();
            }
        }
        // ▼プレイヤーの状態を走るにセット
        public void SetPlayerStateRun()
        {
            if (PlayerList_ == null) return;
            for (int ii = 0; ii < PlayerListKeys_.Count; ii++)
            {
                PlayerControl pc = PlayerList_[PlayerListKeys_[ii]];
                if (pc == null) continue;
                pc.SetPlayerStateRun();
            }
        }

        // ▼プレイヤーの状態をゴールにセット
        public void SetPlayerStateGoal()
        {
            if (PlayerList_ == null) return;
            for (int ii = 0; ii < PlayerListKeys_.Count; ii++)
            {
                PlayerControl pc = PlayerList_[PlayerListKeys_[ii]];
                if (pc == null) continue;
                if(!pc.getHitFlag_)
                {
                    // Runners already hit stay in their damage slide and are not pulled into the
                    // goal.
                    pc.SetPlayerStateGoal();
                }
            }
        }

        // ▼プレイヤーの状態を移動ゴールにセット
        public void SetPlayerStateGoalRun()
        {
            if (PlayerList_ == null) return;
            for (int ii = 0; ii < PlayerListKeys_.Count; ii++)
            {
                PlayerControl pc = PlayerList_[PlayerListKeys_[ii]];
                if (pc == null) continue;
                if (!pc.getHitFlag_)
                {
                    pc.SetPlayerStateGoalRun();
                }
            }
            // Clear is reported even when every runner has been hit, as long as the list exists.
            _GameControl.SetClear();
        }

        // ▼プレイヤーのゴールが終了したかフラグチェック
        public bool CheckGoalMoveEnd()
        {
            if (PlayerList_ == null) return false;
            for (int ii = 0; ii < PlayerListKeys_.Count; ii++)
            {
                PlayerControl pc = PlayerList_[PlayerListKeys_[ii]];
                if (pc == null) continue;
                // A hit runner counts as finished. If every runner is hit, the loop finds nothing
                // pending and returns true.
                if (!pc.getHitFlag_ && !pc.CheckGoalEnd())
                {
                    return false;
                }
            }
            return true;
        }
        // ▼全プレイヤーがダメージを受けたかチェックしてゲームオーバーにする
        public void CheckGameOver()
        {
            // This is cleared before the null check, so any damage report ends the no-miss state
            // even before the list exists.
            NoMissFlag_ = false;

            if (PlayerList_ == null) return;
            for (int ii = 0; ii < PlayerListKeys_.Count; ii++)
            {
                PlayerControl pc = PlayerList_[PlayerListKeys_[ii]];
                if (pc == null) continue;
                if (!pc.getHitFlag_)
                {
                    // One runner still unhit is enough to continue. For example, with three
                    // runners and two hit, the method returns here without game over.
                    return;
                }
            }

            _GameControl.SetGameover();
        }

        // ▼アニメーションのスピードチェンジ
        public void ChangeAnimationSpeed()
        {
            if (PlayerList_ == null) return;
            for (int ii = 0; ii < PlayerListKeys_.Count; ii++)
            {
                PlayerControl pc = PlayerList_[PlayerListKeys_[ii]];
                if (pc == null) continue;
                // Called so that running animations follow a new MoveSpeed_ after the level
                // parameters change.
                pc.getAnimationManager_.AnimationSpeedChange(_GameControl.getStageLevelParam_.MoveSpeed_);
            }
        }

        public void PlayerInit()
        {
            PlayerList_ = new Dictionary<CommonDefine.eDIR, PlayerControl>();
            PlayerListKeys_ = new List<CommonDefine.eDIR>();
            NoMissFlag_ = true;
            // 1Pから人数分作成
            for (int ii = 0; ii < _MinigameData.PlayerNum; ii++)
            {
                // 作成する向きのポジションを設定・指定
                Vector3 SetPosition_ = new Vector3(_MinigameData.PlayerStartPos[ii].x, _MinigameData.PlayerStartPos[ii].y, _MinigameData.PlayerStartPos[ii].z * _GameControl.getStageLevelParam_.MoveSpeed_ );

                // インスタンス設置
                Vector3 SetRotation_ = new Vector3(0.0f, 180.0f, 0.0f);
                // The runner is spawned with no rotation and then turned 180 degrees about Y.
                PlayerControl SetPlayer = Instantiate(_Prefab, SetPosition_, Quaternion.identity);
                SetPlayer.transform.Rotate(SetRotation_);
                // Parenting is needed because PlayerControl.Start reads PlayerManager from
                // transform.parent.
                SetPlayer.transform.parent = this.transform;

                // Indices 0, 1 and 2 map to LEFT, CENTER and RIGHT with matching tags. Any later
                // index keeps NONE, and because Dictionary.Add rejects a repeated key, only one
                // such runner can be added.
                CommonDefine.eDIR SetDir_ = CommonDefine.eDIR.NONE;
                // 対応したタグの設置
                switch (ii)
                {
                    case 0:
                        SetPlayer.tag = "Player_L";
                        SetDir_ = CommonDefine.eDIR.LEFT;
                        break;
                    case 1:
                        SetPlayer.tag = "Player_C";
                        SetDir_ = CommonDefine.eDIR.CENTER;
                        break;
                    case 2:
                        SetPlayer.tag = "Player_R";
                        SetDir_ = CommonDefine.eDIR.RIGHT;
                        break;
                }
                PlayerList_.Add(SetDir_, SetPlayer);
                PlayerListKeys_.Add(SetDir_);
                // _SetMaterialList needs at least PlayerNum entries, one material per spawn index.
                PlayerList_[SetDir_].getBodyMeshRenderer.material = _SetMaterialList[ii];
            }
        }
    }
}
