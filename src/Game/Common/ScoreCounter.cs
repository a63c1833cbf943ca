namespace Game.Common
{
    /// <summary>
    /// Score of the game being played.
    /// </summary>
    public class ScoreCounter
    {
        public int Score { get; private set; }

        public void AddScore(int n)
        {
            Score += n;
        }

        public void ResetScore()
        {
            Score = 0;
        }
    }
}
