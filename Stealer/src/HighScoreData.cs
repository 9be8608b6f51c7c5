/*
 * Parallel arrays: entry i of playerName and entry i of score belong together, and count gives
 * their length.
 */
namespace Stealer
{
    public struct HighScoreData
    {
        public string[] playerName;
        public int[] score;
        public int count;

        public HighScoreData(int Count)
        {
            playerName = new string[Count];
            score = new int[Count];
            count = Count;
        }
    }
}
