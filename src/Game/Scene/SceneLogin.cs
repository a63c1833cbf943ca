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
    /// Login scene. It loads the panels used by the lobby, game and ending scenes, then shows the
    /// login panel, clears the loading flag and starts the Login BGM. Panel_Login itself was loaded
    /// earlier by SceneInit.
    /// </summary>
    public sealed class SceneLogin : SceneBase
    {
        #region MemberVariables
        #endregion Member Variables
        public SceneLogin() : base() {}
        #region SceneBase Override
        protected override void OnSceneAwake()
        {
            Timing.RunCoroutine(Init());
        }

        protected override void OnSceneStart()
        {
        }

        protected override void OnSceneUpdate()
        {
        }

        protected override void OnSceneEnabled()
        {
        }
        
        protected override void OnSceneDisabled()
        {
        }
        
        protected override void OnSceneDestroy()
        {
        }
        #endregion SceneBase Override

        #region SceneLogin

        private IEnumerator<float> Init()
        {
            // All panels must be fully loaded before Panel_Login is shown.
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(preloadPanel()));
            
            PanelManager.Instance.SetPanelActive("Panel_Login", true);
            // A 0.3-second wait follows the activation of Panel_Login. The loading flag is cleared
            // only after that delay, and the Login BGM starts after that.
            yield return Timing.WaitForSeconds(0.3f);
            PanelManager.Instance.GetPanel<PanelLoading>("Panel_Loading").isLoading = false;
            AudioManager.Instance.PlayBgm("Login",true);
        }
        
        private IEnumerator<float> preloadPanel()
        {
            // PreLoadPanelCount, inherited from the base scene, is set to 10 to match the ten
            // LoadPanel calls below. Keep the two in step whenever a panel is added or removed.
            PreLoadPanelCount = 10;
            // Each LoadPanel call is awaited, so panels load one at a time in this order.
            // Panel_VP, Panel_Result and Panel_SkillInfo pass true as the second argument, and the
            // rest pass false.
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(LoadPanel("Panel_VP", true)));
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(LoadPanel("Panel_Result", true)));
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(LoadPanel("Panel_Lobby", false)));
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(LoadPanel("Panel_GameFN", false)));
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(LoadPanel("Panel_GameFC", false)));
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(LoadPanel("Panel_GameFA", false)));
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(LoadPanel("Panel_GameFS", false)));
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(LoadPanel("Panel_GameFD", false)));
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(LoadPanel("Panel_SkillInfo", true)));
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(LoadPanel("Panel_Ending",false)));
            
            // Progress is set to 1 only after all ten loads have completed.
            Progress = 1f;
        }

        #endregion SceneLogin
    }
}
