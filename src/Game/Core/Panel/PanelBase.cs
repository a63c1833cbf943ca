/*
 * Base for UI panels that forwards Unity lifecycle messages to abstract hooks. A single
 * PanelManager reference, shared by every panel, is captured lazily on the first SetActive call.
 * Until then, the enable, disable and destroy handlers skip all manager work. Once the manager is
 * known, they act only on panels it has registered under the GameObject's name. MarkUIDirty defers
 * OnPanelDirty to the next Update, which coalesces repeated requests made in one frame into a
 * single call.
 */
using UnityEngine;
using UnityEngine.UI;

using MEC;

namespace Game.Core.Panel {
    public abstract class PanelBase : MonoBehaviour {
        /// <summary>
        /// Static, so it is shared by every panel subclass. It stays null until some panel's
        /// SetActive changes that panel's active state.
        /// </summary>
        protected static PanelManager _panelManager;

        private bool _markDirty;

        //-----------------------------Methods-----------------------------
        //-----------------------------Abstract-----------------------------
        protected abstract void OnPanelAwake();
        protected abstract void OnPanelStart();
        protected abstract void OnPanelEnable();
        protected abstract void OnPanelDisable();
        protected abstract void OnPanelDestroy();

        //------------------------------------------------------------
        public void MarkUIDirty() {
            _markDirty = true;
        }

        public void HideUI() {
            _panelManager.SetPanelActive(name, false, null);
        }

        //------------------------------------------------------------
        public bool IsActive {
            get { return this.gameObject.activeInHierarchy; }
        }

        /// <summary>
        /// OnSetActive runs even when the requested state equals the current one. Only a real
        /// change fetches the manager and toggles the GameObject.
        /// </summary>
        public void SetActive(bool active, object value = null) {
            OnSetActive(active, value);

            if (active != this.gameObject.activeSelf) {
                if(_panelManager == null) {
                    _panelManager = PanelManager.Instance;
                }

                gameObject.SetActive(active);
            }
        }

        protected virtual void OnPanelDirty() { }

        protected virtual void OnSetActive(bool active, object value) { }

        //-----------------------------Events-----------------------------
        void Awake() {
            OnPanelAwake();
        }

        void Start() {
            OnPanelStart();
        }

        void Update() {
            if (_markDirty) {
                // The flag is cleared before the callback, so a MarkUIDirty made inside
                // OnPanelDirty schedules one more pass on the next frame.
                _markDirty = false;

                OnPanelDirty();
            }
        }

        void OnEnable() {
            if(_panelManager == null) {
                return;
            }

            // 第一次OnEnable因為 panelManager還沒初始化所以會return
            if (!_panelManager.PanelIsExist(this.gameObject.name)) {
                return;
            }

            OnPanelEnable();
            MarkUIDirty();
        }

        void OnDisable() {
            if (_panelManager == null) {
                return;
            }

            if (!_panelManager.PanelIsExist(this.gameObject.name)) {
                return;
            }
            
            // The manager's state is updated before the subclass hook runs.
            _panelManager.SetPanelState(this.gameObject.name, false);
            OnPanelDisable();
        }

        void OnDestroy() {
            if (_panelManager == null) {
                return;
            }

            // Unlike enable and disable, removal does not first check that the panel is
            // registered.
            _panelManager.RemovePanel(this);
            OnPanelDestroy();
        }
    }
}
