#region Define
///////////////////////////////////////////////////////////////////////////////
// Define(s)                                                                 //
///////////////////////////////////////////////////////////////////////////////
#define DEV //개발 모드
#undef DEV //배포 모드
#define TEST //테스트 모드
#undef TEST //실서비스 모드
#define CHK //예외처리 체크
#undef CHK //예외처리 패스
#define LOG //로그 표시
#undef LOG //로그 숨기기
#endregion Define

#region Using

using System.Collections.Generic;

using MEC;

using UnityEngine;
using UnityEngine.Video;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using Game.Common;
using Game.Audio;
using Game.Contents;
using Game.Core.Scene;
using Game.Core.Panel;
using Game.Core.Popup;
using Game.Core.ResLoader;
using Game.Core.UI;
using Game.FA;
using Game.FC;
using Game.FD;
using Game.FN;
using Game.FS;
using Game.Player;
#endregion Using

namespace Game.Scene
{
    /// <summary>
    /// Scene that plays the ending video each time it is enabled and switches to the ending panel
    /// once playback reports that it has finished.
    /// </summary>
    public sealed class SceneEnding : SceneBase
    {
        #region MemberVariables

        /// <summary>
        /// Passed unchanged to Panel_VP as the third argument of SetPanelActive.
        /// </summary>
        private const string ENDING_VIDEO    = "Ending.mp4";
        #endregion Member Variables
        public SceneEnding() : base() {}
        #region SceneBase Override
        protected override void OnSceneAwake()
        {
        }

        protected override void OnSceneStart()
        {
        }

        protected override void OnSceneUpdate()
        {
        }

        protected override void OnSceneEnabled()
        {
            // This runs on every enable, so each enable stops the BGM and starts the video
            // sequence again.
            Timing.RunCoroutine(PlayEndingVideo());
        }
        
        protected override void OnSceneDisabled()
        {
            // During shutdown no PanelManager call is made at all. Otherwise the ending panel is
            // hidden only if it has been loaded.
            if (GameRuntime.IsShuttingDown == true) return;
            
            if (PanelManager.Instance.PanelIsExist("Panel_Ending"))
            {
                PanelManager.Instance.SetPanelActive("Panel_Ending", false);
            }
        }
        
        protected override void OnSceneDestroy()
        {
        }
        #endregion SceneBase Override
        
        private IEnumerator<float> PlayEndingVideo()
        {
            AudioManager.Instance.StopBgm();
            yield return Timing.WaitForSeconds(0.5f);
            // The finish handler is attached before Panel_VP is activated with the video name, so
            // it is already registered when the panel opens. The loading flag is cleared last.
            PanelManager.Instance.GetPanel<PanelVP>("Panel_VP").AddVPFinishEvent(VPCallBack);
            
            PanelManager.Instance.SetPanelActive("Panel_VP",true,ENDING_VIDEO);
            PanelManager.Instance.GetPanel<PanelLoading>("Panel_Loading").isLoading = false;
        }

        /// <summary>
        /// On completion the Hero BGM starts and Panel_Ending is shown, and only then is Panel_VP
        /// hidden, if it is still loaded.
        /// </summary>
        private void VPCallBack()
        {
            AudioManager.Instance.PlayBgm("Hero",true);
            PanelManager.Instance.SetPanelActive("Panel_Ending",true);
            
            if (PanelManager.Instance.PanelIsExist("Panel_VP"))
            {
                PanelManager.Instance.SetPanelActive("Panel_VP",false);
            }
        }
    }
}
