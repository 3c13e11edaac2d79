/*
 * Holds application-wide constants; the guide-target notice code is a negative number.
 */
namespace Jalnera.Applications
{
    public static class ApplicationConsts
    {
        public const int NOTICE_SET_GUIDE_TARGET = -10000;
    }
}
