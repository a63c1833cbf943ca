/*
 * Shows the title screen with a start toggle and two sheep images that swap when it is pressed.
 * Enabling resets the toggle to clickable and unchecked. A click plays a sound and starts
 * OnPressStart, which locks the toggle and waits a second. It then plays the opening video on a
 * first run or goes straight to the Lobby scene, and hides this panel either way. When the video
 * ends, VPCallBack marks the tutorial finished, saves the player data, hides the video panel and
 * loads the Lobby.
 */
namespace Game.Core.Panel {
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using MEC;
    using Audio;
    using Video;
    using Player;
    public class PanelLogin : PanelBase {

        /// <summary>
        /// Passed to the video panel as its activation value.
        /// </summary>
        private const string TUTORIAL_VIDEO = "Opening.mp4";

        #region SerializeField

        [SerializeField]
        private GameObject[] _goSheep;

        [SerializeField]
        private Toggle _tgStart;

        #endregion

        public PanelLogin() {
        }


        protected override void OnPanelAwake() {
            InitEventListener();
        }

        protected override void OnPanelStart() {
        }

        protected override void OnSetActive(bool active, object value) {
            if (active) {
                MarkUIDirty();
            }
        }

        protected override void OnPanelDirty() {

        }

        protected override void OnPanelEnable() {
            SwitchStartState(true);
        }

        protected override void OnPanelDisable() {

        }

        protected override void OnPanelDestroy() {

        }

        private void InitEventListener() {
            // With no toggle assigned, no click listener is added and the screen cannot be
            // started.
            if (_tgStart != null) {
                EventTriggerListener.Get(_tgStart.gameObject).onClick = OnClickStart;
            }
        }

        private void OnClickStart(GameObject go) {
            AudioManager.Instance.PlaySfx("Enter");
            Timing.RunCoroutine(OnPressStart());
        }

        /// <summary>
        /// True is the ready state: clickable, unchecked, with sheep 0 shown. False is the pressed
        /// state, with sheep 1 shown and input locked.
        /// </summary>
        private void SwitchStartState(bool isReset) {
            _tgStart.interactable = isReset;
            _tgStart.isOn = !isReset;
            _goSheep[0].SetActive(isReset);
            _goSheep[1].SetActive(!isReset);
        }

        private IEnumerator<float> OnPressStart()
        {
            SwitchStartState(false);
            // The one-second pause keeps the pressed sheep on screen before the panel changes.
            yield return Timing.WaitForSeconds(1f);

            if (!PlayerGlobal.Instance.CurPlayerData.isTutorialFinished) {
                AudioManager.Instance.StopBgm();
                // The finish callback is registered before the video panel is activated, so it is
                // in place when playback ends.
                PanelManager.Instance.GetPanel<PanelVP>("Panel_VP").AddVPFinishEvent(VPCallBack);
                PanelManager.Instance.SetPanelActive("Panel_VP", true, TUTORIAL_VIDEO);
            } else {
                Game.Core.Scene.SceneController.Instance.SwitchScene("Lobby", null, true);
            }

            if (PanelManager.Instance.PanelIsExist("Panel_Login"))
            {
                PanelManager.Instance.SetPanelActive("Panel_Login", false);
            }
        }

        private void VPCallBack() {
            // The flag is saved before leaving, so later starts skip the video and go straight to
            // the lobby.
            PlayerGlobal.Instance.CurPlayerData.isTutorialFinished = true;
            SaveLoadSystem.Save(PlayerGlobal.Instance.CurPlayerData);
            if (PanelManager.Instance.PanelIsExist("Panel_VP"))
            {
                PanelManager.Instance.SetPanelActive("Panel_VP", false);
            }
            Game.Core.Scene.SceneController.Instance.SwitchScene("Lobby", null, true);
        }
    }
}
