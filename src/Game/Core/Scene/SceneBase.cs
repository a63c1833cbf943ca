/*
 * Base class for scene root objects. Awake records the active scene's name, registers with
 * SceneController and then calls OnSceneAwake; the other Unity callbacks forward to the matching
 * abstract hooks. Progress combines a stored fraction with a count of LoadPanel calls.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using System.Collections;
using System.Collections.Generic;

using Game.Common;
using Game.Core.Panel;

namespace Game.Core.Scene
{
    public abstract class SceneBase : MonoBehaviour
    {
        private float _progress;
        private string _sceneName;

        private int _loadingCount;

        protected object _paramValue;

        public int PreLoadPanelCount { get; set; }

        public string SceneName { get => _sceneName; protected set => _sceneName = value; }
        public bool IsActive => gameObject.activeInHierarchy;
        public object paramValue { get => _paramValue; set => _paramValue = value; }

        /// <summary>
        /// When PreLoadPanelCount is 0, returns the stored fraction; otherwise returns (_progress +
        /// _loadingCount) / PreLoadPanelCount. For example, _progress 0.5 with two LoadPanel calls
        /// (count 3) and PreLoadPanelCount 4 gives 3.5 / 4 = 0.875. The setter clamps the input to
        /// 0–1, but the getter's result is not clamped.
        /// </summary>
        public float Progress {
            get
            {
                if (PreLoadPanelCount == 0)
                {
                    return _progress;
                }
                else
                {
                    float total = _progress;
                    total += _loadingCount;
                    return total / PreLoadPanelCount;
                }
            }
            set => _progress = Mathf.Clamp01(value);
        }

        protected abstract void OnSceneAwake();
        protected abstract void OnSceneStart();
        protected abstract void OnSceneUpdate();
        protected abstract void OnSceneEnabled();
        protected abstract void OnSceneDisabled();
        protected abstract void OnSceneDestroy();

        /// <summary>
        /// When the state differs, toggles the GameObject so Unity raises OnEnable or OnDisable.
        /// When it is already active and asked to stay active, calls OnEnable directly so
        /// OnSceneEnabled runs again.
        /// </summary>
        public void SetActive(bool active)
        {
            if (gameObject.activeInHierarchy != active)
            {
                gameObject.SetActive(active);
            }
            else if (active && gameObject.activeInHierarchy)
            {
                OnEnable();
            }
        }
        public void SceneSwitched()
        {
            OnSceneSwitched();
        }

        protected IEnumerator<float> LoadPanel(string panelName, bool isTop = false)
        {
            // This method is not an iterator, so the count rises as soon as it is called, before
            // the returned load coroutine runs.
            _loadingCount++;
            return PanelManager.Instance.LoadPanel(panelName, isTop ? PanelManager.Instance.topUICanvasRoot : PanelManager.Instance.mainCanvasRoot);
        }

        /* Coroutine */
        public IEnumerator<float> ShowPanel(string panelName, object value = null)
        {
            return PanelManager.Instance.LoadPanelAndActive(panelName, PanelManager.Instance.mainCanvasRoot, value);
        }
        
        /* Virtual */
        protected virtual void OnSceneSwitched()
        {
        }
        /* MonoBehaviour */

        // Use this for initialization
        void Awake()
        {
            _progress = 0;
            // Starts at 1, so Progress counts one unit before any panel is loaded.
            _loadingCount = 1;
            _sceneName = string.Empty;
            _sceneName = SceneManager.GetActiveScene().name;
            // Registers with SceneController before the subclass's OnSceneAwake runs.
            SceneController.Instance.RegisterCurScene(this);
            OnSceneAwake();
        }

        void Start()
        {
            OnSceneStart();
        }


        // Update is called once per frame
        void Update()
        {
            OnSceneUpdate();
        }

        void OnEnable()
        {
            OnSceneEnabled();
        }

        void OnDisable()
        {
            OnSceneDisabled();
        }

        void OnDestroy()
        {
            OnSceneDestroy();
        }
    }
}
