/*
 * Shows a loading screen in one of two modes chosen by LoadScene: a progress bar with a rocking
 * logo for the "Login" scene, or blinking dots for any other scene. Enabling the panel calls
 * ShowLoading. That starts looping animation coroutines and, in bar mode, DoPanelUpdate, all
 * tagged "loading" so disabling stops them together. Callers feed progress through
 * UpdateProgressBar, and DoPanelUpdate eases the slider toward that target by 0.01 per frame.
 * ResetLoading lets a further load carry on from the bar's current position instead of starting
 * over.
 */
namespace Game.Core.Panel {
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using MEC;
    public class PanelLoading : PanelBase {
        public delegate void LoadingDelegate(object param);

        private enum LoadingMode {
            Instant,
            LoadingBar,
        }
        #region SerializeField
        [Header("Loading Slider")]
        [SerializeField]
        private Slider _uiSlider;

        [SerializeField]
        private Text _uiLoadingTip;

        [SerializeField]
        private RawImage uiLoadingSlider;

        [SerializeField]
        private Image uiLoadingLogo;

        [SerializeField]
        private Image uiLoadingSheep;

        [Header("Loading Instant")]
        [SerializeField]
        private RawImage uiLoadingInstant;

        [SerializeField]
        private Image[] uiLoadingDots;

        #endregion

        /// <summary>
        /// Set by LoadScene and read when ShowLoading runs. Calling LoadScene after the panel is
        /// enabled does not switch the visible mode until it is shown again.
        /// </summary>
        private LoadingMode _LoadMode;
        /// <summary>
        /// Raw progress of the current load in 0..1, as reported through UpdateProgressBar.
        /// </summary>
        private float _progress;
        /// <summary>
        /// Value actually shown on the slider; it trails the target by at most 0.01 per frame.
        /// </summary>
        private float _factor;
        /// <summary>
        /// _startOf and _remainProgress map one load's 0..1 progress onto the unfilled rest of the
        /// bar.
        /// </summary>
        private float _startOf;
        private float _remainProgress = 1.0f;
        /// <summary>
        /// Loop flag for DoPanelUpdate: DoLoadingShow sets it, and it is cleared in Init and when
        /// the bar reaches 0.99.
        /// </summary>
        private bool isShow;

        public LoadingDelegate OnStart;
        public LoadingDelegate OnFinish;

        public PanelLoading() {
        }

        public float Progress {
            get {
                return _progress;
            }
        }

        public bool isLoading { get; set; }

        public void ShowLoading() {
            SwitchLoadingMode();
            DoLoadingShow();
            if (_LoadMode == LoadingMode.LoadingBar) {
                // ResetProgress runs before DoPanelUpdate starts, so the loop never reads the
                // previous load's values.
                ResetProgress();
                MEC.Timing.RunCoroutine(DoLoadingBarLoading(), "loading");
                MEC.Timing.RunCoroutine(DoPanelUpdate(), "loading");
                
            } else if (_LoadMode == LoadingMode.Instant) {
                MEC.Timing.RunCoroutine(DoInstantLoading(), "loading");
            }
        }

        public void ResetLoading() {
            _startOf = _factor;
            // With _factor at 0.4, _startOf becomes 0.4 and _remainProgress 0.6. A later progress
            // of 0.5 then maps to 0.4 + 0.5 * 0.6 = 0.7 on the bar.
            _remainProgress = 1.0f - _factor;
            Debug.LogFormat("new loading thread start, reset loading progress:start of:{0}, remain:{1}", _startOf, _remainProgress);
        }

        public void LoadScene(string SwitchSceneName) {
            if (SwitchSceneName == "Login") {
                _LoadMode = LoadingMode.LoadingBar;
            } else {
                _LoadMode = LoadingMode.Instant;
            }
        }

        public void UpdateProgressBar(float progress) {
            // Instant mode has no bar, so any reported value is recorded as complete.
            if (_LoadMode != LoadingMode.LoadingBar) {
                _progress = 1;
                return;
            }
            _progress = progress;
        }

        public void DoFlyIn() {
            if (!IsActive) {
                SetActive(true);
            }
            isLoading = true;
        }

        public void DoFlyOut() {
            SetActive(false);
        }

        public bool WaitFlyedIn() {
            return false;
        }

        public bool WaitFlyedOut() {
            return isLoading;
        }

        public bool RunDone() {
            return true;
        }

        /// <summary>
        /// Both the slider and _factor must reach exactly 1.0; DoPanelUpdate lands _factor on the
        /// target once a step comes within 0.01 of it, so a full bar gets there.
        /// </summary>
        public bool isDone() {
            return _uiSlider.value >= 1.0f && _factor == 1.0f;
        }

        protected override void OnPanelAwake() {
            Init();
        }

        protected override void OnPanelStart() {
        }

        protected override void OnPanelDirty() {

        }

        protected override void OnPanelEnable() {
            ShowLoading();
        }

        /// <summary>
        /// Stops the coroutines tagged "loading": the animations and DoPanelUpdate.
        /// </summary>
        protected override void OnPanelDisable() {
            Timing.KillCoroutines("loading");
        }

        protected override void OnPanelDestroy() {
            
        }

        private void Init() {
            isShow = false;
        }

        private void SwitchLoadingMode() {
            uiLoadingSlider.transform.gameObject.SetActive(_LoadMode == LoadingMode.LoadingBar);
            uiLoadingInstant.transform.gameObject.SetActive(_LoadMode == LoadingMode.Instant);
        }

        /// <summary>
        /// Tilts the logo and sheep for 0.3 s and levels them for 0.3 s. It then starts a new copy
        /// of itself under the same tag, so the 0.6 s rocking repeats until
        /// KillCoroutines("loading") runs.
        /// </summary>
        private IEnumerator<float> DoLoadingBarLoading()
        {
            uiLoadingLogo.transform.localRotation = Quaternion.Euler(0, 0, 0.7f);
            uiLoadingSheep.transform.localRotation = Quaternion.Euler(0, 0, -4f);
            yield return Timing.WaitForSeconds(0.3f);
            ResetLoadingBar();
            yield return Timing.WaitForSeconds(0.3f);
            Timing.RunCoroutine(DoLoadingBarLoading(), "loading");
        }

        /// <summary>
        /// Dot 0 shows at once and dots 1 and 2 follow 0.5 s apart; the cycle restarts after
        /// another 0.5 s. uiLoadingDots needs at least three entries.
        /// </summary>
        private IEnumerator<float> DoInstantLoading()
        {
            ResetInstant();
            yield return Timing.WaitForSeconds(0.5f);
            uiLoadingDots[1].transform.gameObject.SetActive(true);
            yield return Timing.WaitForSeconds(0.5f);
            uiLoadingDots[2].transform.gameObject.SetActive(true);
            yield return Timing.WaitForSeconds(0.5f);
            Timing.RunCoroutine(DoInstantLoading(), "loading");
        }

        private IEnumerator<float> DoPanelUpdate()
        {
            while (isShow)
            {

                float fixedProgress = CalculateProgress();

                // The bar only moves forward: while the target is at or below _factor, the frame
                // changes nothing.
                if (_factor < fixedProgress)
                {
                    _factor = Mathf.Clamp(_factor + 0.01f, 0, 1);
                    if (fixedProgress - _factor < 0.01f) _factor = fixedProgress;

                    _uiSlider.value = _factor;

                    // Adding 0.001 before truncating keeps a value stored just under a whole
                    // percent, such as 0.28999 for 0.29, printing as 29.
                    SetLoadingTip(string.Format("載入進度 {0}%", (int)((_factor + 0.001f) * 100)));
                }

                // The loop stops once the bar reaches 0.99; toward a full bar, the step that
                // passes 0.99 lands on exactly 1.0, so the loop ends with the bar full.
                if (_factor >= 0.99f)
                {
                    isShow = false;
                }

                yield return 0;
            }
        }

        private void SetLoadingTip(string text) {
            _uiLoadingTip.text = text;
        }

        private void DoLoadingShow() {
            isShow = true;
        }

        private void ResetLoadingBar() {
            uiLoadingLogo.transform.localRotation = Quaternion.identity;
            uiLoadingSheep.transform.localRotation = Quaternion.identity;
        }

        private void ResetInstant() {
            for (int i = 0; i < uiLoadingDots.Length; i++) {
                uiLoadingDots[i].transform.gameObject.SetActive(i == 0);
            }
        }

        private void ResetProgress() {
            _progress = 0;
            _factor = 0;
            _uiSlider.value = 0;
            _remainProgress = 1.0f;
            _startOf = 0;
            // _progress is 0 here, so the tip reads 0% until DoPanelUpdate first moves the bar.
            _uiLoadingTip.text = string.Format("安裝進度{0}%", _progress * 100);
        }

        private float CalculateProgress() {
            // A finished load returns 1 without the _startOf mapping, so the bar fills completely
            // even after ResetLoading.
            if (_progress >= 1.0f) {
                return 1;
            }

            return _startOf + _progress * _remainProgress;
        }
    }
}
