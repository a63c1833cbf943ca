/*
 * Plays stages 5 and 10 through the host to check the spot-the-difference game. It covers the
 * countdown warning and the time-out loss, marking found spots and the time penalty for misses,
 * and the draw of puzzles per group. It also checks that spot data parses the same in any culture,
 * and that a win on stage 10 leads into the ending and back to stage 1. Solve clicks three spots
 * in each of three puzzles, and TimeLeft reads the manager's countdown directly so that penalties
 * can be measured.
 */
using System.Globalization;
using System.Linq;
using Game.Common;
using Game.Core.Panel;
using Game.FD;
using Game.Player;
using Host;
using LitJson;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GameFDTests
    {
        private static void Solve(GameHost host)
        {
            // Each round clicks three spots, alternating between the pictures, then waits 0.7
            // seconds before the next round clicks again.
            for (int i = 0; i < 3; i++) host.Run("click Left/Spot1", "click Right/Spot2", "click Left/Spot3", "wait 0.7");
        }

        private static float TimeLeft => GameFDManager.Instance.timeCounter.curTimeLeft;

        [Fact]
        public void WarningStartsAtFiveSecondsAndTimeOutLoses()
        {
            GameHost host = Session.Play(5);
            // The waits bracket the warning: Sheep is absent just before the threshold, WarnTop
            // appears 0.3 seconds later, and six more seconds run the clock out.
            Assert.DoesNotContain("Sheep", host.Run("wait 54.3", "show"));
            Assert.Contains("WarnTop", host.Run("wait 0.3", "show"));
            string shown = host.Run("wait 6", "show");
            Assert.Contains("Result/Icon sprite=ResultLose", shown);
            // A loss offers no Next button.
            Assert.DoesNotContain("Buttons/Next", shown);
        }

        [Fact]
        public void HitsMarkBothPicturesOnceAndMissesCostThreeSeconds()
        {
            GameHost host = Session.Play(10);
            string shown = host.Run("click Right/Spot2", "show");
            Assert.Contains("Left/Spot2/Mark", shown);
            Assert.Contains("Right/Spot2/Mark", shown);
            Assert.DoesNotContain("Mag3", shown);
            // A repeat click on a found spot costs at most 0.1 seconds, while a click on the bare
            // picture shows a Minus clone and takes 3 to 3.1 seconds; the small margins allow for
            // time passing between the readings.
            float before = TimeLeft;
            Assert.Contains("Mag2", host.Run("click Left/Spot2", "show"));
            Assert.InRange(before - TimeLeft, 0f, 0.1f);
            Assert.Contains("Panel_GameFD/Minus(Clone)", host.Run("click Panel_GameFD/Left", "show"));
            Assert.InRange(before - TimeLeft, 3f, 3.1f);
        }

        [Fact]
        public void EachGroupServesThreeDifferentPuzzles()
        {
            Session.Boot().Run("wait 2");
            for (int seed = 1; seed <= 20; seed++)
            {
                // Seeding Unity's generator on each pass varies the draw, and even and odd seeds
                // alternate between groups 10 and 5.
                UnityEngine.Random.InitState(seed);
                DifferenceHandler handler = new DifferenceHandler();
                handler.Init(seed % 2 == 0 ? 10 : 5);
                int[] ids = Enumerable.Range(0, 3).Select(_ => handler.GetSpawnQuestionData().dID).ToArray();
                Assert.Equal(3, ids.Distinct().Count());
                // After three draws the handler reports that every puzzle has been served.
                Assert.True(handler.AllFinished);
            }
        }

        [Fact]
        public void SpotPositionsReadTheSameWhereTheDecimalSeparatorIsAComma()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // A cloned invariant culture with comma decimals and dot grouping would misread the
            // cell "12.5,-3", so getting (12.5, -3) back shows the cell is parsed as an x,y pair
            // regardless of the current culture.
            CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            comma.NumberFormat.NumberGroupSeparator = ".";
            CultureInfo.CurrentCulture = comma;
            try
            {
                ArgDatabase.Instance.ResetDataBase();
                ArgDatabase.SetArgData("GameFD", JsonMapper.ToObject("[\"5\",\"1\",\"L\",\"R\",\"12.5,-3\",\"0,0\",\"1,1\"]"));
                Assert.Equal(new Vector2(12.5f, -3f), ArgDatabase.Instance.GameFDDataPacket[5][0].posList[0]);
            }
            finally
            {
                // CurrentCulture would carry over to later tests on this thread, so it is restored
                // even when the assertion fails.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void FindingThreePuzzlesWinsAndNextOnStageTenPlaysTheEndingWhoseHomeGoesToStageOne()
        {
            GameHost host = Session.Play(10);
            Solve(host);
            Assert.Contains("Result/Icon sprite=ResultWin", host.Run("wait 1", "show"));
            string shown = host.Run("click Buttons/Next", "wait 2", "show");
            Assert.Contains("Ending.mp4", shown);
            Assert.Contains("play Hero (loop)", shown);
            Assert.Contains("Panel_Ending/Website/Glow alpha=", shown);
            Assert.Contains("[webview] open", host.Run("click Panel_Ending/Website"));
            Assert.DoesNotContain("WebMask", host.Run("click WebMask/Close", "show"));
            host.Run("click Panel_Ending/Home", "wait 3");
            // Home from the ending resets the stage id to 1 and returns to the lobby.
            Assert.Equal(1, PlayerGlobal.Instance.StageID);
            Assert.True(PanelManager.Instance.PanelIsActive("Panel_Lobby"));
        }
    }
}
