using System.Collections.Generic;
using UnityEngine;
using Common;

namespace MiniGame07
{
/// <summary>
/// キャラクターの現在HPと最大HPを確かめて割合のゲージスライドにする
/// </summary>
   public class MniGame07_HpManager : MonoBehaviour
    {

        /// <summary>
        /// PLAYER_HP and ENEMEY_HP take the values 0 and 1.
        /// </summary>
        public enum eHP_TYPE
        {
            PLAYER_HP,
            ENEMEY_HP,
            NONE = -1
        }

        [SerializeField, Header("HPゲージリスト")]
        private List<HpGauge> HpGaugeList_;


        /// <summary>
        /// 事前にHPゲージをリストに格納
        /// </summary>
        /// <param name="Num_">キャラリストの番号</param>
        /// <param name="HpMax_">初期最大HP</param>
        public void GaugeInit(int Num_,int HpMax_)
        {
            // A number past the end of the list is ignored here, but SetHpGauge does not make the
            // same check.
            if (HpGaugeList_.Count <= Num_) return;

            HpGaugeList_[Num_].Init(HpMax_);
        }


        public void SetHpGauge(int Num_,int SetValue_)
        {
            // The number must be a valid index into the gauge list.
            HpGaugeList_[Num_].SetHp(SetValue_);
        }

        private void Start()
        {
        }
    }
}
