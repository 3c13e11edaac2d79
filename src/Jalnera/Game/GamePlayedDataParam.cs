namespace Jalnera.Game
{
    /// <summary>
    /// What a played game reports: when it started, how long it took, its right and wrong answers,
    /// its stars and its score.
    /// </summary>
    public struct GamePlayedDataParam
    {
        public string timeStartStamp;
        public float usedTime;
        public int dataCorrect;
        public int dataMistake;
        public int star;
        public float score;
    }
}
