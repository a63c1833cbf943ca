using System.Collections.Generic;

using MEC;

using Game.Common;
using Game.Core.Panel;

namespace Game.FD
{
    /// <summary>
    /// Spot-the-difference game: the group's puzzles one after another (DifferenceHandler picks
    /// them); finding every difference of the last one wins.
    /// </summary>
    public class GameFDManager : GameManagerBase<GameFDManager>
    {
        #region Define
        public enum eGameFDState
        {
            GameInit,
            GameReady,
            GameStart,
            GameWaitting,
            GameOver,
        }

        private const float TIME_LIMIT = 60f;
        /// <summary>
        /// Pause before the next puzzle, so the last found difference stays visible a moment.
        /// </summary>
        private const float NEXT_QUESTION_DELAY = 0.5f;
        private const string LEFT_ATLAS_NAME = "GameFDLeft";
        private const string RIGHT_ATLAS_NAME = "GameFDRight";
        #endregion Define

        #region Fields
        public eGameFDState curGameFDState;

        /// <summary>
        /// Index 0 holds the left (original) pictures, index 1 the right (changed) ones.
        /// </summary>
        public SpPacketHandler[] spHandlerArr = { new SpPacketHandler(), new SpPacketHandler() };

        private DifferenceHandler _differenceHandler = new DifferenceHandler();
        #endregion Fields

        protected override float TimeLimit => TIME_LIMIT;

        private PanelGameFD Panel => PanelManager.Instance.GetPanel<PanelGameFD>("Panel_GameFD");

        //-----------------------------Methods-----------------------------
        public void Init()
        {
            StopGame();

            curGameFDState = eGameFDState.GameInit;
        }

        /// <summary>
        /// Loads both picture atlases and the group's puzzles.
        /// </summary>
        public IEnumerator<float> GameFDInit()
        {
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(spHandlerArr[0].InitSpPacket(LEFT_ATLAS_NAME)));
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(spHandlerArr[1].InitSpPacket(RIGHT_ATLAS_NAME)));

            _differenceHandler.Init(Group);
            Panel.SetUpTimeSlider(TIME_LIMIT);
        }

        public void GameFDStart()
        {
            if (curGameFDState != eGameFDState.GameReady) return;

            Panel.ResetPanelGameFD();
            Panel.SetUpQuestion(_differenceHandler.GetSpawnQuestionData());

            curGameFDState = eGameFDState.GameStart;
            StartPlay();
        }

        /// <summary>
        /// Called when the current puzzle is solved: wins after the last one, else shows the next.
        /// </summary>
        public IEnumerator<float> GetNextQuestion()
        {
            if (curGameFDState != eGameFDState.GameStart) yield break;

            if (_differenceHandler.AllFinished)
            {
                ShowResult(true);
                yield break;
            }

            curGameFDState = eGameFDState.GameWaitting;

            yield return Timing.WaitForSeconds(NEXT_QUESTION_DELAY);

            // Time may have run out during the pause.
            if (curGameFDState != eGameFDState.GameWaitting) yield break;

            Panel.SetUpQuestion(_differenceHandler.GetSpawnQuestionData());
            curGameFDState = eGameFDState.GameStart;
        }

        public void GameFDRetry()
        {
            Retry();
        }

        public void GameFDNext()
        {
            Next();
        }

        public void GameFDGoLobby()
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
            curGameFDState = eGameFDState.GameOver;
        }
    }
}
