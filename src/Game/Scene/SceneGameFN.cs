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
    /// Scene for the FN game. It follows the same load, skill-info and start sequence as the other
    /// game scenes, but it sets no ready state before starting.
    /// </summary>
    public sealed class SceneGameFN : SceneBase
    {
        #region MemberVariables
        #endregion Member Variables
        public SceneGameFN() : base() {}
        #region SceneBase Override
        protected override void OnSceneAwake()
        {
            AudioManager.Instance.PlayBgm("SkillInfo",true);
            
            // Awake plays the SkillInfo BGM and calls Init. The FN data itself is prepared by the
            // awaited GameFNInit coroutine in InitGameFN.
            GameFNManager.Instance.Init();
        }

        protected override void OnSceneStart()
        {
            Timing.RunCoroutine(InitGameFN());
        }

        protected override void OnSceneUpdate()
        {
        }

        protected override void OnSceneEnabled()
        {
            
        }
        
        protected override void OnSceneDisabled()
        {
            if (GameRuntime.IsShuttingDown == true) return;
            
            if (PanelManager.Instance.PanelIsExist("Panel_GameFN"))
            {
                PanelManager.Instance.SetPanelActive("Panel_GameFN", false);
            }
        }
        
        protected override void OnSceneDestroy()
        {
        }
        #endregion SceneBase Override

        private IEnumerator<float> InitGameFN()
        {
            // Both setup coroutines run to completion in turn: GameFNInit first, then the info
            // panel's InitSkill.
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(GameFNManager.Instance.GameFNInit()));
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(PanelManager.Instance.GetPanel<PanelSkillInfo>("Panel_SkillInfo").InitSkill()));
            
            PanelManager.Instance.SetPanelActive("Panel_GameFN", true);
            
            // The info panel is activated after the game panel and polled once per frame until
            // IsActive turns true.
            PanelManager.Instance.SetPanelActive("Panel_SkillInfo", true);
            while (PanelManager.Instance.GetPanel<PanelSkillInfo>("Panel_SkillInfo").IsActive == false) yield return 0f;
            
            // Clearing isLoading waits for the info panel to be active. The loop that follows
            // yields each frame until the player closes it.
            PanelManager.Instance.GetPanel<PanelLoading>("Panel_Loading").isLoading = false;
            
            while(PanelManager.Instance.PanelIsActive("Panel_SkillInfo")) yield return 0f;
            
            // With isLobbyBack set, the coroutine returns early and GameFNStart is never called.
            if (PanelManager.Instance.GetPanel<PanelSkillInfo>("Panel_SkillInfo").isLobbyBack) yield break;

            // Only the Game BGM and GameFNStart follow. This scene assigns no manager state here.
            AudioManager.Instance.PlayBgm("Game", false);
            GameFNManager.Instance.GameFNStart();
        }
    }
}
