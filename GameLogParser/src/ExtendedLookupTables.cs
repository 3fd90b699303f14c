/// <summary>
/// Seventeen static string-to-int dictionaries, visible to the whole assembly because the class and
/// its fields are internal. None has an initializer here, so each field is null until some code
/// assigns it, and a lookup before then throws NullReferenceException. Because the fields are
/// static, one assignment replaces that table for every reader at once, and Dictionary itself does
/// not guard concurrent writes.
/// </summary>
internal class ExtendedLookupTables
{
  internal static System.Collections.Generic.Dictionary<string, int> Table01;
  internal static System.Collections.Generic.Dictionary<string, int> Table02;
  internal static System.Collections.Generic.Dictionary<string, int> Table03;
  internal static System.Collections.Generic.Dictionary<string, int> Table04;
  internal static System.Collections.Generic.Dictionary<string, int> Table05;
  internal static System.Collections.Generic.Dictionary<string, int> Table06;
  internal static System.Collections.Generic.Dictionary<string, int> Table07;
  internal static System.Collections.Generic.Dictionary<string, int> Table08;
  internal static System.Collections.Generic.Dictionary<string, int> Table09;
  internal static System.Collections.Generic.Dictionary<string, int> Table10;
  internal static System.Collections.Generic.Dictionary<string, int> Table11;
  internal static System.Collections.Generic.Dictionary<string, int> Table12;
  internal static System.Collections.Generic.Dictionary<string, int> Table13;
  internal static System.Collections.Generic.Dictionary<string, int> Table14;
  internal static System.Collections.Generic.Dictionary<string, int> Table15;
  internal static System.Collections.Generic.Dictionary<string, int> Table16;
  internal static System.Collections.Generic.Dictionary<string, int> Table17;
}
