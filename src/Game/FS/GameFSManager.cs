using System.Collections.Generic;

using MEC;

using Game.Common;
using Game.Core.Panel;

namespace Game.FS
{
    /// <summary>
    /// Find-the-items game: twenty items are laid out and every right one must be picked before the
    /// time runs out; a wrong pick costs time (PanelGameFS).
    /// </summary>
    public class GameFSManager : GameManagerBase<GameFSManager>
    {
        #region Define
        public enum eGameFSState
        {
            GameInit,
            GameReady,
            GameStart,
            GameOver,
        }

        private const float TIME_LIMIT = 60f;
        /// <summary>
        /// Each group has one question, the row with this ID in GameFS_Question.
        /// </summary>
        private const int QUESTION_ID = 1;
        private const string ATLAS_NAME = "GameFS";
        #endregion Define

        #region Fields
        public eGameFSState curGameFSState;

        public SpPacketHandler spHandler = new SpPacketHandler();

        private StuffSpawner _stuffSpawner = new StuffSpawner();
        #endregion Fields

        /// <summary>
        /// Right items still on the panel.
        /// </summary>
        public int CurLeftStuffAmount { get; set; }

        protected override float TimeLimit => TIME_LIMIT;

        private PanelGameFS Panel => PanelManager.Instance.GetPanel<PanelGameFS>("Panel_GameFS");

        //-----------------------------Methods-----------------------------
        public void Init()
        {
            StopGame();

            CurLeftStuffAmount = 0;
            curGameFSState = eGameFSState.GameInit;
        }

        /// <summary>
        /// Loads the item sprites, shows the question and lays the items out in the panel's slots.
        /// </summary>
        public IEnumerator<float> GameFSInit()
        {
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(spHandler.InitSpPacket(ATLAS_NAME)));

            Panel.SetUpTimeSlider(TIME_LIMIT);

            _stuffSpawner.Init(Group);
            Panel.SetUpQuestion(_stuffSpawner.GetQuestionData(QUESTION_ID));
            _stuffSpawner.DoSpawn();

            CurLeftStuffAmount = 0;
            foreach (StuffHandler stuff in Panel.stuffPoolRoot.GetComponentsInChildren<StuffHandler>(true))
            {
                if (stuff.SData.isCorrectStuff) CurLeftStuffAmount++;
            }
        }

        public void GameFSStart()
        {
            if (curGameFSState != eGameFSState.GameReady) return;

            curGameFSState = eGameFSState.GameStart;
            StartPlay();
        }

        public void GameFSWin()
        {
            ShowResult(true);
        }

        public void GameFSRetry()
        {
            Retry();
        }

        public void GameFSNext()
        {
            Next();
        }

        public void GameFSGoLobby()
        {
            GoLobby();
        }

        //-----------------------------override-----------------------------
        protected override void OnTimerTick()
        {
            Panel.LabelTimerDirty();
        }

        protected override void OnGameStop()
        {
            curGameFSState = eGameFSState.GameOver;
        }
    }
}
