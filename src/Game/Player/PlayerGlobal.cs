namespace Game.Player
{
    /// <summary>
    /// The player's save data and the stage being played.
    /// </summary>
    public class PlayerGlobal
    {
        private static PlayerGlobal _instance;

        public static PlayerGlobal Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PlayerGlobal();
                }
                return _instance;
            }
        }

        public PlayerData CurPlayerData { get; set; }

        /// <summary>
        /// 1-based, like the Stage table.
        /// </summary>
        public int StageID { get; set; } = 1;
    }
}
