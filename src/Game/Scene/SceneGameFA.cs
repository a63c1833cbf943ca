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
    /// Scene for the FA game. It shows the skill-info panel over the game panel, waits for the
    /// player to close it, and then starts the round unless the player chose to go back to the
    /// lobby.
    /// </summary>
    public sealed class SceneGameFA : SceneBase
    {
        #region MemberVariables
        #endregion Member Variables
        public SceneGameFA() : base() {}
        #region SceneBase Override
        protected override void OnSceneAwake()
        {
            AudioManager.Instance.PlayBgm("SkillInfo",true);
            
            GameFAManager.Instance.Init();
        }

        protected override void OnSceneStart()
        {
            Timing.RunCoroutine(StartGameFA());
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
            
            if (PanelManager.Instance.PanelIsExist("Panel_GameFA"))
            {
                PanelManager.Instance.SetPanelActive("Panel_GameFA", false);
            }
        }
        
        protected override void OnSceneDestroy()
        {
        }
        #endregion SceneBase Override

        private IEnumerator<float> StartGameFA()
        {
            // The skill panel's InitSkill coroutine must finish before anything is shown. Unlike
            // the other game scenes, GameFAInit here is a plain call, made after Panel_GameFA is
            // activated.
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(PanelManager.Instance.GetPanel<PanelSkillInfo>("Panel_SkillInfo").InitSkill()));
            
            PanelManager.Instance.SetPanelActive("Panel_GameFA", true);
            
            GameFAManager.Instance.GameFAInit();
            
            PanelManager.Instance.SetPanelActive("Panel_SkillInfo", true);
            while (PanelManager.Instance.GetPanel<PanelSkillInfo>("Panel_SkillInfo").IsActive == false) yield return 0f;
            
            // The loading flag is cleared only after the info panel reports IsActive, which the
            // loop above polls once per frame.
            PanelManager.Instance.GetPanel<PanelLoading>("Panel_Loading").isLoading = false;
            
            while(PanelManager.Instance.PanelIsActive("Panel_SkillInfo")) yield return 0f;
            
            // The loop above yields one frame at a time until the info panel closes. If it closed
            // with isLobbyBack set, the coroutine ends without starting the game.
            if (PanelManager.Instance.GetPanel<PanelSkillInfo>("Panel_SkillInfo").isLobbyBack) yield break;

            // The state is set to GameReady before the Game BGM plays and before GameFAStart is
            // called with false.
            GameFAManager.Instance.curGameFAState = GameFAManager.eGameFAState.GameReady;
            AudioManager.Instance.PlayBgm("Game", false);
            GameFAManager.Instance.GameFAStart(false);
        }
    }
}
