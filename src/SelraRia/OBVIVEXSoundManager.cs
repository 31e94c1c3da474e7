namespace SelraRia
{
    using System;
    using System.Collections.Generic;

    using UnityEngine;

    /// <summary>
    /// BGM and SE by name. The names are those of the sound list (src/Data/SoundList.csv); each
    /// is a clip of that name in _SoundList. BGM loops on one AudioSource, SEs play as one-shots on
    /// another. A muted kind does not start playing.
    /// </summary>
    public class OBVIVEXSoundManager : MonoBehaviour
    {
        /// <summary>
        /// Single instance kept across scene loads; later copies destroy themselves in Awake.
        /// </summary>
        public static OBVIVEXSoundManager Instance = null;

        /// <summary>
        /// 音量の設定
        /// </summary>
        [Serializable]
        public class SoundVolume
        {
            public float BgmVolume_ = 1.0f;         // 基準のBGM音量 (callers scale from it)
            public float SeVolume_ = 1.0f;          // 基準のSE音量 (put back when SE is turned on)
            public float isNowBgmVolume_ = 1.0f;    // 現在のBGM音量 (SettingBgmVolume)
            public bool BgmMute = false;            // BGMオフ
            public bool SeMute = false;             // SEオフ
        }

        /// <summary>
        /// 音量の設定
        /// </summary>
        public SoundVolume volume = new SoundVolume();

        /// <summary>
        /// 音のリスト (clip name = sound name)
        /// </summary>
        [SerializeField]
        [Header("サウンドリスト")]
        private List<AudioClip> _SoundList = new List<AudioClip>();

        [SerializeField]
        [Header("BGM用AudioSource")]
        private AudioSource _BgmSource;

        [SerializeField]
        [Header("SE用AudioSource")]
        private AudioSource _SeSource;

        /// <summary>
        /// 最後に指定したBGM名
        /// </summary>
        private string BgmName_ = string.Empty;

        /// <summary>
        /// 現在のSE音量
        /// </summary>
        private float NowSeVolume_ = 1.0f;

        /// <summary>
        /// SEごとの再生終了時刻 (unscaled time)
        /// </summary>
        private Dictionary<string, float> SeEndTime_ = new Dictionary<string, float>();

        private void Awake()
        {
            if (Instance != null)
            {
                // すでに一つできているのなら後から作られた重複防止用
                Destroy(gameObject);
            }
            else
            {
                Instance = this;
                NowSeVolume_ = volume.SeVolume_;

                // シーン遷移してもDestroyしない
                DontDestroyOnLoad(this);
            }
        }

        /// <summary>
        /// volume is changed from outside, so it is applied every frame.
        /// </summary>
        private void Update()
        {
            ApplyVolume();
        }

        #region BGM

        /// <summary>
        /// BGM再生 (the BGM already playing goes on)
        /// </summary>
        public void PlayBgm(string BgmName)
        {
            AudioClip Clip_ = FindClip(BgmName);
            if (Clip_ == null)
            {
                return;
            }
            BgmName_ = BgmName;
            ApplyVolume();

            if (volume.BgmMute || (_BgmSource.clip == Clip_ && _BgmSource.isPlaying))
            {
                return;
            }
            _BgmSource.clip = Clip_;
            _BgmSource.loop = true;
            _BgmSource.Play();
        }

        /// <summary>
        /// BGM停止 (the name is kept for GetBgmName)
        /// </summary>
        public void StopBgm()
        {
            _BgmSource.Stop();
        }

        /// <summary>
        /// BGM音量設定
        /// </summary>
        public void SettingBgmVolume(float Volume_)
        {
            volume.isNowBgmVolume_ = Volume_;
            ApplyVolume();
        }

        /// <summary>
        /// 最後に指定したBGM名
        /// </summary>
        public string GetBgmName()
        {
            return BgmName_;
        }

        #endregion

        #region SE

        /// <summary>
        /// SE再生
        /// </summary>
        public void PlaySe(string SeName)
        {
            AudioClip Clip_ = FindClip(SeName);
            if (Clip_ == null || volume.SeMute)
            {
                return;
            }
            ApplyVolume();
            _SeSource.PlayOneShot(Clip_);
            SeEndTime_[SeName] = Time.unscaledTime + Clip_.length;
        }

        /// <summary>
        /// SE停止
        /// </summary>
        public void StopSe()
        {
            _SeSource.Stop();
            SeEndTime_.Clear();
        }

        /// <summary>
        /// SE音量設定 (volume.SeVolume_ is left as it is)
        /// </summary>
        public void SettingSeVolume(float Volume_)
        {
            NowSeVolume_ = Volume_;
            ApplyVolume();
        }

        /// <summary>
        /// 指定のSEが鳴り終わっているか
        /// </summary>
        public bool GetSeEnd(string SeName)
        {
            float End_;
            return !SeEndTime_.TryGetValue(SeName, out End_) || Time.unscaledTime >= End_;
        }

        #endregion

        private AudioClip FindClip(string Name_)
        {
            AudioClip Clip_ = _SoundList.Find(c => c != null && c.name == Name_);
            if (Clip_ == null)
            {
                Debug.LogWarning("サウンドリストにない音です: " + Name_);
            }
            return Clip_;
        }

        private void ApplyVolume()
        {
            _BgmSource.volume = volume.isNowBgmVolume_;
            _BgmSource.mute = volume.BgmMute;
            _SeSource.volume = NowSeVolume_;
            _SeSource.mute = volume.SeMute;
        }
    }
}
