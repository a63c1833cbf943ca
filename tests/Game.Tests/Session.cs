using System;
using System.IO;
using System.Linq;
using Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Boots the game in the host, as the README starts it, with a save folder of its own.</summary>
    public static class Session
    {
        public static GameHost Boot(string save = null, int seed = 1)
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            if (save != null) File.WriteAllText(Path.Combine(dir, "playerInfo.dat"), save);
            // The game's plain singletons outlive a run inside one process; a new process starts them afresh.
            Game.Player.PlayerGlobal.Instance.StageID = 1;
            Game.Stage.StageManager.Instance.isNextStageUnLock = false;
            return new GameHost(seed, dir);
        }

        /// <summary>Runs the commands; returns what they and the game print.</summary>
        public static string Run(this GameHost host, params string[] lines)
        {
            TextWriter console = Console.Out;
            StringWriter printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                foreach (string line in lines) printed.Write(host.Execute(line));
            }
            finally
            {
                Console.SetOut(console);
            }
            return printed.ToString();
        }

        /// <summary>A save with the tutorial seen and the stages before this one cleared.</summary>
        public static string SaveBefore(int stage) =>
            "{\"isTutorialFinished\":true,\"stageClearList\":[" + string.Join(",", Enumerable.Range(1, 10).Select(i => i < stage ? "true" : "false")) + "]}";

        /// <summary>Boots, logs in, browses the lobby to the stage, enters it, pages the skill introduction to its start and waits out the countdown.</summary>
        public static GameHost Play(int stage, int seed = 1)
        {
            GameHost host = Boot(SaveBefore(stage), seed);
            host.Run("wait 3", "click Panel_Login/Start", "wait 2");
            for (int i = 1; i < stage; i++) host.Run("click Panel_Lobby/ArrowNext");
            host.Run("wait 1", "click Panel_Lobby/Enter", "wait 1");
            for (int i = 0; i < 5; i++) host.Run("click Panel_SkillInfo/Pages/Arrows/ArrowNext");
            host.Run("click Panel_SkillInfo/Pages/GameBoard/Start", "wait 7.5");
            return host;
        }
    }
}
