// Stand-in for Unity's UnityEngine.Video.VideoPlayer: plays nothing; a video whose file exists ends on the next frame step, and it prints one line per start, end, stop or missing file.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }

    /// <summary>
    /// Prints <c>[video] play URL</c> on Play, then <c>[video] missing URL</c> if there is no such file ("file://"
    /// stripped; such a video never ends), else <c>[video] end URL</c> and loopPointReached on the frame step after;
    /// <c>[video] stop URL</c> on Stop while playing. The end waits while the player is disabled or inactive.
    /// Engine.Step delivers it.
    /// </summary>
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public VideoSource source;
        public string url = string.Empty;

        [field: NonSerialized] public event EventHandler loopPointReached;

        [NonSerialized] bool _playing;
        [NonSerialized] int _playFrame;
        [NonSerialized] string _playingUrl;

        static readonly List<VideoPlayer> _pending = new List<VideoPlayer>();

        public void Play()
        {
            if (_playing) return;
            _playing = true;
            _playingUrl = url;
            Console.WriteLine("[video] play " + url);
            if (!File.Exists(url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? url.Substring(7) : url))
            {
                Console.WriteLine("[video] missing " + url);
                return;
            }
            _playFrame = Time.frameCount;
            _pending.Add(this);
        }

        public void Stop()
        {
            if (_playing) Console.WriteLine("[video] stop " + _playingUrl);
            _playing = false;
            _pending.Remove(this);
        }

        internal static void StepAll()
        {
            foreach (var vp in _pending.ToArray())
            {
                if (vp != null && (!vp.isActiveAndEnabled || Time.frameCount == vp._playFrame)) continue;
                _pending.Remove(vp);
                if (vp == null) continue; // destroyed
                vp._playing = false;
                Console.WriteLine("[video] end " + vp._playingUrl);
                try { vp.loopPointReached?.Invoke(vp); }
                catch (Exception e) { Engine.LogException(e); }
            }
        }

        internal static void ResetStatics() => _pending.Clear();
    }
}
