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
    /// Scene for the FS game. Its sequence awaits GameFSInit and InitSkill, shows Panel_GameFS and
    /// the skill-info panel, and starts the game after that panel closes unless isLobbyBack is set.
    /// </summary>
    public sealed class SceneGameFS : SceneBase
    {
        #region MemberVariables
        #endregion Member Variables
        public SceneGameFS() : base() {}
        #region SceneBase Override
        protected override void OnSceneAwake()
        {
            AudioManager.Instance.PlayBgm("SkillInfo",true);
            
            // Init is a plain call made at awake. The coroutine-based GameFSInit runs inside
            // InitGameFS.
            GameFSManager.Instance.Init();
        }

        protected override void OnSceneStart()
        {
            Timing.RunCoroutine(InitGameFS());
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
            
            if (PanelManager.Instance.PanelIsExist("Panel_GameFS"))
            {
                PanelManager.Instance.SetPanelActive("Panel_GameFS", false);
            }
        }
        
        protected override void OnSceneDestroy()
        {
        }
        #endregion SceneBase Override

        private IEnumerator<float> InitGameFS()
        {
            // GameFSInit must finish before InitSkill is started, and both must finish before
            // either panel is shown.
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(GameFSManager.Instance.GameFSInit()));
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(PanelManager.Instance.GetPanel<PanelSkillInfo>("Panel_SkillInfo").InitSkill()));
            
            PanelManager.Instance.SetPanelActive("Panel_GameFS", true);
            
            // The info panel is activated after Panel_GameFS and polled one frame at a time until
            // IsActive is true.
            PanelManager.Instance.SetPanelActive("Panel_SkillInfo", true);
            while (PanelManager.Instance.GetPanel<PanelSkillInfo>("Panel_SkillInfo").IsActive == false) yield return 0f;
            
            // The loading flag stays set until the info panel is active. The coroutine then yields
            // every frame until that panel closes.
            PanelManager.Instance.GetPanel<PanelLoading>("Panel_Loading").isLoading = false;
            
            while(PanelManager.Instance.PanelIsActive("Panel_SkillInfo")) yield return 0f;
            
            // A close with isLobbyBack set ends the coroutine, leaving the FS state and the
            // SkillInfo BGM as they were.
            if (PanelManager.Instance.GetPanel<PanelSkillInfo>("Panel_SkillInfo").isLobbyBack) yield break;

            // GameReady is assigned before the Game BGM starts and GameFSStart is called.
            GameFSManager.Instance.curGameFSState = GameFSManager.eGameFSState.GameReady;
            AudioManager.Instance.PlayBgm("Game", false);
            GameFSManager.Instance.GameFSStart();
        }
    }
}
