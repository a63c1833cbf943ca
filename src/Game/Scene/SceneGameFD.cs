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
    /// Scene for the FD game. It prepares the manager and the skill list, shows the skill-info
    /// panel along with Panel_GameFD, and starts play once that panel is closed without a lobby
    /// request.
    /// </summary>
    public sealed class SceneGameFD : SceneBase
    {
        #region MemberVariables
        #endregion Member Variables
        public SceneGameFD() : base() {}
        #region SceneBase Override
        protected override void OnSceneAwake()
        {
            AudioManager.Instance.PlayBgm("SkillInfo",true);
            
            // Only Init runs here. The awaited GameFDInit coroutine is started later, from
            // InitGameFD.
            GameFDManager.Instance.Init();
        }

        protected override void OnSceneStart()
        {
            Timing.RunCoroutine(InitGameFD());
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
            
            if (PanelManager.Instance.PanelIsExist("Panel_GameFD"))
            {
                PanelManager.Instance.SetPanelActive("Panel_GameFD", false);
            }
        }
        
        protected override void OnSceneDestroy()
        {
        }
        #endregion SceneBase Override

        private IEnumerator<float> InitGameFD()
        {
            // The manager's GameFDInit must complete before InitSkill starts, and both must finish
            // before any panel is shown.
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(GameFDManager.Instance.GameFDInit()));
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(PanelManager.Instance.GetPanel<PanelSkillInfo>("Panel_SkillInfo").InitSkill()));
            
            PanelManager.Instance.SetPanelActive("Panel_GameFD", true);
            
            // Panel_GameFD is activated first. The loop below polls once per frame until the info
            // panel reports IsActive.
            PanelManager.Instance.SetPanelActive("Panel_SkillInfo", true);
            while (PanelManager.Instance.GetPanel<PanelSkillInfo>("Panel_SkillInfo").IsActive == false) yield return 0f;
            
            // The loading flag is dropped only after the info panel is active. The coroutine then
            // idles frame by frame while that panel stays open.
            PanelManager.Instance.GetPanel<PanelLoading>("Panel_Loading").isLoading = false;
            
            while(PanelManager.Instance.PanelIsActive("Panel_SkillInfo")) yield return 0f;
            
            // If the panel was closed with isLobbyBack set, the coroutine stops and FD play never
            // begins.
            if (PanelManager.Instance.GetPanel<PanelSkillInfo>("Panel_SkillInfo").isLobbyBack) yield break;
            
            // GameReady is set before the Game BGM and GameFDStart, the same order the FA and FS
            // scenes use.
            GameFDManager.Instance.curGameFDState = GameFDManager.eGameFDState.GameReady;
            AudioManager.Instance.PlayBgm("Game", false);
            GameFDManager.Instance.GameFDStart();
        }
    }
}
