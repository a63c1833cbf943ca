// Stand-in for Unity's UnityEngine.Video.VideoPlayer: plays nothing; a video whose file exists ends on the next frame step, and it prints one line per start, end, stop or missing file.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.Video
{
    public enum VideoSource
    {
        VideoClip,
        Url,
    }

    public enum VideoRenderMode
    {
        CameraFarPlane,
        CameraNearPlane,
        RenderTexture,
        MaterialOverride,
        APIOnly,
    }

    /// <summary>
    /// Lines printed: <c>[video] play URL</c> on Play, <c>[video] missing URL</c> when the file does not exist
    /// (on Play or Prepare; such a video never ends, and errorReceived fires on the next frame step),
    /// <c>[video] end URL</c> on the frame step after Play (then loopPointReached fires; a looping video fires
    /// it once and keeps playing), <c>[video] stop URL</c> when Stop is called on a playing video.
    /// prepareCompleted fires on the frame step after Prepare. "file://" is stripped from the url; http(s)
    /// urls count as missing. Events wait while the player is disabled or its object inactive.
    /// The events are delivered from MEC.Timing.Step (the engine's coroutine phase of the frame).
    /// </summary>
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        public VideoSource source = VideoSource.VideoClip;
        public string url = string.Empty;
        public bool playOnAwake = true;
        public bool isLooping;
        public bool waitForFirstFrame = true;
        public bool skipOnDrop = true;
        public float playbackSpeed = 1f;
        public VideoRenderMode renderMode = VideoRenderMode.CameraFarPlane;
        public RenderTexture targetTexture;

        [field: NonSerialized] public event EventHandler prepareCompleted;
        [field: NonSerialized] public event EventHandler started;
        [field: NonSerialized] public event EventHandler loopPointReached;
        [field: NonSerialized] public event ErrorEventHandler errorReceived;

        [NonSerialized] private bool _playing;
        [NonSerialized] private bool _paused;
        [NonSerialized] private bool _prepared;
        [NonSerialized] private bool _preparePending;
        [NonSerialized] private bool _endPending;
        [NonSerialized] private bool _errorPending;
        [NonSerialized] private bool _startedPending;
        [NonSerialized] private int _requestFrame;
        [NonSerialized] private string _playingUrl;
        [NonSerialized] private string _missingReported;

        private static readonly List<VideoPlayer> _pending = new List<VideoPlayer>();

        public bool isPlaying => _playing && !_paused;
        public bool isPaused => _playing && _paused;
        public bool isPrepared => _prepared;
        public double time => 0d;
        public double length => 0d;
        public Texture texture => _prepared ? targetTexture : null;

        public void Play()
        {
            if (_playing && !_paused) return;
            if (_playing && _paused)
            {
                _paused = false;
                return;
            }
            string u = CurrentUrl();
            _playingUrl = u;
            _playing = true;
            _paused = false;
            Console.WriteLine("[video] play " + u);
            if (FileExists(u))
            {
                if (!_prepared) _preparePending = true;
                _startedPending = true;
                _endPending = true;
            }
            else
            {
                ReportMissing(u);
            }
            Schedule();
        }

        public void Pause()
        {
            if (_playing) _paused = true;
        }

        public void Stop()
        {
            if (_playing) Console.WriteLine("[video] stop " + _playingUrl);
            _playing = false;
            _paused = false;
            _prepared = false;
            _preparePending = false;
            _startedPending = false;
            _endPending = false;
            _errorPending = false;
            _missingReported = null;
            _pending.Remove(this);
        }

        public void Prepare()
        {
            if (_prepared || _preparePending) return;
            string u = CurrentUrl();
            if (FileExists(u)) _preparePending = true;
            else ReportMissing(u);
            Schedule();
        }

        private string CurrentUrl()
        {
            return url ?? string.Empty;
        }

        private void ReportMissing(string u)
        {
            if (_missingReported == u) return;
            _missingReported = u;
            Console.WriteLine("[video] missing " + u);
            _errorPending = true;
        }

        private static bool FileExists(string u)
        {
            if (string.IsNullOrEmpty(u)) return false;
            if (u.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) u = u.Substring("file://".Length);
            else if (u.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || u.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) return false;
            try
            {
                return File.Exists(u);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void Schedule()
        {
            _requestFrame = Time.frameCount;
            if (!_pending.Contains(this)) _pending.Add(this);
        }

        /// <summary>Delivers the events due this frame; called once a frame from MEC.Timing.Step.</summary>
        internal static void StepAll()
        {
            if (_pending.Count == 0) return;
            foreach (var vp in _pending.ToArray())
            {
                if (vp == null)
                {
                    _pending.Remove(vp);
                    continue;
                }
                if (!vp.isActiveAndEnabled || vp._paused) continue;
                if (Time.frameCount == vp._requestFrame) continue;
                vp.StepOnce();
                if (!vp._preparePending && !vp._startedPending && !vp._endPending && !vp._errorPending) _pending.Remove(vp);
            }
        }

        private void StepOnce()
        {
            if (_preparePending)
            {
                _preparePending = false;
                _prepared = true;
                Fire(prepareCompleted);
                if (_requestFrame == Time.frameCount) return; // a handler asked for more: next step
            }
            if (_errorPending)
            {
                _errorPending = false;
                var handler = errorReceived;
                if (handler != null)
                {
                    try
                    {
                        handler(this, "Cannot read file " + _missingReported);
                    }
                    catch (Exception e)
                    {
                        Engine.LogException(e);
                    }
                }
                if (_requestFrame == Time.frameCount) return;
            }
            if (!_playing || _paused) return;
            if (_startedPending)
            {
                _startedPending = false;
                Fire(started);
                if (_requestFrame == Time.frameCount) return;
            }
            if (_endPending && _playing && !_paused)
            {
                _endPending = false;
                if (!isLooping)
                {
                    _playing = false;
                    Console.WriteLine("[video] end " + _playingUrl);
                }
                Fire(loopPointReached);
            }
        }

        private void Fire(EventHandler handler)
        {
            if (handler == null) return;
            try
            {
                handler(this);
            }
            catch (Exception e)
            {
                Engine.LogException(e);
            }
        }

        internal static void ResetStatics()
        {
            _pending.Clear();
        }
    }
}
