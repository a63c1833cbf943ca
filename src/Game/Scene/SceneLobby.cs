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


using MEC;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using Game.Audio;
using Game.Common;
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
    /// Lobby scene. It plays the Lobby BGM on awake. Whenever it is enabled, it hides any
    /// skill-info panel, shows the lobby panel and clears the loading flag.
    /// </summary>
    public sealed class SceneLobby : SceneBase
    {
        #region MemberVariables
        
#endregion Member Variables

        public SceneLobby() : base()
        {
        }

        #region SceneBase Override

        protected override void OnSceneAwake()
        {
            // The Lobby BGM starts once per awake, with true as its second argument, not on each
            // enable.
            AudioManager.Instance.PlayBgm("Lobby",true);
        }

        protected override void OnSceneStart()
        {
        }

        protected override void OnSceneUpdate()
        {
        }

        protected override void OnSceneEnabled()
        {
            // This runs on every enable. The skill-info panel is hidden when it exists, and only
            // then is Panel_Lobby shown and the loading flag cleared.
            if (PanelManager.Instance.PanelIsExist("Panel_SkillInfo"))
            {
                PanelManager.Instance.SetPanelActive("Panel_SkillInfo", false);
            }
            PanelManager.Instance.SetPanelActive("Panel_Lobby",true);
            // This is cleared last, after the lobby panel is active.
            PanelManager.Instance.GetPanel<PanelLoading>("Panel_Loading").isLoading = false;
        }
        
        protected override void OnSceneDisabled()
        {
            // Nothing is touched during shutdown. Otherwise the lobby panel is hidden if it
            // exists, so it does not stay visible when another scene takes over.
            if (GameRuntime.IsShuttingDown == true) return;
            
            if (PanelManager.Instance.PanelIsExist("Panel_Lobby"))
            {
                PanelManager.Instance.SetPanelActive("Panel_Lobby", false);
            }
        }

        protected override void OnSceneDestroy()
        {
        }

        #endregion SceneBase Override
    }
}
