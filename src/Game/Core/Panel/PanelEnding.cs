/*
 * Ending screen panel. It pulses an additive glow over a button, opens and closes a web view
 * behind a mask, and returns to the lobby. The glow material is created per instance in
 * OnPanelAwake and destroyed in OnPanelDestroy. Showing the panel schedules a dirty pass, but that
 * pass does nothing here. The home button first resets the stage to 1 and clears the unlock flag,
 * then switches scenes.
 */
using UnityEngine;
using UnityEngine.UI;

using MEC;

using Game.Common;
using Game.Core.Scene;
using Game.Audio;
using Game.Stage;
using Game.Player;

namespace Game.Core.Panel {
    public class PanelEnding : PanelBase {
        [SerializeField]
        private GameObject _btnWebsite;

        [SerializeField]
        private Image _spBtnEffect;

        [SerializeField]
        private GameObject _goHomeBtn, _goWebMask, _goCloseBtn;

        //-----------------------------Methods-----------------------------
        //-----------------------------Protected-----------------------------
        protected override void OnPanelAwake() {
            // A new material per panel instance means the tween's color changes do not touch
            // shared assets. It is released in OnPanelDestroy.
            _spBtnEffect.material = new Material(Shader.Find("Particles/Additive"));

            InitEventListener();
        }

        protected override void OnPanelStart() {
        }

        protected override void OnSetActive(bool active, object value) {
            if(active) {
                MarkUIDirty();
            }
        }

        protected override void OnPanelDirty() {

        }

        protected override void OnPanelEnable() {
            _spBtnEffect.gameObject.SetActive(true);
            // The pingPong loop keeps fading between the start color and this one for as long as
            // the object lives. Each enable starts a fresh tween.
            iTween.ColorTo(_spBtnEffect.gameObject, iTween.Hash("color", new Color(0.8f, 0.8f, 0.8f, 0.85f), "time", 0.6f, "easetype", "linear", "loopType", "pingPong"));
        }

        protected override void OnPanelDisable() {
            // Skipped while the game is shutting down, when the effect object may already be torn
            // down.
            if (GameRuntime.IsShuttingDown) {
                return;
            }

            _spBtnEffect.gameObject.SetActive(false);
        }

        protected override void OnPanelDestroy() {
            Destroy(_spBtnEffect.material);
        }
        //-----------------------------Private-----------------------------
        private void InitEventListener() {
            // Each button is optional. A null reference simply leaves that action unbound.
            if (_btnWebsite != null) {
                EventTriggerListener.Get(_btnWebsite).onClick = OnClickShowWebView;
            }

            if (_goCloseBtn != null) {
                EventTriggerListener.Get(_goCloseBtn).onClick = OnClickCloseWebView;
            }

            if (_goHomeBtn != null) {
                EventTriggerListener.Get(_goHomeBtn).onClick = OnClickHome;
            }
        }
    
        private void OnClickShowWebView(GameObject btn) {
            AudioManager.Instance.PlaySfx("Button");

            // The mask is shown before the web view coroutine starts, and hidden again in
            // OnClickCloseWebView.
            _goWebMask.SetActive(true);

            Timing.RunCoroutine(WebViewController.Instance.ShowWebView());
        }

        private void OnClickCloseWebView(GameObject btn) {
            AudioManager.Instance.PlaySfx("Button");

            _goWebMask.SetActive(false);

            WebViewController.Instance.CloseWebView();
        }

        private void OnClickHome(GameObject go) {
            AudioManager.Instance.PlaySfx("Button");

            // Progress state is reset before the scene switch, so the lobby sees stage 1 and a
            // locked next stage.
            PlayerGlobal.Instance.StageID = 1;
            StageManager.Instance.isNextStageUnLock = false;

            SceneController.Instance.SwitchScene("Lobby");
        }
    }
}
