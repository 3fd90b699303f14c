/*
 * BuildHashedLists has an empty body, so calling it changes nothing.
 */
namespace GameLogParser.Parser.SecretWorld
{
    public static class SWStaticData
    {
        public static void BuildHashedLists()
        {
        }
    }
}
