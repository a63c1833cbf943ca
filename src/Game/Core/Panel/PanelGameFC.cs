/*
 * Card memory game panel. It shows a countdown slider, a memory-phase timer label and a card grid.
 * AddSwitchGridListener turns the grid layout on, waits until the panel is active plus one more
 * frame, then turns the layout off. This leaves the cards at their laid-out positions so they can
 * be moved freely. Each enable rebinds the shared result panel's callbacks to GameFCManager.
 * ResetAllCards expects every grid child to carry a CardHandler.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using MEC;

using Game.FC;

namespace Game.Core.Panel {
    public class PanelGameFC : PanelBase {
        [SerializeField]
        private GridLayoutGroup _gdCard;

        [SerializeField]
        private Slider _sdTimer;

        [SerializeField]
        private Text _lbMTimer;

        //-----------------------------Propertys-----------------------------
        public Transform gridCardRoot {
            get { return _gdCard.transform; }
        }

        //-----------------------------Methods-----------------------------
        public void AddSwitchGridListener() {
            Timing.RunCoroutine(DoSwitchGrid());
        }

        public void SetUpTimeSlider(float timeLimit) {
            _sdTimer.maxValue = timeLimit;
            _sdTimer.value = timeLimit;
        }

        public void LabelTimerDirty() {
            _sdTimer.value = GameFCManager.Instance.timeCounter.curTimeLeft;
        }

        public void LabelMemoryTimerDirty(float leftTime) {
            // The "00" format pads and rounds: 7.4 shows "07" and 12.6 shows "13".
            _lbMTimer.text = leftTime.ToString("00");
        }

        public void SwitchMemoryTimerState(bool isOn) {
            // Toggles the label's parent, so its whole container appears or disappears with it.
            _lbMTimer.transform.parent.gameObject.SetActive(isOn);
        }

        public void ResetAllCards() {
            for(int i=0;i<gridCardRoot.childCount;i++) {
                // Passes false to each card's SwitchCardState. A child without a CardHandler would
                // throw here.
                gridCardRoot.GetChild(i).GetComponent<CardHandler>().SwitchCardState(false);
            }
        }

        //-----------------------------override-----------------------------
        protected override void OnPanelAwake() {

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
            InitEventListener();
        }

        protected override void OnPanelDisable() {

        }

        protected override void OnPanelDestroy() {

        }

        //-----------------------------Private-----------------------------
        private IEnumerator<float> DoSwitchGrid() {
            _gdCard.enabled = true;

            // The layout can only position the cards once the panel is active in the hierarchy, so
            // this polls once per frame.
            while (!IsActive) {
                yield return 0f;
            }

            // One extra frame lets the enabled layout apply before it is switched off.
            yield return 0f;

            _gdCard.enabled = false;
        }

        private void InitEventListener() {
            // Overwrites whatever result callbacks another game panel left on the shared result
            // panel.
            PanelManager.Instance.GetPanel<PanelResult>("Panel_Result").OnRetry = GameFCManager.Instance.GameFCRetry;
            PanelManager.Instance.GetPanel<PanelResult>("Panel_Result").OnNext = GameFCManager.Instance.GameFCNext;
            PanelManager.Instance.GetPanel<PanelResult>("Panel_Result").OnGoLobby = GameFCManager.Instance.GameFCGoLobby;
        }
    }
}
