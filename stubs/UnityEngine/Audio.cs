// Stand-in for Unity's AudioSource: keeps play state and prints one line to stdout when it starts or stops a sound.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Plays nothing; tracks what would be playing. Lines printed:
    /// <c>[audio] play NAME</c> (with <c> (loop)</c> when looping), <c>[audio] stop NAME</c> (only when it was
    /// playing), <c>[audio] pause NAME</c>, <c>[audio] resume NAME</c>, <c>[audio] once NAME</c> (PlayOneShot).
    /// A non-looping clip stops playing once clip.length seconds have passed (a zero-length clip after the
    /// frame it started in). playOnAwake is kept but not acted on: call Play.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float pitch = 1f;
        public float spatialBlend;
        public int priority = 128;

        private float _volume = 1f;
        [NonSerialized] private bool _playing;
        [NonSerialized] private bool _paused;
        [NonSerialized] private AudioClip _playingClip;
        [NonSerialized] private float _startTime;
        [NonSerialized] private int _startFrame;
        [NonSerialized] private float _pausedElapsed;

        public float volume
        {
            get => _volume;
            set => _volume = value < 0f ? 0f : (value > 1f ? 1f : value);
        }

        /// <summary>True while a clip started by Play has not ended, been stopped or paused.</summary>
        public bool isPlaying
        {
            get
            {
                if (!_playing || _paused) return false;
                if (loop || _playingClip == null) return true;
                if (Time.frameCount == _startFrame) return true;
                if (Time.time - _startTime >= _playingClip.length)
                {
                    _playing = false;
                    return false;
                }
                return true;
            }
        }

        /// <summary>Seconds into the playing clip.</summary>
        public float time
        {
            get
            {
                if (!_playing) return 0f;
                float t = _paused ? _pausedElapsed : Time.time - _startTime;
                if (_playingClip != null && _playingClip.length > 0f && loop) t %= _playingClip.length;
                return t;
            }
        }

        public void Play()
        {
            if (clip == null) return;
            _playing = true;
            _paused = false;
            _playingClip = clip;
            _startTime = Time.time;
            _startFrame = Time.frameCount;
            Console.WriteLine("[audio] play " + ClipName(clip) + (loop ? " (loop)" : ""));
        }

        public void Stop()
        {
            if (isPlaying || (_playing && _paused)) Console.WriteLine("[audio] stop " + ClipName(_playingClip));
            _playing = false;
            _paused = false;
        }

        public void Pause()
        {
            if (!isPlaying) return;
            _paused = true;
            _pausedElapsed = Time.time - _startTime;
            Console.WriteLine("[audio] pause " + ClipName(_playingClip));
        }

        public void UnPause()
        {
            if (!_playing || !_paused) return;
            _paused = false;
            _startTime = Time.time - _pausedElapsed;
            _startFrame = Time.frameCount;
            Console.WriteLine("[audio] resume " + ClipName(_playingClip));
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            Console.WriteLine("[audio] once " + ClipName(clip));
        }

        private static string ClipName(AudioClip c)
        {
            if (c == null) return "(none)";
            return string.IsNullOrEmpty(c.name) ? "(unnamed)" : c.name;
        }
    }
}
