/*
 * Collects exceptions as encrypted report files in an ErrorReports subfolder of the host data
 * folder and later submits them in one batch. AddExeception only writes a file.
 * InternalBackgroundCheckForOldFiles reads unexpired files into the shared gSXMLErrorReports
 * document and records their paths in gLoadedReportFiles. Submission connects a DTClient and sends
 * the document in cbClientOnConnect; cbClientOnRecive reads the reply, raises the completion event
 * and closes the connection. cbClientOnDisconnect then deletes the loaded files if the reply was
 * accepted. HostApplicationDataFolder, ApplicationName and ApplicationVersion need setting before
 * reports are added, since the folder path and report validity depend on them.
 */
using System;
using System.IO;
using DataTransfer.Cryptography;
using System.Collections.Generic ;
using DataTransfer.Client;
using System.Windows.Forms;

namespace AppErrorReport
{
	public class SubmitError
	{
		public const string gServerIP = "errorreport.solreren.com";
		private int gServerPort = 4501 ;

		/// <summary>
		/// Replaced by a new client on every submission attempt.
		/// </summary>
		private DTClient gDTClient;
		private bool gCloseAppWhenDone ;
		private bool gShowGUI ;
		/// <summary>
		/// Set only by an accepted server reply; cbClientOnDisconnect deletes files only when it is
		/// true.
		/// </summary>
		private bool gSendtReportsAllOk ;
		/// <summary>
		/// Keeps SendErrorReport from loading the folder a second time, which would append every
		/// report to the document again.
		/// </summary>
		private bool gHasDoneBackgroundCheck ;
		private string gUpdateURL;

      private string gHostAppDataFolder;

		private string gApplicationName;
		private string gApplicationVersion;

      internal delegate void BoolCB(bool WasSuccefull);
      /// <summary>
      /// Raised with false on any client error and with true once any reply arrives; the dialog
      /// subscribes through cbDoneWithSubmition.
      /// </summary>
      internal event BoolCB gOnSubmitCompletion;

		/// <summary>
		/// All reports loaded from disk, one line each; this document is what gets sent, shown to
		/// the user and extended with the user's note.
		/// </summary>
		private SimpleXML gSXMLErrorReports = new SimpleXML();
		/// <summary>
		/// Paths whose reports went into gSXMLErrorReports; only these files are deleted after a
		/// successful submission.
		/// </summary>
		private List<string> gLoadedReportFiles = new List<string>();

		private eReturnUpdateType gUpdateType;

		public SubmitError()
		{
			gHasDoneBackgroundCheck = false;
		}

      public string HostApplicationDataFolder
      {
          get { return gHostAppDataFolder; }
          // Setting the folder also creates its ErrorReports subfolder if missing, so reports can
          // be saved there right away.
          set
          {
              gHostAppDataFolder = value;
              string ErrorReportsFolder = gHostAppDataFolder + @"\ErrorReports";
              if (!Directory.Exists(ErrorReportsFolder))
              {
                  Directory.CreateDirectory(ErrorReportsFolder);
              }
          }
      }

		public bool CloseApplicationWhenDone { get { return gCloseAppWhenDone; } set { gCloseAppWhenDone = value; } }
		public string UpdateURL { get { return gUpdateURL; } set { gUpdateURL = value; } }
		public eReturnUpdateType UpdateType { get { return gUpdateType; } set { gUpdateType = value; } }

		public string ApplicationName { get { return gApplicationName; } set { gApplicationName = value; } }
		public string ApplicationVersion { get { return gApplicationVersion; } set { gApplicationVersion = value; } }

      internal BoolCB cbDoneWithSubmition { get { return gOnSubmitCompletion; } set { gOnSubmitCompletion = value; } }

		/// <summary>
		/// Submits without a window, and only when the check found at least one valid report.
		/// </summary>
		public void BackgroundCheckForOldFiles()
		{
			bool Successfull = InternalBackgroundCheckForOldFiles();
			if (Successfull == false)
			{
				return;
			}

			SendErrorReport(false);
		}

		/// <summary>
		/// Uses "None specified" as the machine culture.
		/// </summary>
		public void AddExeception(Exception Ex, string ExtraInformation)
		{
         AddExeception(Ex, ExtraInformation, "None specified");
		}

      /// <summary>
      /// Saves the report to a new file at once. It is not added to gSXMLErrorReports, so it joins
      /// a submission only when a later folder check loads it. If ApplicationName or
      /// ApplicationVersion is unset, the report fails validation and SaveFile writes nothing.
      /// </summary>
      public void AddExeception(Exception Ex, string ExtraInformation, string CultureOfMachine)
      {
         stErrorReport ErrorReport = new stErrorReport();
         ErrorReport.ApplicationName = gApplicationName;
         ErrorReport.ApplicationVersion = gApplicationVersion;
         DateTime Now = DateTime.Now;
         // DateTime.ToString uses the current culture's format, so the stored date text varies by
         // machine.
         ErrorReport.DateOfError = Now.ToString();
         ErrorReport.ExtraInformation = ExtraInformation ;
         ErrorReport.CultureOfMachine = CultureOfMachine;
         ErrorReport.Execption = Ex.ToString();
         
         int i = 0;
         Exception CurEx = Ex.InnerException;
         List<string> InnerExecption = new List<string>();
         // Keeps at most five inner exceptions, walking inward from Ex: a chain with seven nested
         // exceptions stores only the first five below Ex.
         while (CurEx != null && i < 5 )
         {
            InnerExecption.Add(CurEx.ToString());
            CurEx = CurEx.InnerException;
            i++;
         }
         // With no inner exceptions the array stays unset, so no count item is written for this
         // report.
         if (InnerExecption.Count != 0)
         {
            ErrorReport.InnerExecption = new string[InnerExecption.Count];
            for (i = 0; i < InnerExecption.Count; i++)
            {
               ErrorReport.InnerExecption[i] = InnerExecption[i];
            }
         }

         string HostFolder = gHostAppDataFolder + @"\ErrorReports";
         string FilePath = AppErrorReportFile.GetRandomErrorReportFileName(HostFolder);
         AppErrorReportFile.SaveFile(FilePath, ErrorReport);
      }

		/// <summary>
		/// With ShowGUI the dialog blocks until it is closed, and submission starts from its Submit
		/// button; otherwise submission starts right here.
		/// </summary>
		public void SendErrorReport(bool ShowGUI)
		{
			gShowGUI = ShowGUI;
			// The folder is loaded at most once per instance, and the result is not checked here;
			// cbClientOnConnect sends nothing when no reports were loaded.
			if (gHasDoneBackgroundCheck == false)
			{
				InternalBackgroundCheckForOldFiles();
			}

			if (ShowGUI == true)
			{
				VisualReportError TheForm = new VisualReportError(this );
				TheForm.Text = "Report Error in: " + gApplicationName ;
				TheForm.cbOnSubmitError = SubmitErrorReports;
				TheForm.cbOnShowError = cbShowExecptionData;
				TheForm.cbOnExtraInfo = cbOnExtraInfo;
				TheForm.ShowDialog();

				// Runs after the dialog closes, whether the user submitted or cancelled.
				if (gCloseAppWhenDone == true)
				{
					KillApp();
				}
			}
			else
			{
				SubmitErrorReports();
			}
		}

		/// <summary>
		/// Appends the user's note to every loaded report in memory only; the files on disk are
		/// unchanged. For an existing value "x" and input "y", the item becomes "x\nInfo provided
		/// by end user:y".
		/// </summary>
		private void cbOnExtraInfo( string ExtraInfo )
		{
			for (int i = 0; i < gSXMLErrorReports.Count; i++)
			{
				string _ExtraInformation = gSXMLErrorReports.GetItemString(i, "ExtraInformation");
				if (string.IsNullOrEmpty(_ExtraInformation) == true)
				{
					_ExtraInformation = "";
				}

				_ExtraInformation =  _ExtraInformation + "\nInfo provided by end user:" + ExtraInfo ;
				gSXMLErrorReports.SetItemString(i, "ExtraInformation", _ExtraInformation );
			}
		}

		private void cbShowExecptionData()
		{
			// Reads through GetErrorReportsFromSXML, so only lines passing IsValidErrorReport
			// appear; an empty document gives an empty message box.
			stErrorReport[] ErrorReports = AppErrorReportFile.GetErrorReportsFromSXML(ref gSXMLErrorReports);
			System.Text.StringBuilder DataToShow = new System.Text.StringBuilder();
			for (int i = 0; i < ErrorReports.Length; i++)
			{
				DataToShow.Append("\n");
				DataToShow.Append("ApplicationName: " + ErrorReports[i].ApplicationName + "\n");
				DataToShow.Append("ApplicationVersion: " + ErrorReports[i].ApplicationVersion + "\n");
				if (ErrorReports[i].CultureOfMachine != null && ErrorReports[i].CultureOfMachine.Length > 0)
				{
					DataToShow.Append("CultureOfMachine: " + ErrorReports[i].CultureOfMachine + "\n");
				}
				if (ErrorReports[i].DateOfError != null && ErrorReports[i].DateOfError.Length > 0)
				{
					DataToShow.Append("DateOfError: " + ErrorReports[i].DateOfError + "\n");
				}
				if (ErrorReports[i].Execption != null && ErrorReports[i].Execption.Length > 0)
				{
					DataToShow.Append("Execption: " + ErrorReports[i].Execption + "\n");
				}
				if (ErrorReports[i].InnerExecption != null && ErrorReports[i].InnerExecption.Length > 0)
				{
               foreach (string InnerExecption in ErrorReports[i].InnerExecption)
					{
						DataToShow.Append("InnerExecption: " + InnerExecption + "\n");
					}
				}
				if (ErrorReports[i].ExtraInformation != null && ErrorReports[i].ExtraInformation.Length > 0)
				{
					DataToShow.Append("ExtraInformation: " + ErrorReports[i].ExtraInformation + "\n");
				}

			}

			MessageBox.Show(DataToShow.ToString(), "Data being submitted");
		}

		#region Private error report funksjoner

		/// <summary>
		/// A new client is built on every call, which lets the dialog retry after a failure. The
		/// accepted flag is cleared before connecting, so an earlier success cannot trigger
		/// deletion for this attempt.
		/// </summary>
		private void SubmitErrorReports()
		{
			gDTClient = new DTClient();
			gDTClient.cbDataRecived = cbClientOnRecive;
			gDTClient.cbOnConnect = cbClientOnConnect;
			gDTClient.cbOnDisconnect = cbClientOnDisconnect;
			gDTClient.cbOnError = cbClientOnError ;

			gSendtReportsAllOk = false;
			gDTClient.Connect(gServerIP, gServerPort);
		}

		private void cbClientOnError(DataTransfer.stTransferError TheError)
		{
			// Every case, including default, does nothing; all error types end the same way below.
			switch (TheError.Details)
			{
				case DataTransfer.eErrorType.UnknownError:
					break;
				case DataTransfer.eErrorType.MessageError:
					break;
				case DataTransfer.eErrorType.ConnectionClosed:
					break;
				case DataTransfer.eErrorType.NotAllCallbacksSetup:
					break;
				case DataTransfer.eErrorType.TimeOut:
					break;
				case DataTransfer.eErrorType.ClientToSlow:
					break;
				case DataTransfer.eErrorType.PortAlreadyInUse:
					break;
				case DataTransfer.eErrorType.NicIndexNotValid:
					break;
				case DataTransfer.eErrorType.NotValidClientID:
					break;
				case DataTransfer.eErrorType.ClientIdleToLong:
					break;
				case DataTransfer.eErrorType.ConnectionRefused:
					break;
				default:
					break;
			}

         //Since there was a error we want to trigger the client callback, just with false to indicate that something went wrong
         if( gOnSubmitCompletion != null ) gOnSubmitCompletion(false);
		}

		/// <summary>
		/// Nothing is sent when no reports are loaded or the document serializes to an empty
		/// string.
		/// </summary>
		private void cbClientOnConnect()
		{
			if (gSXMLErrorReports == null || gSXMLErrorReports.Count == 0)
			{
				return;
			}

			string SubmitCrashData = gSXMLErrorReports.ToString();
			if (string.IsNullOrEmpty(SubmitCrashData) == true)
			{
				return;
			}

			// With both name and version set, they prefix the message: name "App" and version
			// "1.0" give "NewCrash2:App:1.0:" followed by the document text. Otherwise only
			// "NewCrash:" precedes it. These values come from the properties, not from the loaded
			// reports.
			if (IsStringEmty(ApplicationName) == false && IsStringEmty(ApplicationVersion) == false)
			{
				gDTClient.SendString("NewCrash2" + ":" + ApplicationName + ":" + ApplicationVersion + ":" + SubmitCrashData );
			}
			else
			{
				gDTClient.SendString("NewCrash" + ":" + SubmitCrashData);
			}
		}

		private void cbClientOnDisconnect()
		{
			// Files are removed only after an accepted reply, so a failed or unrecognised
			// submission leaves them for the next attempt.
			if (gSendtReportsAllOk == true)
			{
				DeleteOldReports();
			}
			// With the window shown, the UI thread ends the program once the user closes it.
			if (gCloseAppWhenDone == true && gShowGUI == false)
			{
				KillApp();
			}
		}

		private void cbClientOnRecive(Byte[] pData)
		{
			string ReadString = gDTClient.GetStringFromBytes(pData);
			// Only "allok" and the two prefixed forms count as accepted. Any other reply sets
			// NoUpdate and leaves the files in place, though completion still reports true.
			if (ReadString.Equals("allok") == true)
			{
				gSendtReportsAllOk = true;
			}
			else if (ReadString.StartsWith("AppUpdate") == true)
			{
				// Removes the prefix plus one separator character, ten characters here, so
				// "AppUpdate:X" leaves "X"; an empty remainder falls back to NoUpdate.
				gUpdateURL = ReadString.Remove(0, "AppUpdate".Length + 1);
				gUpdateType = eReturnUpdateType.ApplicationUpdate;
				gSendtReportsAllOk = true;

				if (gUpdateURL == null || gUpdateURL.Length == 0)
				{
					gUpdateType = eReturnUpdateType.NoUpdate;
				}
			}
			else if (ReadString.StartsWith("AppInfo") == true)
			{
				// Same layout with the shorter prefix, so eight characters are removed.
				gUpdateURL = ReadString.Remove(0, "AppInfo".Length + 1);
				gUpdateType = eReturnUpdateType.InformationUpdate;
				gSendtReportsAllOk = true;

				if (gUpdateURL == null || gUpdateURL.Length == 0)
				{
					gUpdateType = eReturnUpdateType.NoUpdate;
				}
			}
			else
			{
				gUpdateType = eReturnUpdateType.NoUpdate;
			}

         //Call the callback with the positive ending
         if (gOnSubmitCompletion != null) gOnSubmitCompletion(true);
			// Closing comes after the completion event; by then UpdateType and UpdateURL hold this
			// reply's values for the dialog to read.
			gDTClient.CloseConnection();
		}

		#endregion

		#region Private Old error report funksjoner

		/// <summary>
		/// Marks the check done first, so early returns also count. Files created more than 30 days
		/// ago are deleted unread; the rest are decrypted and their valid reports appended to
		/// gSXMLErrorReports. Returns true when the document holds at least one line, including
		/// lines from earlier loads.
		/// </summary>
		private bool InternalBackgroundCheckForOldFiles()
		{
			gHasDoneBackgroundCheck = true;
			string ErrorReportsFolder = gHostAppDataFolder + @"\ErrorReports";
			if (!Directory.Exists(ErrorReportsFolder))
			{
				return false;
			}

			string[] ErrorReportFiles = Directory.GetFiles(ErrorReportsFolder, "*.erf2");
			if (ErrorReportFiles == null || ErrorReportFiles.Length == 0)
			{
				return false;
			}

			if (gSXMLErrorReports == null)
			{
				gSXMLErrorReports = new SimpleXML();
			}

			foreach (string FilePath in ErrorReportFiles)
			{
				FileInfo Fi = new FileInfo(FilePath);
				if ((DateTime.Now - Fi.CreationTime).TotalDays > 30)
				{
					try
					{
						Fi.Delete();
					}
					catch { }
				}
				else
				{
					try
					{
						stErrorReport[] ErrorReports = AppErrorReportFile.LoadFile(FilePath);
						// The path is recorded even when LoadFile failed and returned nothing;
						// LoadFile has already deleted such a file.
						gLoadedReportFiles.Add(FilePath);
                  for (int i = 0; i < ErrorReports.Length; i++)
                  {
                     if (AppErrorReportFile.IsValidErrorReport(ErrorReports[i]) == true)
                     {
                        AppErrorReportFile.GetSXMLString(ref gSXMLErrorReports, ErrorReports[i]);
                     }
                  }
					}
					catch { }
				}
			}

			if (gSXMLErrorReports.Count == 0)
			{
				return false;
			}

			return true;
		}

		private void KillApp()
		{
			Application.Exit();
		}

		/// <summary>
		/// Deletes only files recorded in gLoadedReportFiles, so reports saved after the load stay
		/// for a later submission. Paths compare as exact strings, and they match because both
		/// lists come from Directory.GetFiles on the same folder string.
		/// </summary>
		private void DeleteOldReports()
		{
			string ErrorReportsFolder = gHostAppDataFolder + @"\ErrorReports";
			if (!Directory.Exists(ErrorReportsFolder))
			{
				return;
			}

			string[] ErrorReportFiles = Directory.GetFiles(ErrorReportsFolder, "*.erf2");
			if (ErrorReportFiles == null || ErrorReportFiles.Length == 0)
			{
				return;
			}

			foreach (string FilePath in ErrorReportFiles)
			{
				if (gLoadedReportFiles.Contains(FilePath) == false)
				{
					continue;
				}
				try
				{
					File.Delete(FilePath);
				}
				catch { }
			}
		}

		#endregion

		#region Private utility funksjoner

		/// <summary>
		/// Gives the same result as string.IsNullOrEmpty.
		/// </summary>
		private bool IsStringEmty(string Text)
		{
			if (Text == null)
			{
				return true;
			}
			if (Text.Length == 0)
			{
				return true;
			}
			return false;
		}

		#endregion
	}
}
