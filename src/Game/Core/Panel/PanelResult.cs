/*
 * Shows the end-of-stage result screen and routes its three buttons to delegates that the owner
 * assigns. OnSetActive takes the win flag from the panel value, and enabling the panel starts a
 * MEC coroutine. That coroutine plays a sound, picks sprites by index 0 for a win and 1 for a
 * loss, and on a first-time win marks the stage cleared and saves. The isShowing flag is shared by
 * the coroutine and the click handlers: it blocks clicks while the result is being shown and after
 * the first accepted click, and disabling the panel clears it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using MEC;

using Game.Common;
using Game.Player;
using Game.Audio;
using Game.Video;
using Game.Stage;

namespace Game.Core.Panel
{
    public class PanelResult : PanelBase
    {
        #region Value
        [SerializeField] private FlexibleGridLayout _gdBtn;

        [SerializeField] private Image _btnNext;
        [SerializeField] private Image _btnRetry;
        [SerializeField] private Image _btnGoLobby;
        [SerializeField] private Image _spResultIcon;
        [SerializeField] private Image _spResultLight;

        /// <summary>
        /// Each sprite array is indexed with 0 for a win and 1 for a loss, so each needs at least
        /// two entries.
        /// </summary>
        [SerializeField] private Sprite[] spResultIconArr;
        [SerializeField] private Sprite[] spBtnHomeArr;
        [SerializeField] private Sprite[] spBtnRetryArr;

        public delegate void ResultDelegate();
        
        /// <summary>
        /// Keeps the last non-null value passed on activation; a null value leaves the previous
        /// result in place, and disabling resets it to false.
        /// </summary>
        private bool isWin;
        /// <summary>
        /// Serves as a click gate: true while ShowGameResult runs and after any button has fired,
        /// and false again when the coroutine finishes or the panel is disabled.
        /// </summary>
        private bool isShowing;

        public ResultDelegate OnNext;
        public ResultDelegate OnRetry;
        public ResultDelegate OnGoLobby;

        #endregion
        #region Panel LifeCycle
        protected override void OnPanelAwake()
        {
            InitEventListener();
        }
        protected override void OnPanelStart()
        {
        }
        protected override void OnSetActive(bool active, object value)
        {
            if (value != null)
            {
                // The panel value must be a boxed bool; any other type makes this cast throw
                // InvalidCastException.
                isWin = (bool)value;
            }
            if (active)
            {
                MarkUIDirty();                
            }
        }
        protected override void OnPanelDirty()
        {
            
        }

        protected override void OnPanelEnable()
        {
            isShowing = true;
            Timing.RunCoroutine(ShowGameResult());
        }
        protected override void OnPanelDisable()
        {
            // While GameRuntime reports shutdown, the reset is skipped and the fields keep their
            // values.
            if (GameRuntime.IsShuttingDown)
            {
                return;
            }
            isWin = false;
            isShowing = false;
        }
        protected override void OnPanelDestroy()
        {
        }
        #endregion

        // event
        private void InitEventListener()
        {
            if (_btnRetry != null)
            {
                EventTriggerListener.Get(_btnRetry.gameObject).onClick = OnClickRetry;
            }
            if (_btnNext != null)
            {
                EventTriggerListener.Get(_btnNext.gameObject).onClick = OnClickNext;
            }
            if (_btnGoLobby != null)
            {
                EventTriggerListener.Get(_btnGoLobby.gameObject).onClick = OnClickGoLobby;
            }
        }

        /// <summary>
        /// Fires only if a delegate is assigned and no result animation or earlier click is
        /// pending. isShowing is set after the call, so later clicks on any of the three buttons do
        /// nothing until the panel is disabled.
        /// </summary>
        private void OnClickRetry(GameObject btn)
        {
            if (OnRetry != null && !isShowing)
            {
                AudioManager.Instance.PlaySfx("Button");

                OnRetry();

                isShowing = true;
            }
        }
        private void OnClickNext(GameObject btn)
        {
            if (OnNext != null && !isShowing)
            {
                AudioManager.Instance.PlaySfx("Button");

                OnNext();

                isShowing = true;
            }
        }
        private void OnClickGoLobby(GameObject btn)
        {
            if (OnGoLobby != null && !isShowing)
            {
                AudioManager.Instance.PlaySfx("Button");

                OnGoLobby();

                isShowing = true;
            }
        }

        // coroutine
        private IEnumerator<float> ShowGameResult()
        {
            AudioManager.Instance.PlaySfx(isWin ? "Win" : "Lose", 2);

            // Picks the sprite index for the three arrays below: 0 for a win, 1 for a loss.
            var idx = isWin ? 0 : 1;

            // The light starts fully transparent. On a win it turns opaque after the 0.3 s wait;
            // on a loss it stays hidden.
            _spResultLight.color = new Color(1, 1, 1, 0);

            _btnNext.gameObject.SetActive (isWin);            
            // Retry is re-enabled on every showing because the first-clear branch below can hide
            // it.
            _btnRetry.gameObject.SetActive(true);
            
            _btnRetry.sprite = spBtnRetryArr[idx];
            _btnGoLobby.sprite = spBtnHomeArr[idx];
            _spResultIcon.sprite = spResultIconArr[idx];

            // A loss ends the coroutine here and unblocks the buttons at once, with no save and no
            // light.
            if (!isWin) { isShowing = false; yield break; }

            // StageID is 1-based, so StageID 3 reads index 2. The block runs only the first time a
            // stage is cleared; replaying a cleared stage skips the unlock and the save.
            if (!PlayerGlobal.Instance.CurPlayerData.stageClearList[PlayerGlobal.Instance.StageID - 1])
            {
                StageManager.Instance.isNextStageUnLock = true;
                // Retry is hidden when the cleared stage is the last one. For example, with 5
                // stages in StageDataPacket and StageID 5, the condition is false.
                _btnRetry.gameObject.SetActive(PlayerGlobal.Instance.StageID != ArgDatabase.Instance.StageDataPacket.Count);
                PlayerGlobal.Instance.CurPlayerData.stageClearList[PlayerGlobal.Instance.StageID - 1] = true;
                // Writes the updated clear list at once so the unlock persists.
                SaveLoadSystem.Save(PlayerGlobal.Instance.CurPlayerData);
            }


            // Keeps the buttons blocked for 0.3 s before showing the light and accepting clicks.
            yield return Timing.WaitForSeconds(0.3f);           

            _spResultLight.color = Color.white;

            isShowing = false;
        }
    }
}
