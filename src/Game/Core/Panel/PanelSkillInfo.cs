/*
 * Runs a paged skill tutorial for the current stage, followed by a timed intro. Page 0 is the main
 * info, pages 1 to N are the N entries of skillStepList, and page N+1 is the game info. Arrow and
 * tab clicks change _curPage and _curSkillInfoState and call MarkUIDirty; OnPanelDirty then
 * redraws the arrows and the visible groups. SetUpSkillInfo reads the data that the InitSkill
 * coroutine loads, so InitSkill should finish before the panel is enabled. The start button waits
 * 1 s in the Waitting state, then shows the intro with a countdown that finally deactivates the
 * panel through PanelManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using MEC;

using Game.Audio;
using Game.Common;
using Game.Player;

using Game.Core.Scene;

namespace Game.Core.Panel
{
    public class PanelSkillInfo : PanelBase
    {
        #region Value
        /// <summary>
        /// Waitting covers the 1 s delay after Start; the Start and Home clicks are ignored while
        /// in it.
        /// </summary>
        private enum eSkillInfoState
        {
            MainInfo,
            SubInfo,
            GameInfo,
            GameIntro,
            Waitting
        }

        private eSkillInfoState _curSkillInfoState = eSkillInfoState.MainInfo;
        
        #region [Setting Panel]
        [Header("SkillInfo")]
        [SerializeField] private GameObject _goSkillInfo;
        [SerializeField] private GameObject _goModel;
        [SerializeField] private Image _spSkillModel;
        [SerializeField] private GameObject _goStep;
        [SerializeField] private Image _spSkillStepIcon;
        [SerializeField] private GameObject _goArrow;
        [SerializeField] private GameObject[] _goArrowArr;
        [SerializeField] private GameObject _goHomeBtn;

        [Header("Board")]
        [SerializeField] private GameObject _goBoardSkillContent;
        [SerializeField] private Text _lbSkillTitle;
        [SerializeField] private Text _lbSkillContent;

        [Header("SubContent")]
        [SerializeField] private GameObject _goSubContent;
        [SerializeField] private Text _lbSubSkillContent;
        [SerializeField] private Image _spSkillIcon;
        [SerializeField] private Text _lbSkillIntroContent;
        [SerializeField] private FlexibleGridLayout _gridSubContent;

        /// <summary>
        /// Filled in Init from the grid's children in hierarchy order; tab i corresponds to step
        /// page i+1.
        /// </summary>
        private Toggle[] _tgSubContentTabs;

        [Header("GameInfo")]
        [SerializeField] private GameObject _goBoardGameContent;
        [SerializeField] private Text _lbGameContent;
        [SerializeField] private Toggle _tgStart;
        #endregion
        #region [Intro Panel]

        [Header("SkillIntro")]
        [SerializeField] private GameObject _goSkillIntro;
        [SerializeField] private Text _lbGameInfo;
        [SerializeField] private Text _lbGameRule;
        [SerializeField] private Text _lbIntroTimer;

        #endregion

        // Skill Info
        private int _curPage = 0;

        /// <summary>
        /// Holds the stage's sprite packet; GetSprite resolves the sprite names stored in
        /// SkillInfoData.
        /// </summary>
        private SpPacketHandler _spHandler = new SpPacketHandler();
        private SkillInfoData _curSkillInfo = new SkillInfoData();

        /// <summary>
        /// Number of seconds the intro countdown starts from.
        /// </summary>
        private readonly float IntroTime = 5.0f;

        #endregion
        #region Property

        /// <summary>
        /// Set to true only by the Home button and cleared each time the panel is enabled.
        /// </summary>
        public bool isLobbyBack
        {
            get; set;
        }

        #endregion
        #region Panel LifeCycle
        protected override void OnPanelAwake()
        {
            Init();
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
            UpdateArrowState();
            UpdateSkillInfoState();
        }

        protected override void OnPanelEnable()
        {
            // Every showing starts on the main page and refills the texts and sprites from the
            // current _curSkillInfo.
            _curSkillInfoState = eSkillInfoState.MainInfo;
            _curPage = 0;
            isLobbyBack = false;
            SetUpSkillInfo();
        }
        protected override void OnPanelDisable()
        {
            if (GameRuntime.IsShuttingDown)
            {
                return;
            }
            // Resets to the main page and redraws, so the next showing does not flash the last
            // viewed page.
            _curSkillInfoState = eSkillInfoState.MainInfo;
            _curPage = 0;
            UpdateArrowState();
            UpdateSkillInfoState();
        }
        protected override void OnPanelDestroy()
        {
        }
        #endregion

        /* Coroutine */

        public IEnumerator<float> InitSkill()
        {
            // Loads the packet named "SkillInfo" plus the stage ID (for example "SkillInfo2" for
            // stage 2) and waits for it. It then takes the stage's entry from SkillInfoDataPacket,
            // using the same 1-based StageID.
            yield return Timing.WaitUntilDone(Timing.RunCoroutine (_spHandler.InitSpPacket("SkillInfo" + PlayerGlobal.Instance.StageID.ToString()) ));
            _curSkillInfo = ArgDatabase.Instance.SkillInfoDataPacket[PlayerGlobal.Instance.StageID - 1];
            yield return 0f;
        }

        /* Private */

        private void Init()
        {
            _tgSubContentTabs = _gridSubContent.GetComponentsInChildren<Toggle>();
            InitEventListener();
        }

        private void InitEventListener()
        {
            if (_tgStart != null)
            {
                EventTriggerListener.Get(_tgStart.gameObject).onClick = OnClickStart;
            }
            if (_goHomeBtn != null)
            {
                EventTriggerListener.Get(_goHomeBtn).onClick = OnClickHome;
            }

            for (int i = 0; i < _goArrowArr.Length; i++)
            {
                // Arrow 0 steps back (false) and arrow 1 steps forward (true); UpdateArrowState
                // relies on the same indices.
                EventTriggerListener.Get(_goArrowArr[i]).parameter = (i == 1);
                EventTriggerListener.Get(_goArrowArr[i]).onClick = OnSwitchPage;
            }

            for (int i = 0; i < _tgSubContentTabs.Length; i++)
            {
                EventTriggerListener.Get(_tgSubContentTabs[i].gameObject).parameter = i;
                EventTriggerListener.Get(_tgSubContentTabs[i].gameObject).onClick = OnJumpPage;
            }
        }

        /* Event */

        private void OnClickStart(GameObject go)
        {
            // The sound plays even when the click is then ignored.
            AudioManager.Instance.PlaySfx("Enter");

            if (_curSkillInfoState == eSkillInfoState.Waitting) return;
            Timing.RunCoroutine(OnPressStart());
        }

        private void OnClickHome(GameObject go)
        {
            AudioManager.Instance.PlaySfx("Button");

            if (_curSkillInfoState == eSkillInfoState.Waitting) return;
            isLobbyBack = true;
            SceneController.Instance.SwitchScene("Lobby", null, true);
        }


        private IEnumerator<float> OnPressStart()
        {
            // Marks Waitting and locks the Start toggle so repeated presses cannot start a second
            // intro. After 1 s it switches to GameIntro and redraws.
            AudioManager.Instance.StopBgm();

            _curSkillInfoState = eSkillInfoState.Waitting;
            _tgStart.interactable = false;
            yield return Timing.WaitForSeconds(1f);
            _curSkillInfoState = eSkillInfoState.GameIntro;
            MarkUIDirty();
            yield break;
        }
        private void OnSwitchPage(GameObject btn)
        {
            AudioManager.Instance.PlaySfx("Button");

            var isAdd = (bool)EventTriggerListener.Get(btn).parameter;
            // Clamps the page to 0 through N+1. With 3 steps, pages run 0 to 4, and pressing
            // forward on page 4 stays on page 4.
            _curPage = Mathf.Clamp(isAdd ? _curPage + 1 : _curPage - 1, 0, _curSkillInfo.skillStepList.Count + 1);
            // Page 0 is MainInfo; for other pages CheckGameInfo chooses SubInfo for pages 1 to N
            // and GameInfo for page N+1.
            _curSkillInfoState = _curPage == 0 ? eSkillInfoState.MainInfo : CheckGameInfo();
            MarkUIDirty();
        }

        private void OnJumpPage(GameObject btn)
        {
            AudioManager.Instance.PlaySfx("Button");

            var jumpIdx = (int)EventTriggerListener.Get(btn).parameter;

            // Clicking the tab of the page already shown skips the redraw.
            if (_curPage == jumpIdx + 1) return;

            // Tab i jumps straight to step page i+1; a tab never leads to MainInfo or GameInfo.
            _curPage = jumpIdx + 1;
            _curSkillInfoState = eSkillInfoState.SubInfo;

            MarkUIDirty();
        }

        private eSkillInfoState CheckGameInfo()
        {
            // With 3 steps, page 4 is greater than 3 and gives GameInfo; pages 1 to 3 give
            // SubInfo.
            bool isGameInfo = _curPage > _curSkillInfo.skillStepList.Count;
            return isGameInfo ? eSkillInfoState.GameInfo : eSkillInfoState.SubInfo;
        }

        private void SetUpSkillInfo()
        {
            _spSkillModel.sprite = _spHandler.GetSprite(_curSkillInfo.skillModel);

            _lbSkillTitle.text = _curSkillInfo.skillName;
            _lbSkillContent.text = _curSkillInfo.skillInfo;
            
            _spSkillIcon.sprite = _spHandler.GetSprite(_curSkillInfo.skillIcon);

            _tgStart.interactable = true;
            _tgStart.isOn = false;

            // Needs at least four tabs. The fourth tab is shown only when there are exactly four
            // steps, so page 4 can be reached by tab only then.
            _tgSubContentTabs[3].transform.gameObject.SetActive(_curSkillInfo.skillStepList.Count == 4);
        }
        private void UpdateSkillInfoState()
        {
            // Each case sets only the objects it needs and relies on earlier states for the rest.
            // SubInfo does not touch _goSkillInfo or _goSkillIntro, which MainInfo set. GameInfo
            // leaves _goSubContent and the skill icon as the previous state left them.
            switch (_curSkillInfoState)
            {
                case eSkillInfoState.MainInfo:
                    _goSkillInfo.SetActive(true);
                    _goSkillIntro.SetActive(false);
                    _goModel.SetActive(true);
                    _goStep.SetActive(false);

                    _goBoardSkillContent.SetActive(true);
                    _goBoardGameContent.SetActive(false);
                    _goSubContent.SetActive(false);

                    _spSkillIcon.transform.gameObject.SetActive(true);
                    _lbSkillIntroContent.transform.gameObject.SetActive(true);
                    break;


                case eSkillInfoState.SubInfo:
                    _goModel.SetActive(false);
                    _goStep.SetActive(true);
                    _goSubContent.SetActive(true);

                    _goBoardSkillContent.SetActive(true);
                    _goBoardGameContent.SetActive(false);

                    _spSkillIcon.transform.gameObject.SetActive(false);
                    _lbSkillIntroContent.transform.gameObject.SetActive(false);

                    // Page p shows step p-1, so _curPage must be between 1 and N in this state.
                    _spSkillStepIcon.sprite = _spHandler.GetSprite(_curSkillInfo.skillStepList[_curPage - 1].skillStepIcon);
                    _lbSubSkillContent.text = _curSkillInfo.skillStepList[_curPage - 1].skillStepInfo;

                    // Switches on the tab that matches the page, so the tabs also follow arrow
                    // navigation.
                    _tgSubContentTabs[_curPage - 1].isOn = true;
                    break;


                case eSkillInfoState.GameInfo:
                    _goModel.SetActive(true);
                    _goStep.SetActive(false);

                    _goBoardSkillContent.SetActive(false);
                    _goBoardGameContent.SetActive(true);
                    _lbGameContent.text = _curSkillInfo.GameInfo;
                    break;

                case eSkillInfoState.GameIntro:
                    _goSkillInfo.SetActive(false);
                    _goSkillIntro.SetActive(true);
                    _lbGameInfo.text = ArgDatabase.Instance.StageDataPacket[PlayerGlobal.Instance.StageID - 1].stageInfo;
                    _lbGameRule.text = ArgDatabase.Instance.StageDataPacket[PlayerGlobal.Instance.StageID - 1].stageRule;

                    // Each redraw in GameIntro starts its own countdown coroutine.
                    Timing.RunCoroutine(RunIntroTimer());
                    break;
            }
        }

        private void UpdateArrowState()
        { 
            // The back arrow is hidden on page 0. The forward arrow is hidden on page N+1; with 3
            // steps, page 4 < 4 is false.
            _goArrowArr[0].SetActive(_curPage != 0);
            _goArrowArr[1].SetActive(_curPage < _curSkillInfo.skillStepList.Count + 1);
        }

        private IEnumerator<float> RunIntroTimer()
        {
            // The label shows 5, 4, 3, 2, 1, each for one second, then 0 for one more second, so
            // the panel closes about 6 s after the intro appears.
            float timeLeft = IntroTime;

            while (timeLeft > 0.0f)
            {
                _lbIntroTimer.text = timeLeft.ToString();
                yield return Timing.WaitForSeconds(1f);
                timeLeft -= 1f;
            }
            _lbIntroTimer.text = timeLeft.ToString();
            yield return Timing.WaitForSeconds(1f);

            // The panel is deactivated only if PanelManager still has it registered.
            if (PanelManager.Instance.PanelIsExist("Panel_SkillInfo"))
            {
                PanelManager.Instance.SetPanelActive("Panel_SkillInfo", false);
            }
        }
    }
}
