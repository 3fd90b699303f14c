/*
 * Holds ApplicationErrorReportFolder as one static string shared by all callers.
 */
namespace GameLogParser
{
    namespace Stats
    {
        public static class Utils
        {
            public static string ApplicationErrorReportFolder;
        }
    }
}
