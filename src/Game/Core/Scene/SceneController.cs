using UnityEngine;
using UnityEngine.SceneManagement;

using System.Collections.Generic;

using MEC;

using Game.Core.Panel;

namespace Game.Core.Scene
{
    /// <summary>
    /// Switches scenes behind Panel_Loading and hands the switch parameter to the new scene; it
    /// lives across scene loads.
    /// </summary>
    public class SceneController : MonoBehaviour
    {
        private static SceneController _instance;

        private SceneBase _curScene;

        /// <summary>
        /// Set while a switch asked with isLock runs.
        /// </summary>
        private bool _isLocked;

        /// <summary>
        /// Created on first use with its own GameObject.
        /// </summary>
        public static SceneController Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject("SceneController");
                    _instance = go.AddComponent<SceneController>();
                    DontDestroyOnLoad(go);
                }
                return _instance;
            }
        }

        /// <summary>
        /// Each scene registers itself in its Awake, so after a load this is the new scene.
        /// </summary>
        public void RegisterCurScene(SceneBase scene)
        {
            _curScene = scene;
        }

        /// <summary>
        /// Switching to the scene already loaded loads it again. While a switch asked with isLock
        /// runs, other switches are ignored.
        /// </summary>
        public void SwitchScene(string sceneName, object param = null, bool isLock = false)
        {
            if (_isLocked)
            {
                return;
            }

            _isLocked = isLock;
            Timing.RunCoroutine(DoSwitchScene(sceneName, param));
        }

        /// <summary>
        /// Covers the screen, loads the scene, then keeps the loading screen up until the new
        /// scene clears isLoading (and, for the bar shown only for Login, until the bar is full).
        /// </summary>
        private IEnumerator<float> DoSwitchScene(string sceneName, object param)
        {
            PanelLoading loading = PanelManager.Instance.GetPanel<PanelLoading>("Panel_Loading");
            bool isBarMode = sceneName == "Login";

            loading.LoadScene(sceneName);
            loading.DoFlyIn();
            while (loading.WaitFlyedIn())
            {
                yield return 0f;
            }

            AsyncOperation op = SceneManager.LoadSceneAsync(sceneName);
            while (!op.isDone)
            {
                yield return 0f;
            }

            _curScene.paramValue = param;
            _curScene.SceneSwitched();

            while (loading.WaitFlyedOut() || (isBarMode && !loading.isDone()))
            {
                loading.UpdateProgressBar(_curScene.Progress);
                yield return 0f;
            }

            loading.DoFlyOut();
            _isLocked = false;
        }
    }
}
