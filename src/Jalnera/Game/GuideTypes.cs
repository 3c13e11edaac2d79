namespace Jalnera.Game
{
    /// <summary>
    /// The guides (GuideNotice.GuideType).
    /// </summary>
    public static class GuideTypes
    {
        public const int EvaluationEndGuide = 5;
    }
}
