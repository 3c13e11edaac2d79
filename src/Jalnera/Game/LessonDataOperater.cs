namespace Jalnera.Game
{
    public static class LessonDataOperater
    {
        /// <summary>
        /// True for the lesson the player learns next (ProxyEnMissions.CurrentLessonID).
        /// </summary>
        public static bool IsCurrentLesson(ref ProxyEnMissions missions, ref LessonViewItemData item)
        {
            return missions != null && item != null && missions.CurrentLessonID == item.lessonID;
        }
    }
}
