namespace Jalnera.Game
{
    /// <summary>
    /// The flow of a lesson's video games; it knows whether the lesson is a trial (experience) one.
    /// </summary>
    public class VideoGameFlow
    {
        private bool mIsExperience;

        public VideoGameFlow(bool isExperience)
        {
            mIsExperience = isExperience;
        }

        public bool GetIsExperience()
        {
            return mIsExperience;
        }
    }
}
