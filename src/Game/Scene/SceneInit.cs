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
    /// First scene to run. It fixes the frame rate and volumes, then loads singletons, JSON tables,
    /// save data and the first panels in sequence before switching to Login.
    /// </summary>
    public sealed class SceneInit : SceneBase
    {
        #region MemberVariables
        #endregion Member Variables
        
        

        public SceneInit() : base() {}
        #region SceneBase Override
        protected override void OnSceneAwake()
        {
            // The 60 fps target is set once here and holds for the rest of the application.
            Application.targetFrameRate = 60;
            Timing.RunCoroutine(Init());
        }

        protected override void OnSceneStart()
        {
            // The volume levels, 0.8 for BGM and 0.85 for SFX, are applied here, separately from
            // the loading chain that awake started.
            AudioManager.Instance.SetVolume(eAudioSourceType.Bgm,0.8f);
            AudioManager.Instance.SetVolume(eAudioSourceType.Sfx,0.85f);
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

        #region SceneInit
        
        
        private IEnumerator<float> Init()
        {
            // Each stage is awaited before the next one: singletons, then tables, then save data,
            // then panels. The switch to Login happens only after all four have finished.
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(preInitManager()));
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(preloadJSON()));
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(preloadData()));
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(preloadPanel()));
            
            SceneController.Instance.SwitchScene("Login", null, isLock:true);
        }

        private IEnumerator<float> preInitManager()
        {
            // Each Instance is read here, before any table, save or panel is loaded, so whatever
            // its getter does happens first and in this fixed order. ArgDatabase is also reset at
            // this point.
            GameRuntime _ = GameRuntime.Instance;
            ArgDatabase.Instance.ResetDataBase();
            AudioManager audioMng = AudioManager.Instance;
            CameraManager cameraMng = CameraManager.Instance;
            WebViewController webController = WebViewController.Instance;
            yield break;
        }
        
        private IEnumerator<float> preloadJSON()
        {
            // Each table is loaded before the next one starts.
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(ExcelReader.LoadJSONAsync("Stage")));
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(ExcelReader.LoadJSONAsync("SkillInfo")));
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(ExcelReader.LoadJSONAsync("GameFN")));
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(ExcelReader.LoadJSONAsync("GameFC")));
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(ExcelReader.LoadJSONAsync("GameFA")));
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(ExcelReader.LoadJSONAsync("GameFD")));
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(ExcelReader.LoadJSONAsync("GameFS")));
            // GameFS_Question is loaded as a table of its own, after GameFS.
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(ExcelReader.LoadJSONAsync("GameFS_Question")));
            yield break;
        }

        private IEnumerator<float> preloadData()
        {
            // Load never returns null. A missing file, or JSON that JsonUtility rejects, yields a
            // fresh PlayerData, and that object becomes the current player data.
            PlayerData data = SaveLoadSystem.Load();
            PlayerGlobal.Instance.CurPlayerData = data;
            yield break;
        }

        private IEnumerator<float> preloadPanel()
        {
            // Panel_Loading must exist before any later scene runs, because Ending, Lobby, Login
            // and every game scene fetch it through GetPanel to clear isLoading.
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(LoadPanel("Panel_Loading",true)));
            // Panel_Login is loaded here and activated later by SceneLogin.
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(LoadPanel("Panel_Login", false)));
        }
        #endregion SceneInit
    }
}
