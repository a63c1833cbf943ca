/*
 * Plays stages 4 and 9 of the item-picking game through the host. It finds items in the panel's
 * stuff pool, inactive ones included, and clicks them by object name. Question is the panel's
 * prompt text, and the tests check it for a red rich-text colour tag around an item's name after a
 * right pick.
 */
using System.Linq;
using Game.Core.Panel;
using Game.FS;
using Host;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class GameFSTests
    {
        private static PanelGameFS Panel => PanelManager.Instance.GetPanel<PanelGameFS>("Panel_GameFS");
        private static StuffHandler[] Stuffs => Panel.stuffPoolRoot.GetComponentsInChildren<StuffHandler>(true);
        private static string Question => Panel.transform.Find("Question").GetComponent<Text>().text;

        private static string Click(GameHost host, StuffHandler s) => host.Run("click Stuffs/" + s.name);

        [Fact]
        public void PickingTheNineRightItemsWins()
        {
            GameHost host = Session.Play(4);
            // Clicking every right item in stage 4 is enough to win.
            foreach (StuffHandler s in Stuffs.Where(s => s.SData.isCorrectStuff)) Click(host, s);
            Assert.Contains("Panel_Result/Icon sprite=ResultWin", host.Run("wait 1", "show"));
        }

        [Fact]
        public void TwentyItemsHoldTheNineRightOnesOnceAndRightPicksTurnTheirNameRed()
        {
            GameHost host = Session.Play(9);
            StuffHandler[] all = Stuffs;
            Assert.Equal(20, all.Count(s => s.gameObject.activeSelf));
            string[] right = all.Where(s => s.SData.isCorrectStuff).Select(s => s.SData.spStuffName).OrderBy(n => n).ToArray();
            Assert.Equal(Enumerable.Range(1, 9).Select(i => "FS_2_0" + i), right);
            // More than one distinct rotation and more than one distinct tint show that the items
            // are not all laid out alike.
            Assert.True(all.Select(s => s.transform.localEulerAngles.z).Distinct().Count() > 1);
            Assert.True(all.Select(s => s.GetComponent<Image>().color).Distinct().Count() > 1);

            string[] names = { "高麗菜", "魚肉", "蘋果", "雞蛋", "大蒜", "蛤蜊", "辣椒", "桑葚", "荔枝" };
            // Only eight of the nine right items are picked, so the round stays open for the
            // wrong-pick check below.
            foreach (StuffHandler s in all.Where(s => s.SData.isCorrectStuff).OrderBy(s => s.SData.spStuffName).Take(8))
            {
                // The digits after FS_2_ index the names list, so FS_2_03 gives Substring(5) "03",
                // then 3, then names[2].
                string name = names[int.Parse(s.SData.spStuffName.Substring(5)) - 1];
                Assert.DoesNotContain(">" + name + "<", Question);
                Click(host, s);
                Assert.Contains("<color=#ff0000ff>" + name + "</color>", Question);
                Assert.False(s.gameObject.activeSelf);
            }

            StuffHandler wrong = all.First(s => !s.SData.isCorrectStuff);
            float before = GameFSManager.Instance.timeCounter.curTimeLeft;
            Click(host, wrong);
            // A wrong pick costs 3 to 3.1 seconds, keeps the item on screen and leaves the
            // unpicked ninth name uncoloured.
            Assert.InRange(before - GameFSManager.Instance.timeCounter.curTimeLeft, 3f, 3.1f);
            Assert.True(wrong.gameObject.activeSelf);
            Assert.DoesNotContain(">荔枝<", Question);
        }
    }
}
