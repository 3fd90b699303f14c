/// <summary>
/// Four internal static string-to-int dictionaries with no initializer here, so each one is null
/// until it is assigned.
/// </summary>
internal class SharedLookupTables
{
  internal static System.Collections.Generic.Dictionary<string, int> TableA;
  internal static System.Collections.Generic.Dictionary<string, int> TableB;
  internal static System.Collections.Generic.Dictionary<string, int> TableC;
  internal static System.Collections.Generic.Dictionary<string, int> TableD;
}
