/*
 * Defines combinable modifier flags and a key-plus-modifier hotkey value whose text form
 * round-trips through ToString and the string constructor. Equals, == and != compare only Key and
 * Modifier, and the hash comes from the same text, so equal hotkeys hash alike.
 */
using System;
using System.Windows.Forms;

namespace SolreRen.GlobalHotKeys
{
    public class Constants
    {

        //modifiers
        public enum eKeyModifiers
        {
            None = 0,
            Alt = 0x1,
            Control = 0x2,
            Shift = 0x4,
            Windows = 0x8
        }

        public struct stHotKey
        {
            public Keys Key;
            public eKeyModifiers Modifier;

            public override int GetHashCode()
            {
                return this.ToString().GetHashCode();
            }

            /// <summary>
            /// Writes the key name, a bar, then the modifier as a number, so Keys.A with Control
            /// and Shift gives "A|6".
            /// </summary>
            public override string ToString()
            {
                return Key.ToString() + "|" + ((int)Modifier).ToString();
            }

            public stHotKey(Keys _Key, eKeyModifiers _Modifier)
            {
                this.Key = _Key;
                this.Modifier = _Modifier;                
            }

            public stHotKey(string RawData)
            {
                // Null or empty input keeps these defaults of Keys.Sleep with no modifier.
                Key = Keys.Sleep;
                Modifier = eKeyModifiers.None;

                if (string.IsNullOrEmpty(RawData))
                    return;

                // For "A|6" the bar is found at index 1, so the key text is "A", and the text
                // after the last bar, "6", becomes Control with Shift.
                int di = RawData.IndexOf('|', 1);
                string sKey = RawData.Substring(0, di);
                Key = (Keys)Enum.Parse(typeof(Keys), sKey);
                di = RawData.LastIndexOf('|');
                string sModifier = RawData.Substring(di + 1);
                Modifier = (eKeyModifiers)int.Parse(sModifier);
            }
            public override bool Equals(object obj)
            {

                stHotKey hk = this;
                stHotKey hk2 = (stHotKey)obj;
                if (hk.Key == hk2.Key && hk.Modifier == hk2.Modifier)                         
                    return true;

                return false;

            }

            // equality
            public static bool operator ==(stHotKey Hotkey1, stHotKey Hotkey2)
            {
                if (Hotkey1.Key == Hotkey2.Key && Hotkey1.Modifier == Hotkey2.Modifier)
                    return true;

                return false;
            }

            // not equality
            public static bool operator !=(stHotKey Hotkey1, stHotKey Hotkey2)
            {
                if (Hotkey1.Key == Hotkey2.Key && Hotkey1.Modifier == Hotkey2.Modifier)
                    return false;
                else return true;
            }
        }
    }
}
