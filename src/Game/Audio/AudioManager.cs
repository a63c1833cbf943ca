using System.Collections.Generic;
using UnityEngine;

namespace Game.Audio
{
    public enum eAudioSourceType
    {
        Bgm,
        Sfx,
    }

    /// <summary>
    /// Plays music and sounds from Resources/Sound on its own sources; it lives across scene loads.
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        private const string BGM_PATH = "Sound/Bgm/";
        private const string SFX_PATH = "Sound/Sfx/";

        /// <summary>
        /// Channels 0 to 2 can be named by callers; the sources after them are the free ones.
        /// </summary>
        private const int NAMED_CHANNEL_COUNT = 3;
        private const int SFX_SOURCE_COUNT = 6;

        private static AudioManager _instance;

        private AudioSource _bgmSource;
        private AudioSource[] _sfxSources;
        private Dictionary<string, AudioClip> _clipCache = new Dictionary<string, AudioClip>();

        /// <summary>
        /// Created on first use with its own GameObject.
        /// </summary>
        public static AudioManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject("AudioManager");
                    _instance = go.AddComponent<AudioManager>();
                    DontDestroyOnLoad(go);
                }
                return _instance;
            }
        }

        #region Public

        public void SetVolume(eAudioSourceType type, float volume)
        {
            if (type == eAudioSourceType.Bgm)
            {
                _bgmSource.volume = volume;
                return;
            }

            for (int i = 0; i < _sfxSources.Length; i++)
            {
                _sfxSources[i].volume = volume;
            }
        }

        /// <summary>
        /// Asking for the music that is already playing keeps it going rather than restarting it.
        /// </summary>
        public void PlayBgm(string clipName, bool loop)
        {
            AudioClip clip = GetClip(BGM_PATH + clipName);
            if (_bgmSource.isPlaying && _bgmSource.clip == clip)
            {
                return;
            }

            _bgmSource.clip = clip;
            _bgmSource.loop = loop;
            _bgmSource.Play();
        }

        public void StopBgm()
        {
            _bgmSource.Stop();
        }

        /// <summary>
        /// channel is the sound channel: 0 to 2 name a fixed channel whose new sound cuts the one it
        /// was playing (the bomb uses 1, the win or lose jingle 2); -1 takes a free channel, cutting
        /// the first one when all are busy.
        /// </summary>
        public void PlaySfx(string clipName, int channel = -1)
        {
            AudioSource source = channel < 0 ? GetFreeSfxSource() : _sfxSources[channel];

            source.clip = GetClip(SFX_PATH + clipName);
            source.Play();
        }

        #endregion

        #region MonoBehaviour

        void Awake()
        {
            _bgmSource = gameObject.AddComponent<AudioSource>();

            _sfxSources = new AudioSource[SFX_SOURCE_COUNT];
            for (int i = 0; i < _sfxSources.Length; i++)
            {
                _sfxSources[i] = gameObject.AddComponent<AudioSource>();
            }
        }

        #endregion

        #region Private

        private AudioSource GetFreeSfxSource()
        {
            for (int i = NAMED_CHANNEL_COUNT; i < _sfxSources.Length; i++)
            {
                if (!_sfxSources[i].isPlaying)
                {
                    return _sfxSources[i];
                }
            }
            return _sfxSources[NAMED_CHANNEL_COUNT];
        }

        /// <summary>
        /// Each clip is loaded once; a missing clip is cached as null.
        /// </summary>
        private AudioClip GetClip(string path)
        {
            if (!_clipCache.TryGetValue(path, out AudioClip clip))
            {
                clip = Resources.Load<AudioClip>(path);
                _clipCache.Add(path, clip);
            }
            return clip;
        }

        #endregion
    }
}
