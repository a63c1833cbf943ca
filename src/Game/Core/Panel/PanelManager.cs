using System.Collections.Generic;
using UnityEngine;

namespace Game.Core.Panel {
    /// <summary>
    /// Loads panel prefabs under its two canvas roots and keeps them, with their open state, by
    /// name; it lives across scene loads.
    /// </summary>
    public class PanelManager : MonoBehaviour {
        private static PanelManager _instance;

        private Dictionary<string, PanelBase> _panels = new Dictionary<string, PanelBase>();
        private Dictionary<string, bool> _panelStates = new Dictionary<string, bool>();

        //-----------------------------Properties-----------------------------
        /// <summary>
        /// Created on first use with its own GameObject.
        /// </summary>
        public static PanelManager Instance {
            get {
                if (_instance == null) {
                    GameObject go = new GameObject("PanelManager");
                    _instance = go.AddComponent<PanelManager>();
                    DontDestroyOnLoad(go);
                }
                return _instance;
            }
        }

        public Transform mainCanvasRoot { get; private set; }

        /// <summary>
        /// Root for panels shown above the main ones, such as loading and results.
        /// </summary>
        public Transform topUICanvasRoot { get; private set; }

        //-----------------------------Methods-----------------------------
        //-----------------------------Public-----------------------------
        /// <summary>
        /// Loads the prefab UI/panelName under root, names the clone panelName and disables it
        /// before registering it, so that disabling runs none of the panel's hooks. A panel already
        /// loaded is not loaded again.
        /// </summary>
        public IEnumerator<float> LoadPanel(string panelName, Transform root) {
            if (PanelIsExist(panelName)) {
                yield break;
            }

            GameObject prefab = Resources.Load<GameObject>("UI/" + panelName);
            GameObject go = Instantiate(prefab, root);
            go.name = panelName;
            go.SetActive(false);

            _panels.Add(panelName, go.GetComponent<PanelBase>());
            _panelStates.Add(panelName, false);
        }

        public IEnumerator<float> LoadPanelAndActive(string panelName, Transform root, object value) {
            yield return MEC.Timing.WaitUntilDone(MEC.Timing.RunCoroutine(LoadPanel(panelName, root)));

            SetPanelActive(panelName, true, value);
        }

        /// <summary>
        /// The state is recorded before the panel is toggled, so a panel that closes itself while
        /// opening ends up recorded as closed.
        /// </summary>
        public void SetPanelActive(string panelName, bool active, object value = null) {
            _panelStates[panelName] = active;
            _panels[panelName].SetActive(active, value);
        }

        public void SetPanelState(string panelName, bool active) {
            _panelStates[panelName] = active;
        }

        public bool PanelIsExist(string panelName) {
            return _panels.ContainsKey(panelName);
        }

        public bool PanelIsActive(string panelName) {
            return _panelStates[panelName];
        }

        /// <summary>
        /// Only forgets the panel registered under its name, not another object with that name.
        /// </summary>
        public void RemovePanel(PanelBase panel) {
            if (_panels.TryGetValue(panel.name, out PanelBase registered) && registered == panel) {
                _panels.Remove(panel.name);
                _panelStates.Remove(panel.name);
            }
        }

        /// <summary>
        /// Returns null for a name that was never loaded.
        /// </summary>
        public T GetPanel<T>(string panelName) where T : PanelBase {
            _panels.TryGetValue(panelName, out PanelBase panel);
            return panel as T;
        }

        //-----------------------------Events-----------------------------
        void Awake() {
            mainCanvasRoot = CreateCanvasRoot("MainCanvas");
            topUICanvasRoot = CreateCanvasRoot("TopUICanvas");
        }

        //-----------------------------Private-----------------------------
        private Transform CreateCanvasRoot(string rootName) {
            GameObject go = new GameObject(rootName, typeof(RectTransform), typeof(Canvas));
            go.transform.SetParent(transform, false);
            return go.transform;
        }
    }
}
