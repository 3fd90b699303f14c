/*
 * Entry point of the program. It rebuilds a log file name from the command line, flags a second
 * running instance, hooks the error handlers and runs MainWindow. Errors from the log parser's
 * redirector, UI thread exceptions, other unhandled exceptions and failures escaping
 * Application.Run all reach SendErrorMessage. That method builds an error report with the assembly
 * name, version and application state text and sends it. Out-of-memory errors are handled
 * separately. CheckAndSendOldReports is a separate entry that starts a background check for saved
 * reports and keeps the application running.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Threading;

namespace VeldeDor
{
    static class Program
    {
        /// <summary>
        /// Null when no arguments are given; otherwise all arguments joined by single spaces, so
        /// "C:\My" and "Log.txt" give "C:\My Log.txt".
        /// </summary>
        internal static string gFileName = null;
        [STAThread]
        static void Main(string[] Args)
        {
            // Enable standards windows graphics
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Was a log file assigned to use from the commandline?
            if (Args != null)
            {
                if (Args.Length > 0)
                {
                    foreach (string Arg in Args)
                    {
                        // Appending to the initial null starts from an empty string; Trim then
                        // removes the trailing space.
                        gFileName += Arg + " ";
                    }
                    gFileName = gFileName.Trim();
                }
            }

            // Check to se if an instance is running or not
            if (!SolreRen.UtilityClasses.SingleAppInstance.IsOnlyApplicationInstance("GuildStats.NET"))
            {
                // A second instance is not stopped here; it only sets a flag on MainWindow.
                MainWindow.gMultipleInstanceRunning = true;
            }

			// Hook up some error handling
			GameLogParser.ErrorLoggerRedirector.cbErrorReport += SendErrorMessage;
            Application.ThreadException += UnhandledExceptionCatcher;
            // Must run before any window is created; it sends UI thread exceptions to the
            // ThreadException handler instead of the default dialog.
            Application.SetUnhandledExceptionMode( UnhandledExceptionMode.CatchException );
            // Covers exceptions thrown on threads other than the UI thread.
            AppDomain.CurrentDomain.UnhandledException += UnhandledExceptionCatcher;

			try
			{
				Application.Run( new MainWindow() );
			}
			catch ( Exception Ex )
			{
				// Reports a failure that escapes Application.Run and asks the report to close the
				// application.
				SendErrorMessage( Ex, "UnhandledExceptionCatcher - In startup?" , true );
			}
        }

        internal static void CheckAndSendOldReports()
        {
            AppErrorReport.SubmitError Rep = new AppErrorReport.SubmitError();
            Rep.HostApplicationDataFolder = Application.CommonAppDataPath;
            // Also tells the stats utilities where error reports are stored, and the application
            // is left running when the check is done.
            GameLogParser.Stats.Utils.ApplicationErrorReportFolder = Application.CommonAppDataPath;
            Rep.ApplicationName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
            Rep.ApplicationVersion = MainWindow.gAppVersion.ToString();
            Rep.CloseApplicationWhenDone = false;
            Rep.BackgroundCheckForOldFiles();
        }
		/// <summary>
		/// Reports without closing the application.
		/// </summary>
		internal static void SendErrorMessage(Exception Ex, string Details)
		{
			SendErrorMessage(Ex, Details, false);
		}
        internal static void SendErrorMessage( Exception Ex, string Details, Boolean CloseAndSend)
        {
			// "NoState" is used when state tracking has not been created yet.
			string State = Environment.NewLine + "NoState";
			if (LocalDB.AppStateTracking != null)
			{
				// Only one error can be send, after this we only close the program
				if (LocalDB.AppStateTracking.CurrentMainState == SolreRen.StateTracking.eAppMainState.ClosingWithError)
					return;
				// Appends the tracker's description of the current state to the report details.
				State = Environment.NewLine + LocalDB.AppStateTracking.GetDescriptionText();
			}
			
            AppErrorReport.SubmitError Rep = new AppErrorReport.SubmitError();
            Rep.HostApplicationDataFolder = Application.CommonAppDataPath;
            Rep.ApplicationName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
            Rep.ApplicationVersion = MainWindow.gAppVersion.ToString();
			Rep.CloseApplicationWhenDone = CloseAndSend;

			// Handle out of memory
			if ( Ex is System.OutOfMemoryException )
			{
				// Marks the state ClosingWithError, so the guard above makes every later call
				// return at once. This branch shows a message box, adds the exception with the
				// process's private memory size and returns without calling SendErrorReport.
				LocalDB.AppStateTracking.CurrentMainState = SolreRen.StateTracking.eAppMainState.ClosingWithError;

				long MemoryUsage = 0;
				try
				{
					Process ProcessInfo = Process.GetCurrentProcess();
					// Read inside try so a failure leaves MemoryUsage at 0 instead of raising a
					// second error.
					MemoryUsage = ProcessInfo.PrivateMemorySize64;
				}
				catch
				{}

				string Title = "Out of memory";
				string Message = "Your computer has run out of memory, and this made GuildStats.NET crash." + Environment.NewLine +
					"A crash report has been sent, you can try to close some applications and start GuildStats.NET again";
				MessageBox.Show(Message, Title);
				Rep.CloseApplicationWhenDone = false;
				Rep.AddExeception( Ex, "Handled Out of memory, memory used: "
					+ SolreRen.UtilityClasses.UtilFunctions.ConvertToSpeedString(MemoryUsage) );
				return;
			}

			// Create a detailed trace string
			if (GetLineNumberInString(Ex.StackTrace) < 6)
			{
				// Runs when the exception's trace has fewer than 6 lines. It appends the method
				// names of the current reporting call stack, not the stack of the original throw.
				StackTrace StackInfo = new StackTrace();
				StackFrame[] Items = StackInfo.GetFrames();

                System.Text.StringBuilder sb = new System.Text.StringBuilder(); 
				sb.AppendLine(Environment.NewLine + "Extracted extra callstack");
				foreach (StackFrame Item in Items)
				{
					sb.AppendLine(Item.GetMethod().Name);
				}
				Details += sb.ToString();
			}

            // Adds the state text after the details, so every report carries it.
            Rep.AddExeception(Ex, Details + State );
			Rep.SendErrorReport(CloseAndSend);
        }

		/// <summary>
		/// Counts lines by splitting on '\n': null or empty gives 0, and a trace with two newlines
		/// gives 3.
		/// </summary>
		private static int GetLineNumberInString(string Text)
		{
			if (string.IsNullOrEmpty(Text))
				return 0;

			string[] Lines = Text.Split('\n');
			if (Lines == null)
				return 0;

			return Lines.Length;
		}

		/// <summary>
		/// Exception objects are reported directly. Any other thrown object is wrapped in a new
		/// Exception that uses its ToString as the message, and the current call stack's method
		/// names are added; both paths ask to close.
		/// </summary>
		internal static void UnhandledExceptionCatcher(object sender, UnhandledExceptionEventArgs e)
		{
			if (e.ExceptionObject is Exception)
			{
				SendErrorMessage((Exception)e.ExceptionObject, "UnhandledExceptionCatcher" , true);
				return;
			}
            // Trace back callstack
            StackTrace trace1 = new StackTrace();
            StackFrame[] frames = trace1.GetFrames();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (StackFrame frame in frames)
            {
                sb.AppendLine(frame.GetMethod().Name);
            }
            
            Exception Ex = new Exception(e.ExceptionObject.ToString());
			SendErrorMessage(Ex, "UnhandledExceptionCatcher" + Environment.NewLine + "Callstack: " + sb.ToString(), true);
		}
		/// <summary>
		/// UI thread exceptions are always reported with the close flag set.
		/// </summary>
		internal static void UnhandledExceptionCatcher(object sender, ThreadExceptionEventArgs  e)
		{
			SendErrorMessage( e.Exception, "UnhandledExceptionCatcher" , true);
		}
    }
}
