/*
 * Multiple-choice quiz panel. Answer toggles and their labels are collected from the toggle
 * group's children at awake and paired by index. SetUpQuestion writes each option's text and
 * stores the correct answer on every toggle. A click compares that stored answer with the clicked
 * toggle's GameObject name and passes the result to GameFAManager.CheckAnswer. Each enable rebinds
 * the shared result panel's retry, next and lobby callbacks to this game, since the other game
 * panels assign the same callbacks. It also clears the question text and options.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using MEC;

using Game.Audio;
using Game.FA;

namespace Game.Core.Panel {
    public class PanelGameFA : PanelBase {
        [SerializeField]
        private Slider _sdTimer;

        [SerializeField]
        private Text _lbQuestion;

        [SerializeField]
        private GameObject[] _goSheepArr;

        [Header("Option")]
        [SerializeField]
        private ToggleGroup _tgGroupOption;

        /// <summary>
        /// Filled once in OnPanelAwake. Label i is assumed to belong to toggle i, following child
        /// order.
        /// </summary>
        private Toggle[] _tgOptions;
        private Text[] _lbOptions;

        public void SetUpTimeSlider(float timeLimit) {
            _sdTimer.maxValue = timeLimit;
            _sdTimer.value = timeLimit;
        }

        public void SetUpQuestion(QuestionData data) {
            for(int i=0;i<_tgOptions.Length;i++) {
                _tgOptions[i].isOn = false;

                // Every toggle carries the same correct answer. The answer is correct only when it
                // matches the name of the toggle's GameObject.
                EventTriggerListener.Get(_tgOptions[i].gameObject).parameter = data.answer;
            }

            for (int i = 0; i < _lbOptions.Length; i++) {
                // optionList needs at least as many entries as there are labels, or indexing past
                // its end throws.
                _lbOptions[i].text = data.optionList[i];
            }

            _lbQuestion.text = data.question;

            // Options become clickable only after a question is loaded.
            // SwitchOptionBlockState(false) can lock them while an answer is being checked.
            SwitchOptionBlockState(true);
        }

        public void ResetPanelGameFA() {
            for (int i = 0; i < _tgOptions.Length; i++) {
                _tgOptions[i].isOn = false;
            }

            for (int i = 0; i < _lbOptions.Length; i++) {
                _lbOptions[i].text = string.Empty;
            }

            _lbQuestion.text = string.Empty;
        }

        public void SwitchOptionBlockState(bool isInteractable) {
            for (int i = 0; i < _tgOptions.Length; i++) {
                _tgOptions[i].interactable = isInteractable;
            }
        }

        public void LabelTimerDirty() {
            // Reads the manager's countdown directly, so this must be called repeatedly to keep
            // the slider in step.
            _sdTimer.value = GameFAManager.Instance.timeCounter.curTimeLeft;
        }

        /// <summary>
        /// Sheep 0 plays for a correct answer and sheep 1 for a wrong one. It moves for 0.5 s,
        /// holds until 0.9 s, moves again, and hides after about 1.8 s in total.
        /// </summary>
        public IEnumerator<float> ShowSheepAnim(bool isCorrect) {
            string soundKey = isCorrect ? "Correct" : "Wrong";
            AudioManager.Instance.PlaySfx(soundKey);

            int idx = isCorrect ? 0 : 1;
            
            _goSheepArr[idx].SetActive(true);
            iTween.MoveTo(_goSheepArr[idx], iTween.Hash("y", -1f, "time", 0.5f, "easetype", "linear"));

            yield return Timing.WaitForSeconds(0.9f);

            iTween.MoveTo(_goSheepArr[idx], iTween.Hash("y", -2f, "time", 0.5f, "easetype", "linear"));

            yield return Timing.WaitForSeconds(0.9f);

            _goSheepArr[idx].SetActive(false);
        }

        //-----------------------------override-----------------------------
        protected override void OnPanelAwake() {
            _tgOptions = _tgGroupOption.GetComponentsInChildren<Toggle>();
            // Collects every Text under the group, matched to toggles only by hierarchy order.
            _lbOptions = _tgGroupOption.GetComponentsInChildren<Text>();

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
            // Rebinding happens before the reset on every enable, because PanelGameFC and
            // PanelGameFD overwrite the same result panel callbacks.
            InitResultEventListener();

            ResetPanelGameFA();
        }

        protected override void OnPanelDisable() {
            
        }

        protected override void OnPanelDestroy() {

        }

        //-----------------------------Private-----------------------------
        private void InitEventListener() {
            for (int i=0;i<_tgOptions.Length;i++) {
                EventTriggerListener.Get(_tgOptions[i].gameObject).onClick = OnClickAnswer;
            }
        }

        private void InitResultEventListener() {
            PanelManager.Instance.GetPanel<PanelResult>("Panel_Result").OnRetry = GameFAManager.Instance.GameFARetry;
            PanelManager.Instance.GetPanel<PanelResult>("Panel_Result").OnNext = GameFAManager.Instance.GameFANext;
            PanelManager.Instance.GetPanel<PanelResult>("Panel_Result").OnGoLobby = GameFAManager.Instance.GameFAGoLobby;
        }

        private void OnClickAnswer(GameObject go) {
            // The parameter was set as a string in SetUpQuestion, so the cast assumes a question
            // has already been loaded.
            string answer = (string)EventTriggerListener.Get(go).parameter;
            
            Timing.RunCoroutine(GameFAManager.Instance.CheckAnswer(answer == go.name));
        }
    }
}
