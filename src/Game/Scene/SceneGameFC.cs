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
    /// Scene for the FC game, which adds a memory phase. After the skill-info panel closes, a
    /// countdown sound and the manager's memory timer run before play begins.
    /// </summary>
    public sealed class SceneGameFC : SceneBase
    {
        #region MemberVariables
        #endregion Member Variables
        public SceneGameFC() : base() {}
        #region SceneBase Override
        protected override void OnSceneAwake()
        {
            AudioManager.Instance.PlayBgm("SkillInfo",true);
            
            GameFCManager.Instance.Init();
        }

        protected override void OnSceneStart()
        {
            Timing.RunCoroutine(InitGameFC());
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
            
            if (PanelManager.Instance.PanelIsExist("Panel_GameFC"))
            {
                PanelManager.Instance.SetPanelActive("Panel_GameFC", false);
            }
        }
        
        protected override void OnSceneDestroy()
        {
        }
        #endregion SceneBase Override

        private IEnumerator<float> InitGameFC()
        {
            // GameFCInit and then InitSkill are each awaited to completion, one after the other,
            // before either panel is activated.
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(GameFCManager.Instance.GameFCInit()));
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(PanelManager.Instance.GetPanel<PanelSkillInfo>("Panel_SkillInfo").InitSkill()));
            
            PanelManager.Instance.SetPanelActive("Panel_GameFC", true);
            // Panel_GameFC is activated before Panel_SkillInfo, and the next loop polls once per
            // frame until the info panel reports IsActive.
            PanelManager.Instance.SetPanelActive("Panel_SkillInfo", true);
            while (PanelManager.Instance.GetPanel<PanelSkillInfo>("Panel_SkillInfo").IsActive == false) yield return 0f;
            
            // This is cleared only once the info panel is up. The following loop then waits frame
            // by frame for the player to close it.
            PanelManager.Instance.GetPanel<PanelLoading>("Panel_Loading").isLoading = false;
            
            while(PanelManager.Instance.PanelIsActive("Panel_SkillInfo")) yield return 0f;
            
            // Closing the info panel with isLobbyBack set ends the coroutine here, so neither the
            // countdown nor the game starts.
            if (PanelManager.Instance.GetPanel<PanelSkillInfo>("Panel_SkillInfo").isLobbyBack) yield break;

            // The BGM is stopped before the Countdown effect plays, with -1 passed as the effect's
            // second argument.
            AudioManager.Instance.StopBgm();
            AudioManager.Instance.PlaySfx("Countdown", -1);
            // 암기 타이머
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(GameFCManager.Instance.RunMemoryTimer()));
            // GameReady is set only after RunMemoryTimer has finished. The Game BGM and
            // GameFCStart follow it.
            GameFCManager.Instance.curGameFCState = GameFCManager.eGameFCState.GameReady;
            AudioManager.Instance.PlayBgm("Game", false);
            GameFCManager.Instance.GameFCStart();
        }
    }
}
