// Stand-in for Unity's AudioSource: keeps play state and prints one line to stdout when it starts or stops a sound.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Plays nothing. Prints <c>[audio] play NAME</c> (with <c> (loop)</c> when looping) and <c>[audio] stop NAME</c>
    /// (only when it was playing). A non-looping clip is over once clip.length seconds have passed.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;

        [NonSerialized] bool _playing;
        [NonSerialized] AudioClip _playingClip;
        [NonSerialized] float _startTime;
        [NonSerialized] int _startFrame;

        public bool isPlaying
        {
            get
            {
                if (_playing && !loop && Time.frameCount != _startFrame && Time.time - _startTime >= _playingClip.length) _playing = false;
                return _playing;
            }
        }

        public void Play()
        {
            if (clip == null) return;
            _playing = true;
            _playingClip = clip;
            _startTime = Time.time;
            _startFrame = Time.frameCount;
            Console.WriteLine("[audio] play " + clip.name + (loop ? " (loop)" : ""));
        }

        public void Stop()
        {
            if (isPlaying) Console.WriteLine("[audio] stop " + _playingClip.name);
            _playing = false;
        }
    }
}
