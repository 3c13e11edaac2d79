using System;

namespace Jalnera.AppointerIOC.Attributes
{
    /// <summary>
    /// Marks a notice handler for IOCManager.AddNotices: the notice it takes, whether it runs only
    /// once, its priority (a higher one runs first) and whether it replaces the handlers of the same
    /// method added before.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class RegisterNotification : Attribute
    {
        public RegisterNotification(int noticeName, bool onlyOnce = false, int priority = 0, bool override_ = false)
        {
            NoticeName = noticeName;
            OnlyOnce = onlyOnce;
            Priority = priority;
            Override = override_;
        }

        public int NoticeName { get; private set; }
        public bool OnlyOnce { get; private set; }
        public int Priority { get; private set; }
        public bool Override { get; private set; }
    }
}
