/*
 * Turns error reports into encrypted text files and back. Saving builds a one-line SimpleXML
 * document from a report and encrypts it with a freshly generated SymCryptoEngine key.
 * SetEncryptionKey then packs the key and the ciphertext into one string, so each file carries its
 * own key. Loading runs GetEncryptionKey to split them apart, decrypts, and parses every line back
 * into a report. The internal GetSXMLString overload and GetErrorReportsFromSXML let a caller keep
 * many reports in one shared SimpleXML document instead of in files. SetEncryptionKey and
 * GetEncryptionKey must keep using the same two layout fields, or existing files stop loading.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Collections.Generic ;

namespace AppErrorReport
{
   public static class AppErrorReportFile
   {

      /// <summary>
      /// Amount added to every character code on write and subtracted on read; for example 'A' (65)
      /// is stored as 'H' (72).
      /// </summary>
      private static int gTextOffset = 7;
      /// <summary>
      /// Index in the combined key-plus-ciphertext string where the single key-length character is
      /// inserted; the combined string must be at least this long, or String.Insert throws.
      /// </summary>
      private static int gPWLocation = 34;

      /// <summary>
      /// Returns every line of the file as a report without checking IsValidErrorReport, so callers
      /// filter. Any failure in reading, key extraction, decryption or parsing ends in the catch,
      /// which deletes the file and yields an empty array, so an unreadable file is read at most
      /// once.
      /// </summary>
      public static stErrorReport[] LoadFile( string FilePath )
      {
         try
         {
            string RawTextStr;
            using (StreamReader SR = new StreamReader(FilePath))
            {
               RawTextStr = SR.ReadToEnd();
            }

            // Must run before decryption: through the ref parameter it strips the character shift
            // and the embedded key from RawTextStr, leaving only the ciphertext there.
            string EncryptionStr = GetEncryptionKey(ref RawTextStr);

            DataTransfer.Cryptography.SymCryptoEngine SymCrypto = new DataTransfer.Cryptography.SymCryptoEngine();
            SymCrypto.EncryptionKeys = EncryptionStr;
            string SXML = SymCrypto.Decrypt(RawTextStr);

            return GetErrorReportsFromSimpleXMLString( SXML );
         }
         catch
         {
            //To prevent endless errors just del the file anyway
            try
            {
               File.Delete(FilePath);
            }
            catch { }
         }
         // Reached only from the catch path; a successful load returns inside the try.
         return new stErrorReport[0];
      }

	   /// <summary>
	   /// Writes one report to its own file; a report failing IsValidErrorReport is dropped without
	   /// a file and without an error.
	   /// </summary>
	   public static void SaveFile(string FilePath, stErrorReport ErrorReport)
	   {
         if (IsValidErrorReport(ErrorReport) == false)
         {
            return;
         }

		   string SXMLStr = GetSXMLString( ErrorReport );

         try
         {
            DataTransfer.Cryptography.SymCryptoEngine SymCrypto = new DataTransfer.Cryptography.SymCryptoEngine();
            // A new key is generated per call, so every file has its own key and must carry it.
            SymCrypto.GenerateKeys();
            string EncryptionKey = SymCrypto.EncryptionKeys;

            SXMLStr = SymCrypto.Encrypt(SXMLStr);
            // Key and ciphertext are merged here, and this merged form is the only one written to
            // disk.
            string _OutputText = SetEncryptionKey(ref SXMLStr, ref EncryptionKey);

            using (StreamWriter SW = new StreamWriter(FilePath))
            {
               SW.Write(_OutputText);
            }
         }
         catch
         {
            try
            {
               // Removes whatever the failed attempt left at FilePath, so LoadFile never meets a
               // partial file; a missing file or a failing delete is ignored.
               File.Delete(FilePath);
            }
            catch { }
         }
	   }

      /// <summary>
      /// Produces the same format SaveFile writes, returned as a string instead of a file;
      /// DecryptString reverses it.
      /// </summary>
      public static string EncryptString( string RawText )
      {
         DataTransfer.Cryptography.SymCryptoEngine SymCrypto = new DataTransfer.Cryptography.SymCryptoEngine();
         SymCrypto.GenerateKeys();
         string EncryptionKey = SymCrypto.EncryptionKeys;
         RawText = SymCrypto.Encrypt(RawText);
         string _OutputText = SetEncryptionKey(ref RawText, ref EncryptionKey);
         return _OutputText;
      }

      /// <summary>
      /// Expects text from EncryptString or from a saved file; GetEncryptionKey consumes the
      /// embedded key and leaves only the ciphertext in RawText.
      /// </summary>
      public static string DecryptString(string RawText)
      {
         string EncryptionStr = GetEncryptionKey(ref RawText);

         DataTransfer.Cryptography.SymCryptoEngine SymCrypto = new DataTransfer.Cryptography.SymCryptoEngine();
         SymCrypto.EncryptionKeys = EncryptionStr;
         string DecryptedString = SymCrypto.Decrypt(RawText);

         return DecryptedString;
      }


      /// <summary>
      /// Reads each line of a shared document back into a report, copying only the six single-value
      /// items and no InnerExecption entries. Only lines that pass IsValidErrorReport are kept, and
      /// an empty document gives an empty array.
      /// </summary>
      public static stErrorReport[] GetErrorReportsFromSXML(ref SimpleXML Doc)
      {
         stErrorReport ErrorReport = new stErrorReport();
         ErrorReport.InnerExecption = null;

         List<stErrorReport> RetErrorReport = new List<stErrorReport>();
         for (int LineNr = 0; LineNr < Doc.Count; LineNr++)
         {
            ErrorReport = new stErrorReport();
            ErrorReport.ApplicationName = Doc.GetItemString(LineNr, "ApplicationName");
            ErrorReport.ApplicationVersion = Doc.GetItemString(LineNr, "ApplicationVersion");
            ErrorReport.DateOfError = Doc.GetItemString(LineNr, "DateOfError");
            ErrorReport.CultureOfMachine = Doc.GetItemString(LineNr, "CultureOfMachine");
            ErrorReport.Execption = Doc.GetItemString(LineNr, "Execption");
            ErrorReport.ExtraInformation = Doc.GetItemString(LineNr, "ExtraInformation");

            if (AppErrorReportFile.IsValidErrorReport(ErrorReport) == true)
            {
               RetErrorReport.Add(ErrorReport);
            }
         }
         return RetErrorReport.ToArray();
      }

      #region Private INI funksjoner

      /// <summary>
      /// Parses decrypted text into one report per line, in document order, with no validity
      /// filtering.
      /// </summary>
      private static stErrorReport[] GetErrorReportsFromSimpleXMLString( string RawStr )
      {
         SimpleXML Doc = new SimpleXML();
         Doc.FromString(RawStr);


         stErrorReport[] RetErrorReport = new stErrorReport[Doc.Count];
         for (int i = 0; i < Doc.Count ; i++)
         {
            RetErrorReport[i].ApplicationName = Doc.GetItemString(i, "ApplicationName");
            RetErrorReport[i].ApplicationVersion = Doc.GetItemString(i, "ApplicationVersion");
            RetErrorReport[i].DateOfError = Doc.GetItemString(i, "DateOfError");
            RetErrorReport[i].CultureOfMachine = Doc.GetItemString(i, "CultureOfMachine");
            RetErrorReport[i].Execption = Doc.GetItemString(i, "Execption");
            RetErrorReport[i].ExtraInformation = Doc.GetItemString(i, "ExtraInformation");

            // The count item exists only when the writer had inner exceptions; without it
            // InnerExecption keeps its default. For a count of 2 the items InnerExecption0 and
            // InnerExecption1 are read. A count that is not a whole number makes int.Parse throw,
            // which inside LoadFile deletes the file.
            string InnerExecptionCountStr = Doc.GetItemString(i, "InnerExecptionCount");
            if (string.IsNullOrEmpty(InnerExecptionCountStr) == false)
            {
               int InnerExecptionCount = int.Parse(InnerExecptionCountStr);
               RetErrorReport[i].InnerExecption = new string[InnerExecptionCount];
               for (int InnerExecptionNr = 0; InnerExecptionNr < InnerExecptionCount; InnerExecptionNr++)
               {
                  RetErrorReport[i].InnerExecption[InnerExecptionNr] = Doc.GetItemString(i, "InnerExecption" + InnerExecptionNr.ToString());
               }
            }
         }

         return RetErrorReport;
      }

	   /// <summary>
	   /// Picks a name of the form ErrorReport_N.erf2 with N from 0 to 499999, drawing again while
	   /// that name already exists in DirPath. For DirPath "Reports" and N = 1234 the result is
	   /// Reports\ErrorReport_1234.erf2. The .erf2 extension is the pattern SubmitError searches
	   /// for.
	   /// </summary>
	   internal static string GetRandomErrorReportFileName( string DirPath )
	   {
		   Random Rand = new Random();
		   int RandInt = Rand.Next(0, 500000);
		   string FilePath = DirPath + @"\" + "ErrorReport_" + RandInt + @".erf2";

		   while (File.Exists(FilePath) == true)
		   {
			   RandInt = Rand.Next(0, 500000);
			   FilePath = DirPath + @"\" + "ErrorReport_" + RandInt +  @".erf2";
		   }

		   return FilePath;
	   }

      /// <summary>
      /// Builds a fresh single-line document for SaveFile. ApplicationName, ApplicationVersion and
      /// DateOfError are always written, the other items only when non-empty. Inner exceptions are
      /// stored as InnerExecptionCount plus one item per entry, InnerExecption0 up to count minus
      /// one, which are the keys GetErrorReportsFromSimpleXMLString reads back.
      /// </summary>
      private static string GetSXMLString(stErrorReport ErrorReport)
      {
         SimpleXML Doc = new SimpleXML();
         Doc.AddLine();

         Doc.SetItemString(0, "ApplicationName", ErrorReport.ApplicationName);
         Doc.SetItemString(0, "ApplicationVersion", ErrorReport.ApplicationVersion);
         Doc.SetItemString(0, "DateOfError", ErrorReport.DateOfError);
         if (ErrorReport.CultureOfMachine != null && ErrorReport.CultureOfMachine.Length != 0)
         {
            Doc.SetItemString(0, "CultureOfMachine", ErrorReport.CultureOfMachine);
         }
         if (ErrorReport.Execption != null && ErrorReport.Execption.Length != 0)
         {
            Doc.SetItemString(0, "Execption", ErrorReport.Execption);
         }
         if (ErrorReport.ExtraInformation != null && ErrorReport.ExtraInformation.Length != 0)
         {
            Doc.SetItemString(0, "ExtraInformation", ErrorReport.ExtraInformation);
         }
         if (ErrorReport.InnerExecption != null && ErrorReport.InnerExecption.Length != 0)
         {
            Doc.SetItemString(0, "InnerExecptionCount", ErrorReport.InnerExecption.Length.ToString());
            for (int i = 0; i < ErrorReport.InnerExecption.Length; i++)
            {
               Doc.SetItemString(0, "InnerExecption" + i.ToString(), ErrorReport.InnerExecption[i]);
            }
         }

         return Doc.ToString();
      }

      /// <summary>
      /// Uses the same item layout as the private overload, but appends a new line to the caller's
      /// document and writes at the index AddLine returns, so repeated calls collect many reports
      /// in one document.
      /// </summary>
      internal static void GetSXMLString(ref SimpleXML Doc, stErrorReport ErrorReport)
      {
         int LineNr = Doc.AddLine();

         Doc.SetItemString(LineNr, "ApplicationName", ErrorReport.ApplicationName);
         Doc.SetItemString(LineNr, "ApplicationVersion", ErrorReport.ApplicationVersion);
         Doc.SetItemString(LineNr, "DateOfError", ErrorReport.DateOfError);
         if (ErrorReport.CultureOfMachine != null && ErrorReport.CultureOfMachine.Length != 0)
         {
            Doc.SetItemString(LineNr, "CultureOfMachine", ErrorReport.CultureOfMachine);
         }
         if (ErrorReport.Execption != null && ErrorReport.Execption.Length != 0)
         {
            Doc.SetItemString(LineNr, "Execption", ErrorReport.Execption);
         }
         if (ErrorReport.ExtraInformation != null && ErrorReport.ExtraInformation.Length != 0)
         {
            Doc.SetItemString(LineNr, "ExtraInformation", ErrorReport.ExtraInformation);
         }
         if (ErrorReport.InnerExecption != null && ErrorReport.InnerExecption.Length != 0)
         {
            Doc.SetItemString(LineNr, "InnerExecptionCount", ErrorReport.InnerExecption.Length.ToString());
            for (int i = 0; i < ErrorReport.InnerExecption.Length; i++)
            {
               Doc.SetItemString(LineNr, "InnerExecption" + i.ToString(), ErrorReport.InnerExecption[i]);
            }
         }
      }

      /// <summary>
      /// A report needs a non-empty ApplicationName, ApplicationVersion and Execption; DateOfError,
      /// CultureOfMachine, ExtraInformation and inner exceptions are optional.
      /// </summary>
      internal static bool IsValidErrorReport(stErrorReport ErrorReport)
      {
         if (ErrorReport.ApplicationName == null || ErrorReport.ApplicationName.Length == 0)
         {
            return false;
         }
         if (ErrorReport.ApplicationVersion == null || ErrorReport.ApplicationVersion.Length == 0)
         {
            return false;
         }
         if (ErrorReport.Execption == null || ErrorReport.Execption.Length == 0)
         {
            return false;
         }

         return true;
      }

      /// <summary>
      /// Builds the stored form in three steps: key followed by ciphertext, then the key length
      /// inserted as one character at gPWLocation, then every character shifted up by gTextOffset.
      /// For a 44-character key, the character with code 44 goes in at index 34 and is written out
      /// as code 51.
      /// </summary>
      private static string SetEncryptionKey(ref string EncryptedText, ref string EncryptionKey)
      {
         char PassWordLen = (char)EncryptionKey.Length;
         string _OutputText = EncryptionKey + EncryptedText;
         _OutputText = _OutputText.Insert(gPWLocation, PassWordLen.ToString());
         string _BuildText = "";
         for (int i = 0; i < _OutputText.Length; i++)
         {
            _BuildText += (char)(_OutputText[i] + gTextOffset);
         }
         return _BuildText;
      }

      /// <summary>
      /// Undoes SetEncryptionKey in reverse order: unshift every character, read and remove the
      /// length character at gPWLocation, then cut that many leading characters off as the key.
      /// EncryptionText is replaced through ref with the bare ciphertext. Text too short for
      /// gPWLocation, or a length larger than what remains, makes the indexing or Substring throw.
      /// </summary>
      private static string GetEncryptionKey(ref string EncryptionText)
      {
         string _BuildText = "";
         for (int i = 0; i < EncryptionText.Length; i++)
         {
            _BuildText += (char)(EncryptionText[i] - gTextOffset);
         }
         EncryptionText = _BuildText;

         // The character code is taken as the key length and then removed, so the key and the
         // ciphertext sit next to each other again before the split.
         int PassWordLen = EncryptionText[gPWLocation];
         EncryptionText = EncryptionText.Remove(gPWLocation, 1);
         string Password = EncryptionText.Substring(0, PassWordLen);
         EncryptionText = EncryptionText.Remove(0, PassWordLen);
         return Password;
      }


      #endregion

	}
}
