/*
 * Drives the stage-select lobby for ten stages. The arrows step a current stage ID within 1..10,
 * and a coroutine redraws the stage image, lock, completed tip and enter button from the player's
 * clear list. On enable the ID is taken from PlayerGlobal, moving one stage ahead when
 * StageManager flags a newly unlocked stage. In that case the redraw plays a fade that reveals the
 * stage and removes the lock, then clears the flag. While the flag is set, the arrows, notice and
 * bonus buttons ignore clicks. The bonus button appears only once every stage is cleared, and it
 * opens a web view behind a mask.
 */
namespace Game.Core.Panel {
    using UnityEngine;
    using UnityEngine.UI;
    using Stage;
    using Player;
    using Audio;
    using Core.Scene;
    using System.Collections.Generic;
    using MEC;
    public class PanelLobby : PanelBase {
        #region SerializeField
        [SerializeField]
        private GameObject _goTextPanel;

        /// <summary>
        /// Not serialized. InitLobby fills it from the text panel's child Images, inactive ones
        /// included, and stage N uses entry N - 1.
        /// </summary>
        private Image[] _spStageInfoArr;

        [SerializeField]
        private Image _spLock;

        [SerializeField]
        private GameObject[] _goArrowArr;

        [SerializeField]
        private Image _btnEnterStage;

        [SerializeField]
        private Image _spCompletedTip;

        [SerializeField]
        private GameObject _btnNotice;

        [SerializeField]
        private GameObject _goNoticePopUp;

        [SerializeField]
        private GameObject _btnNoticeCloseBtn;

        [SerializeField]
        private ScrollRect _scrollNotice;

        [SerializeField]
        private GameObject _btnBonus;

        [SerializeField]
        private GameObject _goWebMask;

        [SerializeField]
        private GameObject _goWebCloseBtn;
        #endregion

        /// <summary>
        /// Previous stage ID, kept so UpdateStageState can hide its image before showing the
        /// current one.
        /// </summary>
        private int _prevStageID;

        private int _curStageID;

        /// <summary>
        /// Number of iTween fades still running in DoUnLockStageAnim; each fade's oncomplete lowers
        /// it through OnCompleteUnlock.
        /// </summary>
        private int _tweenActiveCount;

        public PanelLobby() {

        }

        protected override void OnPanelAwake() {
            // StageManager is initialised first because UpdateStageID, called from InitLobby,
            // reads its isNextStageUnLock flag.
            StageManager.Instance.Init();
            InitLobby();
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
            Timing.RunCoroutine(UpdateStageState());
        }

        protected override void OnPanelEnable() {
            UpdateStageID();
            CheckBonusWebSiteState();
        }

        protected override void OnPanelDisable() {

        }

        protected override void OnPanelDestroy() {

        }

        private void InitLobby()
        {
            if (_spStageInfoArr == null) {
                _spStageInfoArr = _goTextPanel.GetComponentsInChildren<Image>(true);
            }
            UpdateStageID();
        }

        private void InitEventListener() {
            for (int i = 0; i < _goArrowArr.Length; i++) {
                // The arrow at index 1 gets true and steps forward; any other arrow steps back.
                EventTriggerListener.Get(_goArrowArr[i]).parameter = i == 1;
                EventTriggerListener.Get(_goArrowArr[i]).onClick = OnSwitchStage;
            }
            // This is only a starting value; UpdateStageState rewrites the parameter with
            // _curStageID on every redraw.
            EventTriggerListener.Get(_btnEnterStage.gameObject).parameter = _curStageID;
            EventTriggerListener.Get(_btnEnterStage.gameObject).onClick = OnClickStage;
            EventTriggerListener.Get(_btnNoticeCloseBtn).onClick = OnClickCloseNotice;
            EventTriggerListener.Get(_btnNotice).onClick = OnClickShowNotice;
            EventTriggerListener.Get(_btnBonus).onClick = OnClickShowWebSite;
            EventTriggerListener.Get(_goWebCloseBtn).onClick = OnClickCloseWebSite;
        }

        private void OnClickShowNotice(GameObject btn)
        {
            // Returning here keeps the notice shut while the unlock animation is playing.
            if (StageManager.Instance.isNextStageUnLock) {
                return;
            }
            AudioManager.Instance.PlaySfx("Button");
            AudioManager.Instance.PlayBgm("GameIntro", true);
            _scrollNotice.verticalNormalizedPosition = 1f;
            _goNoticePopUp.SetActive(true);
        }

        private void OnClickCloseNotice(GameObject btn)
        {
            AudioManager.Instance.PlaySfx("Button");
            AudioManager.Instance.PlayBgm("Lobby", true);
            _goNoticePopUp.SetActive(false);
        }

        private void OnClickShowWebSite(GameObject btn)
        {
            if (StageManager.Instance.isNextStageUnLock) {
                return;
            }
            AudioManager.Instance.PlaySfx("Button");
            _goWebMask.SetActive(true);
            Timing.RunCoroutine(WebViewController.Instance.ShowWebView());
        }

        private void OnClickCloseWebSite(GameObject btn)
        {
            AudioManager.Instance.PlaySfx("Button");
            _goWebMask.SetActive(false);
            WebViewController.Instance.CloseWebView();
        }

        private void OnClickStage(GameObject btn)
        {
            AudioManager.Instance.PlaySfx("Button");
            // The parameter holds the stage ID from the last redraw, which is the stage on screen.
            int idx = (int)EventTriggerListener.Get(btn).parameter;
            PlayerGlobal.Instance.StageID = idx;
            StageManager.Instance.OnEnterStage();
        }

        private void OnSwitchStage(GameObject btn)
        {
            if (StageManager.Instance.isNextStageUnLock) {
                return;
            }
            AudioManager.Instance.PlaySfx("Button");
            bool isNext = (bool)EventTriggerListener.Get(btn).parameter;
            SwitchStageID(isNext);
        }

        private void SwitchStageID(bool isNext) {
            _prevStageID = _curStageID;
            // Stepping forward from 10 stays at 10 and stepping back from 1 stays at 1;
            // UpdateStageState also hides the arrows at those ends.
            _curStageID = Mathf.Clamp(isNext ? _curStageID + 1 : _curStageID - 1, 1, 10);

            MarkUIDirty();
        }

        private void UpdateStageID()
        {
            _prevStageID = _curStageID;
            // With StageID 3 and the unlock flag set, the lobby opens on stage 4. The clamp keeps
            // the result within 1..10.
            _curStageID = Mathf.Clamp(StageManager.Instance.isNextStageUnLock ? PlayerGlobal.Instance.StageID + 1 : PlayerGlobal.Instance.StageID, 1, 10);
        }

        private void CheckBonusWebSiteState()
        {
            // IndexOf returns -1 only when no entry is false, so the button shows once all stages
            // are cleared.
            _btnBonus.SetActive(System.Array.IndexOf(PlayerGlobal.Instance.CurPlayerData.stageClearList, false) == -1);
        }

        private IEnumerator<float> UpdateStageState()
        {
            EventTriggerListener.Get(_btnEnterStage.gameObject).parameter = _curStageID;

            _goArrowArr[0].SetActive(_curStageID != 1);
            _goArrowArr[1].SetActive(_curStageID != 10);

            // Hides the old image first. When _prevStageID equals _curStageID, the next line shows
            // the same image again.
            _spStageInfoArr[_prevStageID - 1].gameObject.SetActive(false);
            _spStageInfoArr[_curStageID - 1].gameObject.SetActive(true);
            _spCompletedTip.gameObject.SetActive(PlayerGlobal.Instance.CurPlayerData.stageClearList[_curStageID - 1]);
            // Stage 1 is always open. Stage N opens once stage N - 1 is cleared, which is entry N
            // - 2.
            bool isStageOpen = _curStageID == 1 || PlayerGlobal.Instance.CurPlayerData.stageClearList[_curStageID - 2];
            // During an unlock the image is drawn at 30% alpha and the lock is shown, giving
            // DoUnLockStageAnim something to fade.
            _spStageInfoArr[_curStageID - 1].color = isStageOpen && !StageManager.Instance.isNextStageUnLock ? Color.white : new Color(1, 1, 1, 0.3f);
            _spLock.gameObject.SetActive(!isStageOpen || StageManager.Instance.isNextStageUnLock);
            _spLock.color = Color.white;

            if (StageManager.Instance.isNextStageUnLock) {
                _btnEnterStage.gameObject.SetActive(false);
                // The enter button stays hidden until the unlock animation has finished.
                yield return Timing.WaitUntilDone(Timing.RunCoroutine(DoUnLockStageAnim()));
            }

            _btnEnterStage.gameObject.SetActive(isStageOpen);
        }

        private IEnumerator<float> DoUnLockStageAnim()
        {
            yield return Timing.WaitForSeconds(0.6f);
            // Set to 2 to match the two fades started below, each of which reports back once.
            _tweenActiveCount = 2;
            iTween.FadeTo(_spStageInfoArr[_curStageID - 1].gameObject, iTween.Hash("alpha", 1, "oncomplete", "OnCompleteUnlock", "oncompletetarget", gameObject, "time", 2, "easetype", "easeInCubic"));
            iTween.FadeTo(_spLock.gameObject, iTween.Hash("alpha", 0, "oncomplete", "OnCompleteUnlock", "oncompletetarget", gameObject, "time", 1.6f, "easetype", "linear"));
            // Waits for both oncomplete callbacks, then one more second, before clearing the flag
            // that reopens the arrows and buttons.
            while (_tweenActiveCount > 0)
            {
                yield return 0;
            }
            yield return Timing.WaitForSeconds(1f);
            StageManager.Instance.isNextStageUnLock = false;
        }

        /// <summary>
        /// iTween calls this by name on this GameObject, given as the oncomplete target, when each
        /// fade ends.
        /// </summary>
        private void OnCompleteUnlock()
        {
            if (--_tweenActiveCount == 0)
            {
                _tweenActiveCount = 0;
            }
        }
    }
}
