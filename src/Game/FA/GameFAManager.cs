using System.Collections.Generic;
using UnityEngine;

using MEC;

using Game.Common;
using Game.Core.Panel;

namespace Game.FA
{
    /// <summary>
    /// Quiz game: the group's questions in random order; a right answer moves on, a wrong one asks
    /// the same question again, and the last right answer wins.
    /// </summary>
    public class GameFAManager : GameManagerBase<GameFAManager>
    {
        #region Define
        public enum eGameFAState
        {
            GameInit,
            GameReady,
            GameStart,
            GameWaitting,
            GameOver,
        }

        private const float TIME_LIMIT = 60f;
        #endregion Define

        #region Fields
        public eGameFAState curGameFAState;

        private List<QuestionData> _questionList = new List<QuestionData>();
        private int _curQuestionIdx;
        #endregion Fields

        protected override float TimeLimit => TIME_LIMIT;

        private PanelGameFA Panel => PanelManager.Instance.GetPanel<PanelGameFA>("Panel_GameFA");

        //-----------------------------Methods-----------------------------
        public void Init()
        {
            StopGame();

            _questionList.Clear();
            _curQuestionIdx = 0;
            curGameFAState = eGameFAState.GameInit;
        }

        /// <summary>
        /// Shuffles the group's questions and fills the timer slider.
        /// </summary>
        public void GameFAInit()
        {
            _questionList = new List<QuestionData>(ArgDatabase.Instance.GameFADataPacket[Group]);

            for (int i = _questionList.Count - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                QuestionData tmp = _questionList[i];
                _questionList[i] = _questionList[j];
                _questionList[j] = tmp;
            }

            _curQuestionIdx = 0;
            Panel.SetUpTimeSlider(TIME_LIMIT);
        }

        /// <summary>
        /// false (the scene's call, from the ready state) starts play on the first question and
        /// starts the timer; true moves on to the next question, or wins after the last one.
        /// </summary>
        public void GameFAStart(bool isNextQuestion)
        {
            if (isNextQuestion)
            {
                _curQuestionIdx++;

                if (_curQuestionIdx >= _questionList.Count)
                {
                    GameFAWin();
                    return;
                }
            }
            else
            {
                if (curGameFAState != eGameFAState.GameReady) return;

                _curQuestionIdx = 0;
                StartPlay();
            }

            curGameFAState = eGameFAState.GameStart;
            // SetUpQuestion also unblocks the options.
            Panel.SetUpQuestion(_questionList[_curQuestionIdx]);
        }

        /// <summary>
        /// Blocks the options while the sheep shows the verdict; time keeps running meanwhile.
        /// </summary>
        public IEnumerator<float> CheckAnswer(bool isCorrect)
        {
            if (curGameFAState != eGameFAState.GameStart) yield break;

            curGameFAState = eGameFAState.GameWaitting;
            Panel.SwitchOptionBlockState(false);

            yield return Timing.WaitUntilDone(Timing.RunCoroutine(Panel.ShowSheepAnim(isCorrect)));

            // Time may have run out during the animation.
            if (curGameFAState != eGameFAState.GameWaitting) yield break;

            if (isCorrect)
            {
                GameFAStart(true);
            }
            else
            {
                curGameFAState = eGameFAState.GameStart;
                Panel.SetUpQuestion(_questionList[_curQuestionIdx]);
            }
        }

        public void GameFARetry()
        {
            Retry();
        }

        public void GameFANext()
        {
            Next();
        }

        public void GameFAGoLobby()
        {
            GoLobby();
        }

        //-----------------------------Private-----------------------------
        private void GameFAWin()
        {
            ShowResult(true);
        }

        //-----------------------------override-----------------------------
        protected override void OnTimerTick()
        {
            Panel.LabelTimerDirty();
        }

        protected override void OnGameStop()
        {
            curGameFAState = eGameFAState.GameOver;
        }
    }
}
