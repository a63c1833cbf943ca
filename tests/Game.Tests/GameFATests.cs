/*
 * Checks the multiple-choice stage through the host. Session.Play starts a stage, the displayed
 * question text is matched to its QuestionData in ArgDatabase, option buttons are clicked by path,
 * and the host's show output is searched for the expected panels and states. AnswerAll clicks the
 * right option five times, waiting 2 seconds after each click, then waits half a second more
 * before taking a snapshot.
 */
using System.Linq;
using Game.Common;
using Game.Core.Panel;
using Game.FA;
using Game.Player;
using Host;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class GameFATests
    {
        private static string Question =>
            PanelManager.Instance.GetPanel<PanelGameFA>("Panel_GameFA").transform.Find("Question").GetComponent<Text>().text;

        /// <summary>
        /// Single throws unless exactly one question in the stage's packet has the displayed text,
        /// so the lookup needs question texts to be unique within a stage.
        /// </summary>
        private static QuestionData Asked(int stage) =>
            ArgDatabase.Instance.GameFADataPacket[stage].Single(q => q.question == Question);

        private static string AnswerAll(GameHost host, int stage)
        {
            for (int i = 0; i < 5; i++) host.Run("click Options/" + Asked(stage).answer, "wait 2");
            return host.Run("wait 0.5", "show");
        }

        [Fact]
        public void WrongAnswerShowsTheWrongSheepAndAsksAgainThenRightMovesOn()
        {
            GameHost host = Session.Play(8);
            QuestionData q = Asked(8);
            string wrong = new[] { "Option1", "Option2" }.First(o => o != q.answer);
            string during = host.Run("click Options/" + wrong, "wait 0.5", "show");
            Assert.Contains("Panel_GameFA/SheepWrong", during);
            Assert.Contains(wrong + " on locked", during);
            Assert.DoesNotContain("SheepWrong", host.Run("wait 1.5", "show"));
            // Getting the same object back after 2 seconds in total shows that a wrong answer does
            // not move on to a new question.
            Assert.Same(q, Asked(8));
            host.Run("click Options/" + q.answer, "wait 2");
            Assert.NotSame(q, Asked(8));
        }

        [Fact]
        public void RightAnswersToAllFiveWinAndTheFirstClearUnlocksTheNextStage()
        {
            GameHost host = Session.Play(3);
            string shown = AnswerAll(host, 3);
            Assert.Contains("Panel_Result/Icon sprite=ResultWin", shown);
            Assert.Contains("Panel_Result/Buttons/Next", shown);
            Assert.True(PlayerGlobal.Instance.CurPlayerData.stageClearList[2]);
            string dim = host.Run("click Panel_Result/Buttons/Home", "wait 0.5", "show");
            Assert.Contains("Panel_Lobby/StageInfo/Stage4 alpha=0.30", dim);
            Assert.Contains("Panel_Lobby/Lock image", dim);
            Assert.DoesNotContain("Panel_Lobby/Enter", dim);
            string lit = host.Run("wait 4", "show");
            Assert.Contains("Panel_Lobby/StageInfo/Stage4 image", lit);
            Assert.Contains("Panel_Lobby/Enter", lit);
        }
    }
}
