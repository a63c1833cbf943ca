using UnityEngine;
using UnityEngine.Video;

namespace Game.Video
{
    /// <summary>
    /// Plays a video from StreamingAssets on the VideoPlayer beside it and reports its start and
    /// end.
    /// </summary>
    public class StreamVideo : MonoBehaviour
    {
        public delegate void VPDelegate();

        public VPDelegate OnPlay;
        public VPDelegate OnFinish;

        /// <summary>
        /// File name under StreamingAssets, e.g. "Opening.mp4".
        /// </summary>
        public string curVideoClipName;

        private VideoPlayer _videoPlayer;

        public void InitVideoPlayer()
        {
            _videoPlayer = GetComponent<VideoPlayer>();
            _videoPlayer.source = VideoSource.Url;
            _videoPlayer.loopPointReached += OnVideoEnd;
        }

        /// <summary>
        /// OnPlay runs before the video starts, so it comes before OnFinish even for a video that
        /// ends at once.
        /// </summary>
        public void Play()
        {
            _videoPlayer.url = Application.streamingAssetsPath + "/" + curVideoClipName;

            if (OnPlay != null)
            {
                OnPlay();
            }
            _videoPlayer.Play();
        }

        public void ResetVideoPlayer()
        {
            _videoPlayer.Stop();
        }

        private void OnVideoEnd(VideoPlayer source)
        {
            if (OnFinish != null)
            {
                OnFinish();
            }
        }
    }
}
