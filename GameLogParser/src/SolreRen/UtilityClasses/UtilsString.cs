/*
 * Converts strings to int, double, long, float and bool, returning the caller's default for null,
 * empty or rejected input.
 */
using System;
using System.Globalization;

namespace SolreRen.UtilityClasses
{
    public static class UtilsString
    {
        #region String Mainipulation Functions

        public static int GetIntFromString(String Value, int DefaultValue)
        {
            if (Value == null || Value.Length == 0)
                return DefaultValue;

            // Only the digits 0-9 pass this check, so "-5", " 5" and "+5" all give the default.
            for (int a = 0; a < Value.Length; a++)
                if (!(char.IsDigit(Value[a])))
                    return DefaultValue;

            return int.Parse(Value);
        }

        public static double GetDoubleFromString(string Value, double DefaultValue)
        {
            if (Value == null || Value.Length == 0)
                return DefaultValue;

            // Only digits and '.' pass, and the value is read with the invariant culture.
            // Malformed values such as "1.2.3" give the default.
            for (int a = 0; a < Value.Length; a++)
                if (!(char.IsDigit(Value[a]) || Value[a] == '.'))
                    return DefaultValue;

            double result;
            // AllowDecimalPoint with the invariant culture accepts '.' as the separator, whatever
            // the user's culture is.
            if (!double.TryParse(Value, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out result))
                return DefaultValue;

            return result;
        }

        /// <summary>
        /// The default arrives as an int and is widened to long on return.
        /// </summary>
        public static long GetLongFromString(string Value, int DefaultValue)
        {
            if (Value == null || Value.Length == 0)
                return DefaultValue;

            for (int a = 0; a < Value.Length; a++)
                if (!(char.IsDigit(Value[a])))
                    return DefaultValue;

            return long.Parse(Value);
        }

        public static float GetFloatFromString(string Value, float DefaultValue)
        {
            if (Value == null || Value.Length == 0)
                return DefaultValue;

            try
            {
                // float.Parse uses the current culture, so whether "1,5" or "1.5" parses depends
                // on it. Any exception yields the default.
                return float.Parse(Value);
            }
            catch
            {
                return DefaultValue;
            }
        }

        public static bool GetBoolFromString(string Value, bool DefaultValue)
        {
            if (Value == null || Value.Length == 0)
                return DefaultValue;

            // The comparison is case-sensitive against "True" and "False", so "true" gives the
            // default.
            if (Value.Equals(bool.TrueString))
                return true;

            if (Value.Equals(bool.FalseString))
                return false;

            return DefaultValue;
        }

        #endregion
    }
}
