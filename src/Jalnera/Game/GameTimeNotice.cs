using System;
using Jalnera.Framework.Cores.Notices;

namespace Jalnera.Game
{
    /// <summary>
    /// Asks the game timer (GameTimeToolCommand) for a time stamp, or ends its count and reads the
    /// time used.
    /// </summary>
    public class GameTimeNotice : Notice
    {
        public string timeStamp;
        public DateTime datatime;
        public float usedTime;
        public bool isResetTime;

        public void GetTimeStamp(ref string stamp)
        {
            Call(ControllerName.GameTools, CommandName.GameTimeTool, GameTimeToolCommand.SUB_GET_TIMESTAMP);
            stamp = timeStamp;
        }

        public void EndTimer(ref float used, bool isReset)
        {
            isResetTime = isReset;
            Call(ControllerName.GameTools, CommandName.GameTimeTool, GameTimeToolCommand.SUB_END_GAMETIMER);
            used = usedTime;
        }

        protected override void Purge()
        {
            base.Purge();
            timeStamp = null;
            usedTime = 0;
            isResetTime = false;
        }
    }
}
