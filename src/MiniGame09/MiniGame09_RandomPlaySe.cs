/*
 * Plays a named sound effect at random moments for as long as the loop runs. Every _PlayInterval
 * seconds it rolls a number from 0 to 99 and plays the effect when the roll is below _PlayParcent.
 * It waits for the effect to end before starting the next interval. PlaySeStart runs at most one
 * loop at a time, and EndPlaySe stops it so it can be started again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame09
{
    /// <summary>
    /// SEランダム再生
    /// </summary>
    public class MiniGame09_RandomPlaySe : MonoBehaviour
    {
        /// <summary>
        /// ランダム再生コルーチン
        /// </summary>
        private Coroutine RandomPlaySeCoroutine_ = null;

        /// <summary>
        /// ランダム再生SE間隔
        /// </summary>
        [SerializeField, Header("ランダム再生間隔")]
        private float _PlayInterval = 10.0f;

        /// <summary>
        /// ランダム再生SE確立
        /// </summary>
        [SerializeField, Header("ランダム再生確率")]
        private float _PlayParcent = 30.0f;

        /// <summary>
        /// SE再生開始
        /// </summary>
        /// <param name="SeName_">SE名</param>
        public void PlaySeStart(string SeName_)
        {
            // A start while a loop is already running is ignored, even if a different SE name is
            // passed.
            if (RandomPlaySeCoroutine_ != null)
            {
                return;
            }

            RandomPlaySeCoroutine_ = StartCoroutine(RandomPlaySe(SeName_));
        }

        /// <summary>
        /// ランダム再生SE
        /// </summary>
        /// <param name="SeName_">SE名</param>
        private IEnumerator RandomPlaySe(string SeName_)
        {
            while(true)
            {
                yield return new WaitForSeconds(_PlayInterval);

                // The integer Random.Range excludes 100, so the default of 30 plays on rolls 0 to
                // 29, a 30% chance per interval.
                if (Random.Range(0, 100) < _PlayParcent)
                {
                    SelraRia.OBVIVEXSoundManager.Instance.PlaySe(SeName_);

                    // The next interval only begins after this effect has finished.
                    while (SelraRia.OBVIVEXSoundManager.Instance.GetSeEnd(SeName_) == false)
                    {
                        yield return null;
                    }
                }
            }
        }

        /// <summary>
        /// SE再生終了
        /// </summary>
        public void EndPlaySe()
        {
            if(RandomPlaySeCoroutine_ != null)
            {
                StopCoroutine(RandomPlaySeCoroutine_);
                RandomPlaySeCoroutine_ = null;
            }
        }
    }
}
