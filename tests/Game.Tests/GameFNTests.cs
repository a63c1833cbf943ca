/*
 * Plays stage 1 of the slicing game through the host. It checks that cutting a right unit scores,
 * that lasting the time wins, that each wrong unit costs a life, and that swipes too short to cut
 * are ignored. Cut polls the printed scene for a spawned unit whose sprite is among the wanted
 * kinds and has risen above a height, then swipes horizontally across it. Scores and lives are
 * read straight from the manager.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Game.FN;
using Host;
using Xunit;
using static System.FormattableString;

namespace Game.Tests
{
    public class GameFNTests
    {
        private static GameFNManager Game => GameFNManager.Instance;

        /// <summary>
        /// The scene print uses dots for decimals, so parsing is pinned to the invariant culture.
        /// </summary>
        private static float P(Group g) => float.Parse(g.Value, CultureInfo.InvariantCulture);

        /// <summary>Waits for a unit of the kind near its peak, then swipes across it by dx each way.</summary>
        private static void Cut(GameHost host, string kind, float dx = 1.5f)
        {
            // At most 400 polls 0.05 seconds apart give a unit up to 20 seconds of game time to
            // rise.
            for (int i = 0; i < 400; i++)
            {
                Match m = Regex.Matches(host.Run("show"), @"SpawnUnit\(Clone\) sprite=(\w+) pos=\(([-\d.]+), ([-\d.]+)")
                    .FirstOrDefault(u => kind.Contains(u.Groups[1].Value) && P(u.Groups[3]) > 0.3f);
                if (m == null) { host.Run("wait 0.05"); continue; }
                float x = P(m.Groups[2]), y = P(m.Groups[3]);
                // Invariant keeps dots as the decimal points in the command in any culture.
                host.Run(Invariant($"swipe {x + dx} {y} {x - dx} {y}"));
                return;
            }
            Assert.Fail("no " + kind + " unit rose");
        }

        [Fact]
        public void CuttingARightUnitScoresAndLastingTheTimeWins()
        {
            GameHost host = Session.Play(1);
            Cut(host, "Carrot Broccoli");
            // One right unit adds 10 to the score and leaves all three lives.
            Assert.Equal((10, 3), (Game.scoreCounter.Score, Game.CurLifeLeft));
            Assert.Contains("SlicedSpawnUnit(Clone)/HalfA", host.Run("show"));
            Assert.Contains("Panel_Result/Icon sprite=ResultWin", host.Run("wait 60", "show"));
        }

        [Fact]
        public void EachWrongUnitCostsALifeAndTheLastLoses()
        {
            GameHost host = Session.Play(1);
            for (int lives = 2; lives >= 0; lives--)
            {
                Cut(host, "Burger");
                Assert.Equal((0, lives), (Game.scoreCounter.Score, Game.CurLifeLeft));
                // The number of Life icons shown tracks the lives left after each wrong cut.
                Assert.Equal(lives, Regex.Matches(host.Run("show"), "Lives/Life").Count);
            }
            Assert.Contains("Panel_Result/Icon sprite=ResultLose", host.Run("show"));
        }

        [Fact]
        public void ASlowPointerCutsNothing()
        {
            GameHost host = Session.Play(1);
            // A dx of 0.05 spans only 0.1 units, too short to cut any unit.
            Cut(host, "Carrot Broccoli Corn Burger", 0.05f);
            Assert.Equal((0, 3), (Game.scoreCounter.Score, Game.CurLifeLeft));
            Cut(host, "Carrot Broccoli Corn Burger");
            Assert.NotEqual((0, 3), (Game.scoreCounter.Score, Game.CurLifeLeft));
            // A steady swipe starts the slice sound as the trail appears, not every other frame after.
            Assert.InRange(Regex.Matches(host.Run("swipe -5 -4 5 -4"), "play Slice\n").Count, 1, 2);
        }
    }
}
