/*
 * Drives the heads-up display for the FN mini-game: life icons, a countdown slider and a score
 * label, all read from the GameFNManager singleton. The manager sets the slider's range once with
 * SetUpTimeSlider and moves it with LabelTimerDirty, while lives and score are redrawn in
 * OnPanelDirty. Enabling the panel points the shared result panel's buttons at FN handlers, then
 * shows full lives and a zero score.
 */
namespace Game.Core.Panel
{
    using Game.FN;
    using UnityEngine;
    using UnityEngine.UI;

    public class PanelGameFN : PanelBase
    {
        #region SerializeField

        [Header("TopBar")]
        [SerializeField]
        private Image[] _spLifeArr;

        [SerializeField]
        private Slider _sdTimer;

        [SerializeField]
        private Text _lbScore;

        #endregion

        public PanelGameFN()
        {
        }

        /// <summary>
        /// Sets both the maximum and the current value to the limit so the bar starts full. With a
        /// 30 s limit it reads 30/30, and LabelTimerDirty then lowers it toward 0.
        /// </summary>
        public void SetUpTimeSlider(float timeLimit)
        {
            this._sdTimer.maxValue = timeLimit;
            this._sdTimer.value = timeLimit;
        }

        public void LabelTimerDirty()
        {
            this._sdTimer.value = GameFNManager.Instance.timeCounter.curTimeLeft;
        }

        protected override void OnPanelAwake()
        {
        }

        protected override void OnPanelStart()
        {
        }

        protected override void OnSetActive(bool active, object value)
        {
            if (active)
            {
                MarkUIDirty();
            }
        }

        protected override void OnPanelDirty()
        {
            for (int i = 0; i < _spLifeArr.Length; i++)
            {
                // Icon i is shown when i + 1 does not exceed the remaining lives. With three icons
                // and 2 lives left, icons 0 and 1 stay on and icon 2 is hidden.
                _spLifeArr[i].transform.gameObject.SetActive(i + 1 <= GameFNManager.Instance.CurLifeLeft);
            }
            _lbScore.text = GameFNManager.Instance.scoreCounter.Score + "";
        }

        protected override void OnPanelEnable()
        {
            InitEventListener();
            ResetPanel();
        }

        protected override void OnPanelDisable()
        {
        }

        protected override void OnPanelDestroy()
        {
        }

        #region Event

        private void InitEventListener()
        {
            // The result panel is shared by all mini-games, so its callbacks are reassigned on
            // every enable to point back at this mode's manager.
            PanelManager.Instance.GetPanel<PanelResult>("Panel_Result").OnRetry = GameFNManager.Instance.GameFNRetry;
            PanelManager.Instance.GetPanel<PanelResult>("Panel_Result").OnNext = GameFNManager.Instance.GameFNNext;
            PanelManager.Instance.GetPanel<PanelResult>("Panel_Result").OnGoLobby = GameFNManager.Instance.GameFNGoLobby;
        }

        #endregion

        #region Func

        /// <summary>
        /// Turns on every life icon whatever the manager's count is; the next dirty pass brings
        /// them back in line with CurLifeLeft.
        /// </summary>
        private void ResetPanel()
        {
            _lbScore.text = "0";
            for (int i = 0; i < _spLifeArr.Length; i++)
            {
                _spLifeArr[i].transform.gameObject.SetActive(true);
            }
        }

        #endregion
    }
}
