/*
 * Static helpers for a WinForms app. They trim paths to file names, parse four-part version
 * strings with an optional suffix that marks stable builds, and format byte counts, speeds and
 * time spans for display. They also open a URL, or delete a file, and show message boxes on
 * failure. The size formatters share GetDoubleString, which cuts numbers to two decimals.
 */
using System;
using System.IO;
using System.Windows.Forms;
using SolreRen.UtilityClasses;
using SolreRen.AutomaticUpdateSystems;

namespace SolreRen.UtilityClasses
{
    public static class UtilFunctions
    {
        #region Text Extract/Manipulation

        /// <summary>
        /// Example: "C:\logs\game.log" becomes "game.log". A name without a backslash is returned
        /// unchanged, and forward slashes are not treated as separators.
        /// </summary>
        public static string GetFileNameShort(string FileName)
        {
            int StartIndex = (FileName.LastIndexOf("\\") + 1);
            string SFileName;

            if (StartIndex > 0)
                SFileName = FileName.Substring(StartIndex);
            else
                SFileName = FileName;

            return SFileName;
        }

        public static Version GetVersionFromString(string VersionNumber)
        {
            if (!IsValidVersionNumber(VersionNumber))
                return new Version(0, 0, 0, 1);

            return new Version(VersionNumber);
        }

        public static ExVersion GetExVersionFromString(string VersionNumber)
        {
            int WhiteSpaceIndex = VersionNumber.IndexOf(' ');

            if (WhiteSpaceIndex == -1)
                return new ExVersion("0. 0. 0. 1", true);

            string SVersionNumber = VersionNumber.Substring(0, WhiteSpaceIndex);

            if (!IsValidVersionNumber(SVersionNumber))
                return new ExVersion("0. 0. 0. 1", true);

            string VersionSuffix = VersionNumber.Substring(WhiteSpaceIndex + 1);
                
            if (VersionSuffix.ToLower() == "stable")
                return new ExVersion(SVersionNumber, false);

            return new ExVersion(SVersionNumber, true);
        }

        /// <summary>
        /// An empty string returns true, which is why IsValidVersionNumber checks length
        /// separately.
        /// </summary>
        private static bool IsDigitOnly(string Text)
        {
            for ( int a = 0  ; a < (Text.Length) ; a++ )
                if ( ! char.IsDigit ( Text[a] ) )
                    return false;

            return true;
        }

        public static bool IsValidVersionNumber(string sVersionNumber)
        {
            if (string.IsNullOrEmpty(sVersionNumber) || sVersionNumber.Length <= 4)
                return false;
            
            string[] SplittedVersionString = sVersionNumber.Split(new char[] {'.'});

            if ((SplittedVersionString.Length != 4))
                return false;

            for (int a = 0; a < SplittedVersionString.Length; a++)
            {
                // An empty part passes IsDigitOnly, so it is rejected here before new Version
                // sees it.
                if (SplittedVersionString[a].Length == 0 || !(IsDigitOnly(SplittedVersionString[a])))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The thresholds use strict greater-than, so exactly 1024 gives "1024 B" and 1536 gives
        /// "1.5kB". Only the byte suffix carries a leading space.
        /// </summary>
        public static string GetFileSize(long FileSize)
        {
            double Size = FileSize;

            string Suffix;

            if (Size > 1024 * 1024 * 1024)
            {
                Size /= 1024 * 1024 * 1024;
                Suffix = "GB";
            }
            else if (Size > 1024 * 1024)
            {
                Size /= 1024 * 1024;
                Suffix = "MB";
            }
            else if (Size > 1024)
            {
                Size /= 1024;
                Suffix = "kB";
            }
            else
                Suffix = " B";

            // Jeg vil have stoppet tallet ved 2 heltalsdecimaler

            string SValue = GetDoubleString(Size);

            return SValue + Suffix;
        }

        /// <summary>
        /// Example: 1023 gives "1023 Bytes", and 1536 gives "1.5 Kb". Each step divides by 1024.
        /// </summary>
        public static string GetSizeString(long BytesGotten)
        {
            // 1024 bytes = 1 kilobyte
            // 1024 kilobyte = 1 megabyte
            // 1024 megabyte = 1 gigabyte

            if (BytesGotten < 1024)
                return BytesGotten + " Bytes";

            double TempValue;

            TempValue = BytesGotten / 1024d; // Kb størrelse
            if (TempValue < 1024)
                return GetDoubleString(TempValue) + " Kb";


            TempValue = (double) TempValue / 1024d; // MB Størrelse
            if (TempValue < 1024)
                return string.Format("{0} Mb", GetDoubleString(TempValue));

            TempValue = (double) TempValue / 1024d;
            return string.Format("{0} Gb", GetDoubleString(TempValue));
        }
        
        /// <summary>
        /// Below 1000 bytes the raw count is shown. Otherwise an integer division by 1024 gives kB,
        /// and from 1000 kB upward the value is divided by 1000. For example, 1,280,000 B/s becomes
        /// 1250 kB, then 1.25, which is shown as "1.25 Mb`s".
        /// </summary>
        public static string ConvertToSpeedString(long BytesPrSec)
        {
            if (BytesPrSec < 1000)
                return BytesPrSec + " Bytes";

            // Start med at udregne i kilobyte pr. sec.
            BytesPrSec /= 1024;

            if (BytesPrSec < 1000)
                return BytesPrSec + " Kb`s";

            // Udregn i megabyte pr. sec.
            double TempValue = BytesPrSec / 1000d;
            string TempString = TempValue.ToString();

            int CNumberIndex = TempString.IndexOf(',');
            if (CNumberIndex == -1)
                CNumberIndex = TempString.IndexOf('.');

            // No decimal separator, or at most one digit after it, means the string is already
            // short enough. For example, "1.5" is returned as it is.
            if (CNumberIndex == -1 || (CNumberIndex + 2) >= (TempString.Length))
                return TempString + " Mb`s";

            TempString = TempString.Substring ( 0 , (CNumberIndex + 3) );

            return TempString + " Mb`s";
        }

        /// <summary>
        /// Spans under one second are shown in milliseconds, such as "250ms". Otherwise the result
        /// is hours:mm:ss with no padding on the hours, so 1 h 5 min 7 s gives "1:05:07". A "Days:
        /// n " prefix is added when the span includes days.
        /// </summary>
        public static string GetTimeSpanString(TimeSpan tSpan)
        {    
            string DisplayString = "";

            if (tSpan.TotalSeconds < 1)
                return tSpan.TotalMilliseconds + "ms";

            if ( tSpan.Days != 0 )
                DisplayString = "Days: " + tSpan.Days + " ";

            // When both minutes and seconds exceed 10, both already have two digits and need no
            // padding.
            if (tSpan.Seconds > 10 && tSpan.Minutes > 10)
            {
                DisplayString += tSpan.Hours + ":" + tSpan.Minutes + ":" + tSpan.Seconds;
                return DisplayString;
            }

            DisplayString += tSpan.Hours + ":";

            if (tSpan.Minutes >= 10)
                DisplayString += tSpan.Minutes;
            else
                DisplayString += "0" + tSpan.Minutes;

            if (tSpan.Seconds >= 10)
                DisplayString += ":" + tSpan.Seconds;
            else
                DisplayString += ":0" + tSpan.Seconds;

            return DisplayString;
        }

        /// <summary>
        /// Truncates to two decimals without rounding, so 1.4567 gives "1.45". A comma decimal
        /// separator from the current culture is replaced by '.'.
        /// </summary>
        private static string GetDoubleString(double Value)
        {
            string TempString = Value.ToString();

            int CNumberIndex = TempString.IndexOf('.');
            if (CNumberIndex == -1)
            {
                CNumberIndex = TempString.IndexOf(',');
                TempString = TempString.Replace(",", ".");
            }

            if (CNumberIndex == -1)
                return TempString;

            if ((CNumberIndex + 3) >= (TempString.Length))
                return TempString;

            CNumberIndex += 3;

            return TempString.Substring(0, CNumberIndex);
        }
        
        #endregion

        #region Other

        public static void StartWebPage(string SiteLink)
        {
            try
            {
                // Process.Start hands the link to the shell. If no handler opens it, the user is
                // shown the URL so they can open it by hand.
                System.Diagnostics.Process.Start(SiteLink);
            }
            catch
            {
                string Caption     = "Failed to open web page";
                string MessageText = "Failed to open the web page, this may be because you dont have a default browser installed.\r\n\r\nIf you want you can manually open the url: " + SiteLink;

                MessageBox.Show(MessageText, Caption);
            }
        }

        /// <summary>
        /// Returns true only when the file existed and was deleted. BlockFileDiaglog suppresses
        /// every message box, and the method then only returns false.
        /// </summary>
        public static bool DeleteFile(string FileName, bool BlockFileDiaglog = false)
        {
            try
            {
                if (File.Exists(FileName))
                {
                    FileInfo FI = new FileInfo(FileName);
                    // Clearing ReadOnly is needed because FileInfo.Delete fails on read-only
                    // files. Setting Normal also drops any other attributes.
                    if ((FI.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                        FI.Attributes = FileAttributes.Normal;

                    FI.Delete();

                    return true;
                }

                if (BlockFileDiaglog)
                    return false;

                string Caption     = "File does not exist";
                string MessageText = "Failed to delete the file because its not there.";

                MessageBox.Show(MessageText, Caption);
                return false;
            }
            catch (UnauthorizedAccessException e)
            {
                if (BlockFileDiaglog)
                    return false;

                string Caption     = "Unauthorized Access";
                string MessageText = "You do not have required permission for this operation\r\n Error message:" + e.Message;

                MessageBox.Show(MessageText, Caption);
                return false;
            }
            catch (IOException e)
            {
                if (BlockFileDiaglog)
                    return false;

                string Caption     = "File in use";
                string MessageText = "The file is in use, please close all programs that could be accessing the file and try again\r\n Error message:" + e.Message;

                MessageBox.Show(MessageText, Caption);
                return false;
            }
            catch (Exception e)
            {
                if (BlockFileDiaglog)
                    return false;

                string Caption     = "unknown problem";
                string MessageText = "A unknown problem happened while trying to delete the file\r\n Error message:" + e.Message;

                MessageBox.Show(MessageText, Caption);
                return false;
            }
        }
        
        #endregion
    }
}
