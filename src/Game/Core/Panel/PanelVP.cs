/*
 * Wraps a StreamVideo as a panel. The value passed on activation names the clip, enabling plays
 * it, and disabling resets the player unless the runtime is shutting down.
 */
using UnityEngine;
using UnityEngine.UI;

using Game.Video;
using Game.Common;

namespace Game.Core.Panel
{
    public class PanelVP : PanelBase
    {
        [SerializeField] private StreamVideo _streamVideo;


        public void AddVPStartEvent(StreamVideo.VPDelegate func)
        {
            // Assigns rather than adds a handler, so each call replaces the previous start
            // callback; the finish setter below works the same way.
            _streamVideo.OnPlay = func;
        }

        public void AddVPFinishEvent(StreamVideo.VPDelegate func)
        {
            _streamVideo.OnFinish = func;
        }

        protected override void OnPanelAwake()
        {
            _streamVideo.InitVideoPlayer();
        }

        protected override void OnPanelStart()
        {
        }

        protected override void OnSetActive(bool active, object value)
        {
            // Runs on both activation and deactivation. A null value sets the name to null, and a
            // non-string value throws InvalidCastException.
            _streamVideo.curVideoClipName = (string)value;
            
            if (active)
            {
                MarkUIDirty();
            }
        }

        protected override void OnPanelDirty()
        {
        }

        protected override void OnPanelEnable()
        {
            _streamVideo.Play();
        }
        protected override void OnPanelDisable()
        {
            if (GameRuntime.IsShuttingDown)
            {
                return;
            }
            _streamVideo.ResetVideoPlayer();
        }
        protected override void OnPanelDestroy()
        {
        }
    }
}
