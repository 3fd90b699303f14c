using System;

namespace GameLogParser
{
    /// <summary>
    /// Reads Roman numerals such as the rank suffix of an ability name ("Death Wish IV").
    /// </summary>
    public class RomanConverter
    {
        /// <summary>
        /// The value of a Roman numeral in standard form, or -1 when the text is not one.
        /// </summary>
        public int ToInt(string Roman)
        {
            if (string.IsNullOrEmpty(Roman))
            {
                return -1;
            }

            int Total = 0;
            for (int i = 0; i < Roman.Length; i++)
            {
                int Value = GetValue(Roman[i]);
                if (Value == -1)
                {
                    return -1;
                }
                // A smaller numeral before a larger one is subtracted (IV, IX, XL, ...)
                if (i + 1 < Roman.Length && Value < GetValue(Roman[i + 1]))
                {
                    Total -= Value;
                }
                else
                {
                    Total += Value;
                }
            }

            // Only the standard spelling of the value counts, so "IIII" or "VX" is no numeral
            if (ToRoman(Total) != Roman)
            {
                return -1;
            }
            return Total;
        }

        private static int GetValue(char Numeral)
        {
            switch (Numeral)
            {
                case 'I': return 1;
                case 'V': return 5;
                case 'X': return 10;
                case 'L': return 50;
                case 'C': return 100;
                case 'D': return 500;
                case 'M': return 1000;
                default: return -1;
            }
        }

        private static readonly int[] gValues = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
        private static readonly string[] gNumerals = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };

        private static string ToRoman(int Value)
        {
            string Roman = "";
            for (int i = 0; i < gValues.Length; i++)
            {
                while (Value >= gValues[i])
                {
                    Roman += gNumerals[i];
                    Value -= gValues[i];
                }
            }
            return Roman;
        }
    }
}
