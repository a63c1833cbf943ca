/*
 * Spot-the-difference panel. Each of the two pictures holds hotspot children, and the hotspot at
 * index j marks the same difference in both. A hotspot click marks the match on both pictures,
 * hides one magnifier icon and, after the last find, waits for the next question. A click on the
 * picture itself costs 3 seconds of time and spawns a floating minus sign. Below 5 seconds left, a
 * wobbling sheep and flashing warning images appear until the panel is reset or disabled.
 * isChecking blocks input while a find is processed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using MEC;

using Game.Audio;
using Game.FD;

namespace Game.Core.Panel
{
    public class PanelGameFD : PanelBase
    {
        [SerializeField]
        private FlexibleGridLayout _gdMag;

        /// <summary>
        /// The magnifier icons under the grid, gathered at awake. Their count is the number of
        /// differences per question.
        /// </summary>
        private Image[] _spMagArr;

        [SerializeField]
        private Slider _sdTimer;

        [SerializeField]
        private Image[] _spPicArr;

        [SerializeField]
        private Image[] _spWarningArr;

        [SerializeField]
        private GameObject _goSheep;

        [SerializeField]
        private Image _spMinus;

        /// <summary>
        /// One array per picture, holding that picture's hotspot Images in child order.
        /// </summary>
        private List<Image[]> _correctPosList = new List<Image[]>();

        /// <summary>
        /// Counts down from the icon total. It is also the index of the next icon to hide.
        /// </summary>
        private int _curLeftMagCount;

        /// <summary>
        /// Slot 0 holds offsetMin and slot 1 holds offsetMax of the minus template, captured at
        /// awake so every clone starts from the same spot.
        /// </summary>
        private Vector2[] initMinusRect = new Vector2[2];

        /// <summary>
        /// isWarningTime makes the warning start only once per enable. isChecking rejects clicks
        /// while a find or penalty is being handled.
        /// </summary>
        private bool isWarningTime, isChecking;

        //-----------------------------Methods-----------------------------

        public void SetUpTimeSlider(float timeLimit) {
            _sdTimer.maxValue = timeLimit;
            _sdTimer.value = timeLimit;
        }

        public void LabelTimerDirty() {
            _sdTimer.value = GameFDManager.Instance.timeCounter.curTimeLeft;

            // The 5-second threshold is checked on every timer refresh, but the flag lets the
            // warning fire only the first time it is crossed.
            if (GameFDManager.Instance.timeCounter.curTimeLeft <= 5f && !isWarningTime) {
                isWarningTime = true;

                ShowWarningState();
            }
        }

        public void ResetPanelGameFD() {
            for (int i = 0; i < _spWarningArr.Length; i++) {
                _spWarningArr[i].gameObject.SetActive(false);
            }

            // Killing the "sheep" tag stops the self-restarting wobble loop.
            Timing.KillCoroutines("sheep");

            _goSheep.SetActive(false);
        }

        public void SetUpQuestion(DifferenceData data) {
            // Picture 0 shows the correct sprite and picture 1 the altered one, each from its own
            // sprite handler.
            _spPicArr[0].sprite = GameFDManager.Instance.spHandlerArr[0].GetSprite(data.spriteCorrectName);
            _spPicArr[1].sprite = GameFDManager.Instance.spHandlerArr[1].GetSprite(data.spriteWrongName);

            for (int i = 0; i < _correctPosList.Count; i++) {
                for (int j = 0; j < _correctPosList[i].Length; j++) {
                    // Positions are stored on a 90-unit scale relative to each hotspot's own size.
                    // For example, x = 30 on a 45-wide hotspot gives 30 * 45 / 90 = 15. posList
                    // needs an entry for every hotspot index.
                    Vector2 newPos = new Vector2(data.posList[j].x * (_correctPosList[i][j].rectTransform.rect.width / 90), data.posList[j].y * (_correctPosList[i][j].rectTransform.rect.height / 90));

                    _correctPosList[i][j].transform.localPosition = newPos;
                    // Child 0 is the found marker, hidden again for the new question.
                    _correctPosList[i][j].transform.GetChild(0).gameObject.SetActive(false);

                    // Restores the real index, replacing the 100 left by a previous find.
                    EventTriggerListener.Get(_correctPosList[i][j].gameObject).parameter = j;
                }
            }

            // Resets the count and shows every icon again for the new question.
            _curLeftMagCount = _spMagArr.Length;
            for (int i = 0; i < _spMagArr.Length; i++) {
                _spMagArr[i].gameObject.SetActive(true);
            }
        }

        //-----------------------------override-----------------------------
        protected override void OnPanelAwake() {
            _spMagArr = _gdMag.GetComponentsInChildren<Image>();

            RectTransform rect = _spMinus.GetComponent<RectTransform>();
            for (int i=0;i<initMinusRect.Length;i++) {
                // Index 0 stores offsetMin and index 1 stores offsetMax.
                initMinusRect[i] = i == 0 ? rect.offsetMin : rect.offsetMax;
            }

            _correctPosList.Clear();
            for (int i = 0; i < _spPicArr.Length; i++) {
                Image[] arr = new Image[_spPicArr[i].transform.childCount];

                for (int j=0;j<_spPicArr[i].transform.childCount;j++) {
                    arr[j] = _spPicArr[i].transform.GetChild(j).GetComponent<Image>();
                    // Hotspots get their click handler and index once. SetUpQuestion only moves
                    // them and resets the parameter.
                    EventTriggerListener.Get(arr[j].gameObject).onClick = OnClickCorrectPos;
                    EventTriggerListener.Get(arr[j].gameObject).parameter = j;
                }

                _correctPosList.Add(arr);
            }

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
            isWarningTime = false;
            isChecking = false;

            InitResultEventListener();
        }

        protected override void OnPanelDisable() {
            if (Common.GameRuntime.IsShuttingDown) {
                return;
            }

            Timing.KillCoroutines("sheep");
        }

        protected override void OnPanelDestroy() {

        }

        //-----------------------------Private-----------------------------
        private void InitEventListener() {
            for (int i = 0; i < _spPicArr.Length; i++) {
                // A click on the picture itself, rather than on a hotspot, counts as a wrong
                // guess.
                EventTriggerListener.Get(_spPicArr[i].gameObject).onClick = OnClickWrongPos;
            }
        }

        private void InitResultEventListener() {
            PanelManager.Instance.GetPanel<PanelResult>("Panel_Result").OnRetry = GameFDManager.Instance.GameFDRetry;
            PanelManager.Instance.GetPanel<PanelResult>("Panel_Result").OnNext = GameFDManager.Instance.GameFDNext;
            PanelManager.Instance.GetPanel<PanelResult>("Panel_Result").OnGoLobby = GameFDManager.Instance.GameFDGoLobby;
        }

        private void ShowWarningState() {
            _goSheep.SetActive(true);

            // Running under the "sheep" tag lets ResetPanelGameFD and OnPanelDisable stop the
            // loop.
            Timing.RunCoroutine(ShowSheepAnim(), "sheep");

            for (int i=0;i<_spWarningArr.Length;i++) {
                _spWarningArr[i].gameObject.SetActive(true);
                iTween.ColorTo(_spWarningArr[i].gameObject, iTween.Hash("color", new Color(1f, 1f, 1f, 0.5f), "time", 0.5f, "easetype", "linear", "loopType", "pingPong"));
            }
        }

        //-----------------------------Private-----------------------------
        IEnumerator<float> ShowSheepAnim() {
            _goSheep.transform.localRotation = Quaternion.Euler(0f, 0f, -5f);
            yield return Timing.WaitForSeconds(0.3f);

            _goSheep.transform.localRotation = Quaternion.identity;
            yield return Timing.WaitForSeconds(0.3f);

            // Loops forever by starting a new copy under the same tag. It stops only through
            // KillCoroutines("sheep").
            Timing.RunCoroutine(ShowSheepAnim(), "sheep");
        }

        //-----------------------------Events-----------------------------
        private void OnClickCorrectPos(GameObject go) {
            if (GameFDManager.Instance.curGameFDState != GameFDManager.eGameFDState.GameStart || isChecking) {
                return;
            }

            int idx = (int)EventTriggerListener.Get(go).parameter;
            // 100 marks a difference already found, so repeat clicks on it are ignored.
            if(idx == 100) {
                return;
            }

            Timing.RunCoroutine(DoCheckingPoint(idx));
        }

        private void OnClickWrongPos(GameObject go) {
            if (GameFDManager.Instance.curGameFDState != GameFDManager.eGameFDState.GameStart || isChecking) {
                return;
            }

            Debug.Log("WRONG!");

            isChecking = true;
            AudioManager.Instance.PlaySfx("Wrong");

            Timing.RunCoroutine(ShowMinusAnim());
            // The penalty removes 3 seconds. isChecking is released straight away, because nothing
            // here waits.
            GameFDManager.Instance.timeCounter.PassTimer(3f);
            isChecking = false;
        }

        IEnumerator<float> DoCheckingPoint(int idx) {
            isChecking = true;
            AudioManager.Instance.PlaySfx("Correct");

            for (int i = 0; i < _correctPosList.Count; i++) {
                _correctPosList[i][idx].transform.GetChild(0).gameObject.SetActive(true);
                EventTriggerListener.Get(_correctPosList[i][idx].gameObject).parameter = 100;
            }

            _curLeftMagCount--;
            // The count drops before indexing. With 5 icons the first find hides icon 4 and the
            // last hides icon 0.
            _spMagArr[_curLeftMagCount].transform.gameObject.SetActive(false);

            if(_curLeftMagCount <= 0) {
                // isChecking stays true until the next question is ready, which blocks clicks
                // during the changeover.
                yield return Timing.WaitUntilDone(Timing.RunCoroutine(GameFDManager.Instance.GetNextQuestion()));
            }

            isChecking = false;
        }

        IEnumerator<float> ShowMinusAnim() {
            // A fresh clone under this panel each time, so rapid misses can show several minus
            // signs at once.
            RectTransform minusRect = Instantiate(_spMinus.gameObject, transform).GetComponent<RectTransform>();
            minusRect.offsetMin = initMinusRect[0];
            minusRect.offsetMax = initMinusRect[1];

            minusRect.gameObject.SetActive(true);
            
            iTween.MoveTo(minusRect.gameObject, iTween.Hash("y", 0.8f, "time", 0.4f, "easetype", "linear"));
            // Destroyed at 0.5 s, just after the 0.4 s rise ends.
            Destroy(minusRect.gameObject, 0.5f);

            yield break;
        }
    }
}
