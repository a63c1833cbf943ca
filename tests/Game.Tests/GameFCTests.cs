/*
 * Plays stages 2 and 7 through the host and checks the card-matching game by reading the dealt
 * cards straight from the panel's grid. For each position it reads the card id and the sprite name
 * on the card's face. Helper indexes are zero-based, while clicks address cards by their 1-based
 * position among the grid's clones, and each click waits half a second by default.
 */
using System.Linq;
using Game.Common;
using Game.Core.Panel;
using Game.FC;
using Game.Player;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class GameFCTests
    {
        private static Transform Grid => PanelManager.Instance.GetPanel<PanelGameFC>("Panel_GameFC").gridCardRoot;
        private static int Id(int i) => Grid.GetChild(i).GetComponent<CardHandler>().CardData.cardID;
        private static string Face(int i) => Grid.GetChild(i).GetComponentInChildren<Image>().sprite.name;

        private static void Click(GameHost host, int i, string wait = "wait 0.5") => host.Run("click Grid/Card(Clone) " + (i + 1), wait);

        [Fact]
        public void CardsShowDuringTheCountdownThenMatchingEveryPairWins()
        {
            GameHost host = Session.Play(2);
            Assert.Contains("MemoryFrame/Label text=\"05\"", host.Run("show"));
            Assert.DoesNotContain("CardBack", Enumerable.Range(0, 10).Select(Face));
            Assert.DoesNotContain("MemoryFrame", host.Run("wait 5", "show"));
            Assert.All(Enumerable.Range(0, 10), i => Assert.Equal("CardBack", Face(i)));
            // Grouping the ten positions by card id gives one group per pair, so clicking each
            // group's first and last positions turns over both cards of every pair.
            foreach (var pair in Enumerable.Range(0, 10).GroupBy(Id)) { Click(host, pair.First()); Click(host, pair.Last()); }
            string shown = host.Run("wait 0.5", "show");
            Assert.Contains("Panel_Result/Icon sprite=ResultWin", shown);
            Assert.Contains("Panel_Result/Buttons/Next", shown);
            // stageClearList is zero-based by stage, as SaveBefore builds it, so stage 2 is at
            // index 1.
            Assert.True(PlayerGlobal.Instance.CurPlayerData.stageClearList[1]);
        }

        [Fact]
        public void DealtCardsAreFiveDistinctIdsOfTheGroupEachTwice()
        {
            Session.Play(7);
            var ids = ArgDatabase.Instance.GameFCDataPacket[7].Select(d => d.cardID);
            var dealt = Enumerable.Range(0, 10).Select(Id).ToList();
            Assert.Equal(5, dealt.Distinct().Count());
            Assert.All(dealt.GroupBy(x => x), g => Assert.Equal(2, g.Count()));
            Assert.All(dealt, id => Assert.Contains(id, ids));
        }

        [Fact]
        public void MismatchFlipsBackAndClicksDuringAFlipOrOnAFaceUpCardDoNothing()
        {
            GameHost host = Session.Play(2);
            host.Run("wait 5");
            // When other is not 1, card 1 shares card 0's id, so third is card 0's partner and a
            // wrongly counted click would have made a match; when other is 1, card 2 is used
            // instead.
            int other = Enumerable.Range(1, 9).First(i => Id(i) != Id(0));
            int third = other == 1 ? 2 : 1;
            // The short wait keeps the next two clicks inside card 0's flip, where they must be
            // ignored.
            Click(host, 0, "wait 0.1");
            Click(host, third);
            Click(host, 0);
            Assert.Equal("CardBack", Face(third));
            Assert.NotEqual("CardBack", Face(0));
            Click(host, other, "wait 0.2");
            Assert.NotEqual("CardBack", Face(other));
            host.Run("wait 0.5");
            Assert.Equal("CardBack", Face(0));
            Assert.Equal("CardBack", Face(other));
            // A mismatch removes nothing, so all ten cards remain.
            Assert.Equal(10, GameFCManager.Instance.CurLeftCardAmount);
        }
    }
}
