/*
 * Checks the game's start and the shared pieces outside the minigames. These are loading and
 * login, the first-start opening and its save, recovery from a corrupt save, lobby locking and the
 * bonus link, and skill-introduction paging with its countdown. It also covers leaving by Home or
 * quit, parsing of design rows, and two UI components driven without the host. Most tests boot
 * through Session with a save from SaveBefore, drive the game with host commands, then read panel
 * state from PanelManager or check what was printed. Engine.ErrorCount tells whether the game
 * logged an error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Game.Common;
using Game.Core.Panel;
using Game.Player;
using Host;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        private static PanelManager Panels => PanelManager.Instance;

        [Fact]
        public void BootFillsTheBarThenShowsLogin()
        {
            GameHost host = Session.Boot();
            // Half a second in, loading is still showing; three seconds in, it has finished,
            // hidden itself and handed over to login, with ten stage rows loaded.
            host.Run("wait 0.5");
            Assert.True(Panels.GetPanel<PanelLoading>("Panel_Loading").IsActive);
            string shown = host.Run("wait 2.5", "show");
            Assert.True(Panels.GetPanel<PanelLoading>("Panel_Loading").isDone());
            Assert.False(Panels.GetPanel<PanelLoading>("Panel_Loading").IsActive);
            Assert.True(Panels.PanelIsActive("Panel_Login"));
            Assert.Contains("Panel_Login/Start", shown);
            Assert.Equal(10, ArgDatabase.Instance.StageDataPacket.Count);
            // Once hidden, the loading screen stops rocking its logo.
            Transform logo = Panels.GetPanel<PanelLoading>("Panel_Loading").transform.Find("LoadingBar/Logo");
            float tilt = logo.localEulerAngles.z;
            // Four 0.1-second steps give any rocking time to show, so an unchanged tilt means the
            // logo has stopped.
            for (int i = 0; i < 4; i++)
            {
                host.Run("wait 0.1");
                Assert.Equal(tilt, logo.localEulerAngles.z);
            }
        }

        [Fact]
        public void FirstStartPlaysTheOpeningOnceAndSaves()
        {
            GameHost host = Session.Boot();
            // A click during loading is refused, and the host prints which panel blocked it.
            Assert.Contains("blocked by Panel_Loading", host.Run("wait 0.4", "click Panel_Login/Start"));
            string first = host.Run("wait 3", "click Panel_Login/Start", "wait 3", "quit");
            Assert.Contains("Opening.mp4", first);
            // The second host below is built on this same folder instead of through Boot, so it
            // reads the save written by the first run.
            string dir = Application.persistentDataPath;
            Assert.Contains("\"isTutorialFinished\":true", File.ReadAllText(Path.Combine(dir, "playerInfo.dat")));

            host = new GameHost(1, dir);
            string second = host.Run("wait 3", "click Panel_Login/Start", "wait 3");
            Assert.DoesNotContain("Opening.mp4", second);
            Assert.True(Panels.PanelIsActive("Panel_Lobby"));
        }

        [Fact]
        public void CorruptSaveStartsFresh()
        {
            // Data left by an earlier run that had seen the opening: only reading the corrupt file replaces it.
            PlayerGlobal.Instance.CurPlayerData = new PlayerData { isTutorialFinished = true };
            // The corrupt file must not stop the opening, and the file written on quit has to read
            // back as a full save with no error logged.
            string printed = Session.Boot("{not json").Run("wait 3", "click Panel_Login/Start", "wait 3", "quit");
            Assert.Contains("Opening.mp4", printed);
            PlayerData saved = JsonUtility.FromJson<PlayerData>(File.ReadAllText(Path.Combine(Application.persistentDataPath, "playerInfo.dat")));
            Assert.True(saved.isTutorialFinished);
            Assert.Equal(10, saved.stageClearList.Length);
            Assert.Equal(0, Engine.ErrorCount);
        }

        [Fact]
        public void LobbyLocksUnclearedStagesAndShowsBonusOnlyWhenAllAreCleared()
        {
            // SaveBefore(2) clears only stage 1, so the lobby opens on stage 1 with no way back
            // and no bonus.
            GameHost host = Session.Boot(Session.SaveBefore(2));
            string shown = host.Run("wait 3", "click Panel_Login/Start", "wait 2", "show");
            Assert.DoesNotContain("ArrowBack", shown);
            Assert.DoesNotContain("Bonus", shown);
            shown = host.Run("click Panel_Lobby/ArrowNext", "click Panel_Lobby/ArrowNext", "wait 0.2", "show");
            // Two steps right reach stage 3, which is locked: drawn at 0.30 alpha and without an
            // Enter button.
            Assert.Contains("Stage3 alpha=0.30", shown);
            Assert.DoesNotContain("Panel_Lobby/Enter", shown);
            // Nine more steps would go past stage 10, so the arrow must be gone at the last stage.
            for (int i = 0; i < 9; i++) host.Run("click Panel_Lobby/ArrowNext");
            Assert.DoesNotContain("ArrowNext", host.Run("show"));

            // SaveBefore(11) marks all ten stages cleared, which brings out the Bonus button.
            host = Session.Boot(Session.SaveBefore(11));
            string web = host.Run("wait 3", "click Panel_Login/Start", "wait 2", "click Panel_Lobby/Bonus", "click WebMask/Close");
            Assert.Contains("[webview] open http://localhost", web);
            Assert.Contains("[webview] close", web);
        }

        [Fact]
        public void SkillIntroductionPagesByArrowAndTabThenCountsDown()
        {
            GameHost host = Session.Boot(Session.SaveBefore(2));
            host.Run("wait 3", "click Panel_Login/Start", "wait 2", "click Panel_Lobby/ArrowNext", "wait 0.1", "click Panel_Lobby/Enter", "wait 1");
            // The first arrow moves onto the first tab, and stage 2 has only three tabs.
            string shown = host.Run("click Arrows/ArrowNext", "show");
            Assert.Contains("Tab1 on", shown);
            Assert.DoesNotContain("Tab4", shown);
            Assert.Contains("Tab3 on", host.Run("click Tabs/Tab3", "show"));
            Assert.Contains("Tab2 on", host.Run("click Arrows/ArrowBack", "show"));
            for (int i = 0; i < 2; i++) host.Run("click Arrows/ArrowNext");
            // Two more arrows from Tab2 reach the start button; 2.1 seconds after Start the
            // countdown reads 4, and five seconds later the panel has closed.
            Assert.Contains("Intro/Timer text=\"4\"", host.Run("click GameBoard/Start", "wait 2.1", "show"));
            host.Run("wait 5");
            Assert.False(Panels.PanelIsActive("Panel_SkillInfo"));
        }

        [Fact]
        public void HomeFromSkillIntroductionGoesBackToTheLobbyWithoutPlay()
        {
            GameHost host = Session.Boot(Session.SaveBefore(1));
            // SaveBefore(1) clears nothing, so Enter opens stage 1, and Home must return without
            // any play Game line being printed.
            string printed = host.Run("wait 3", "click Panel_Login/Start", "wait 2", "click Panel_Lobby/Enter", "wait 1", "click Pages/Home", "wait 3");
            Assert.True(Panels.PanelIsActive("Panel_Lobby"));
            Assert.False(Panels.PanelIsActive("Panel_SkillInfo"));
            Assert.DoesNotContain("play Game", printed);
        }

        [Fact]
        public void QuitInAnyScreenEndsWithoutAnError()
        {
            // Each of the three runs quits from a different screen: loading, the lobby with its
            // notice open, and a stage in play.
            Session.Boot().Run("wait 0.5", "quit");
            Assert.Equal(0, Engine.ErrorCount);
            Session.Boot(Session.SaveBefore(2)).Run("wait 3", "click Panel_Login/Start", "wait 2", "click Panel_Lobby/Notice", "quit");
            Assert.Equal(0, Engine.ErrorCount);
            Session.Play(1).Run("wait 1", "quit");
            Assert.Equal(0, Engine.ErrorCount);
        }

        [Fact]
        public void DesignRowWithBadCellThrowsAndEmptyStepIsSkipped()
        {
            // A row whose first cell is not a number throws instead of being stored.
            Assert.Throws<FormatException>(() => ArgDatabase.SetArgData("Stage", JsonMapper.ToObject("[\"x\",\"n\",\"i\",\"r\",\"1\"]")));
            // The database is cleared so that the SkillInfo row below is the only one at index 0.
            ArgDatabase.Instance.ResetDataBase();
            // The two empty cells yield no step, so the single step left has icon a.
            ArgDatabase.SetArgData("SkillInfo", JsonMapper.ToObject("[\"1\",\"n\",\"m\",\"i\",\"c\",\"g\",\"\",\"\",\"a\",\"b\"]"));
            Assert.Equal("a", Assert.Single(ArgDatabase.Instance.SkillInfoDataPacket[0].skillStepList).skillStepIcon);
        }

        [Fact]
        public void LetterSpacingShiftsEachGlyphByPercentOfFontSize()
        {
            GameObject go = new GameObject("Label", typeof(RectTransform));
            Text text = go.AddComponent<Text>();
            text.text = "ab";
            text.fontSize = 40;
            text.alignment = TextAnchor.MiddleCenter;
            LetterSpacing spacing = go.AddComponent<LetterSpacing>();
            spacing.spacing = 10;
            VertexHelper vh = new VertexHelper();
            // Two quads of default vertices, one per character, all start at the origin.
            for (int i = 0; i < 2; i++)
            {
                UIVertex v = UIVertex.simpleVert;
                vh.AddUIVertexQuad(new[] { v, v, v, v });
            }
            spacing.ModifyMesh(vh);
            List<UIVertex> stream = new List<UIVertex>();
            vh.GetUIVertexStream(stream);
            // Spacing 10 is 10 percent of the 40-point font, or 4 units between the glyphs.
            // Centred text splits that, so the first quad moves to -2 and the second moves to +2;
            // the second quad's first vertex is at stream index 6, since each quad yields six.
            Assert.Equal(-2f, stream[0].position.x, 3);
            Assert.Equal(2f, stream[6].position.x, 3);
        }

        [Fact]
        public void FlexibleGridSplitsFreeSpaceEvenly()
        {
            GameObject go = new GameObject("Grid", typeof(RectTransform));
            ((RectTransform)go.transform).sizeDelta = new Vector2(500, 200);
            FlexibleGridLayout grid = go.AddComponent<FlexibleGridLayout>();
            grid.padding = new RectOffset(20, 20, 10, 10);
            grid.spacing = new Vector2(10, 20);
            grid.ColumnCount = 3;
            grid.RowCount = 2;
            // One engine step lets the layout compute its cell size.
            Engine.Step();
            // Width is (500 - 20 - 20 - 2 gaps of 10) / 3 = 440 / 3 ≈ 146.667, and height is (200
            // - 10 - 10 - 1 gap of 20) / 2 = 80.
            Assert.Equal(146.667f, grid.cellSize.x, 2);
            Assert.Equal(80f, grid.cellSize.y, 2);
            Assert.Equal(3, grid.constraintCount);
        }
    }
}
