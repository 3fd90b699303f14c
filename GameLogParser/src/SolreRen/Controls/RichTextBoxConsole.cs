/*
 * Shows a read-only, console-like log that keeps its whole content as one RTF string in a
 * StringBuilder and reassigns the RichTextBox's Rtf after each addition. AddLine can add a
 * timestamp and copy the line to a log file, then escapes it and prefixes a colour switch and
 * paragraph break. InternalAddLine then moves the work to the UI thread, drops the oldest line
 * once the count reaches the line limit, appends the new line and renders unless BlockUIUpdates is
 * set. ClearText resets the buffer to an RTF header whose colour table the \cfN codes index.
 * OnResize recomputes the line limit from the font height, and enabling ConsoleOverride routes
 * Console.Write and Console.WriteLine into AddText and AddLine.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Text;

using SolreRen.UtilityClasses;

namespace SolreRen.Controls
{
	[Description("A console replacement that uses a Richtextbox")]
	[ToolboxBitmap(typeof(RichTextBox))]
	[Designer(typeof(RichTextBoxConsoleDesigner))]

	public class RichTextBoxConsole : UserControl
	{
		#region Private variables

		/// <summary>
		/// Used both as the resize callback type and to re-run ClearText on the UI thread.
		/// </summary>
		public delegate void NoParms();

		private event NoParms eventConsoleResized;

		/// <summary>
		/// Closes the RTF group opened by the header; it is added only to the rendered copy, so the
		/// buffer itself stays open for further appends.
		/// </summary>
		private const string gRTFDocEnderNewLine = "}\r\n";
		private const string gRTFDocEnder = "}";

		private RichTextBox gTextBox;
		/// <summary>
		/// The RTF document without its final brace: the header written by ClearText followed by
		/// every escaped line appended since.
		/// </summary>
		private StringBuilder gConsoleText;
		/// <summary>
		/// Starts at 10; OnResize replaces it with the number of font-height lines that fit in the
		/// control.
		/// </summary>
		private int gMaxLines;
		/// <summary>
		/// Counts lines since the last clear; while it is zero the next line gets no \cfN\par
		/// prefix, so the document does not begin with an empty paragraph.
		/// </summary>
		private int gLinesAdded;
		/// <summary>
		/// Length of the RTF header, which is where the first line's text starts and where trimming
		/// removes from.
		/// </summary>
		private int gStartSearchIndex;

		private bool gAddTimeStamp;
		private bool gWriteToFile;
		private LogFileWriter gLogFileWriter;
		/// <summary>
		/// Set in Dispose and read by the add methods, which may run on other threads, so that text
		/// stops being pushed into a disposed control.
		/// </summary>
		private volatile bool gIsClosing;

		/// <summary>
		/// While true, lines are still appended to the buffer, but Rtf is not reassigned until the
		/// flag is cleared.
		/// </summary>
		private bool gBlockUIUpdates;

		private bool gUseConsoleOverride;
		private ConsoleOutputOverride gConsoleOverrider;
		private bool gAutomaticRemoveLines;
		#endregion Private variables

		#region Constructors

		public RichTextBoxConsole()
		{
			InitializeComponent();

			gConsoleText = new StringBuilder();
			gMaxLines = 10;

			gTextBox.WordWrap = false;
			gTextBox.Multiline = true;

			gAddTimeStamp = false;

			gIsClosing = false;
			gAutomaticRemoveLines = true;

			// Seeds the buffer with the RTF header and sets gStartSearchIndex; without this call
			// the first rendered text would lack the {\rtf1 header.
			this.ClearText();
		}

		#endregion Constructors

		#region Destructors

		private void InitializeComponent()
		{
			this.gTextBox = new RichTextBox();
			this.SuspendLayout();
			// 
			// gTextBox
			// 
			this.gTextBox.Dock = DockStyle.Fill;
			this.gTextBox.Location = new System.Drawing.Point(0, 0);
			this.gTextBox.Name = "gTextBox";
			this.gTextBox.ReadOnly = true;
			this.gTextBox.Size = new System.Drawing.Size(504, 224);
			this.gTextBox.TabIndex = 1;
			this.gTextBox.Text = "";
			// 
			// RichTextBoxConsole
			// 
			this.Controls.Add(this.gTextBox);
			this.Name = "RichTextBoxConsole";
			this.Size = new System.Drawing.Size(504, 224);
			this.ResumeLayout(false);

		}

		protected override void Dispose(bool disposing)
		{
			if (gUseConsoleOverride == true)
			{
				gConsoleOverrider.Dispose();
			}

			// After this, AddLine and AddText calls arriving from other threads return early
			// instead of touching the text box.
			gIsClosing = true;

			base.Dispose(disposing);
		}

		#endregion Destructors

		#region Properties

		public bool BlockUIUpdates
		{
			get { return gBlockUIUpdates; }
			set
			{
				gBlockUIUpdates = value;

				// Clearing the flag renders everything buffered so far, closed with a brace, and
				// resumes layout. Setting it, or any set while closing, only suspends layout.
				if (gBlockUIUpdates == false && gIsClosing == false)
				{
					string Text = gConsoleText.ToString() + "}";
					gTextBox.Rtf = Text;
					this.ResumeLayout();
				}
				else
				{
					this.SuspendLayout();
				}
			}
		}

		public bool AutomaticlyRemoveLines
		{
			get { return gAutomaticRemoveLines; }
			set { gAutomaticRemoveLines = value; }
		}

		/// <summary>
		/// Exposes the event's delegate directly, so assigning it replaces any earlier handler
		/// rather than adding to it.
		/// </summary>
		public NoParms ConsoleResized
		{
			get { return eventConsoleResized; }
			set { eventConsoleResized = value; }
		}

		public bool ConsoleOverride
		{
			get { return gUseConsoleOverride; }
			set
			{
				if (value == true)
				{
					gUseConsoleOverride = true;
					// Constructing the overrider redirects Console output to it; its callbacks
					// feed AddText and AddLine, so Console.WriteLine text arrives in the default
					// colour.
					gConsoleOverrider = new ConsoleOutputOverride();
					gConsoleOverrider.cbWrite = AddText;
					gConsoleOverrider.cbWriteLine = AddLine;
				}
				else
				{
					gUseConsoleOverride = false;
					if (gConsoleOverrider != null)
					{
						gConsoleOverrider.Dispose();
					}
				}
			}
		}

		public int MaxLines
		{
			get
			{
				return gMaxLines;
			}
		}

		public bool ShowTimeStamp
		{
			get
			{
				return gAddTimeStamp;
			}

			set
			{
				gAddTimeStamp = value;
			}
		}

		public bool LogToFile
		{
			get
			{
				return gWriteToFile;
			}
			set
			{
				gWriteToFile = value;
			}
		}

		public LogFileWriter LogFile
		{
			get { return gLogFileWriter; }
			set { gLogFileWriter = value; }
		}

		public override Color BackColor
		{
			get { return gTextBox.BackColor; }
			set { gTextBox.BackColor = value; }
		}

		public int CurrentLines
		{
			get { return gLinesAdded; }
		}

		#endregion Properties

		#region Functions

		/// <summary>
		/// Appends without a paragraph break, timestamp, file logging or line counting.
		/// </summary>
		public void AddText(string NewText)
		{
			InternalText(NewText);
		}

		public void AddLine(string LineText)
		{
			AddLine(LineText, Color.Black);
		}

		public void AddLine(string LineText, Color TextColor)
		{
			if (gAddTimeStamp == true)
			{
				// For example, at 14:05:07 with a culture whose short time is "14:05", the prefix
				// is "14:05:7 - ", because the seconds are not zero-padded.
				LineText = DateTime.Now.ToShortTimeString() + ":" + DateTime.Now.Second + " - " + LineText;
			}

			if (gWriteToFile == true)
			{
				// The file receives the timestamped plain text, before RTF escaping and colour
				// codes are added.
				gLogFileWriter.WriteLine(LineText);
			}

			// Backslashes are doubled and braces are escaped so the text is not read as RTF
			// commands.
			LineText = EscapeRtf(LineText);

			// Each named colour picks a \cfN index into the header's colour table, with 1 to 6 for
			// red through white and 0 for any other colour. The \par ends the previous line, and
			// the first line after a clear gets no prefix.
			if (TextColor == Color.Red)
			{
				if (gLinesAdded != 0)
				{
					LineText = @"\cf1\par" + "\r\\n " + LineText;
				}
			}
			else if (TextColor == Color.Blue)
			{
				if (gLinesAdded != 0)
				{
					LineText = @"\cf2\par" + "\r\\n " + LineText;
				}
			}
			else if (TextColor == Color.Green)
			{
				if (gLinesAdded != 0)
				{
					LineText = @"\cf3\par" + "\r\\n " + LineText;
				}
			}
			else if (TextColor == Color.Orange)
			{
				if (gLinesAdded != 0)
				{
					LineText = @"\cf4\par" + "\r\\n " + LineText;
				}
			}
			else if (TextColor == Color.Yellow)
			{
				if (gLinesAdded != 0)
				{
					LineText = @"\cf5\par" + "\r\\n " + LineText;
				}
			}
			else if (TextColor == Color.White)
			{
				if (gLinesAdded != 0)
				{
					LineText = @"\cf6\par" + "\r\\n " + LineText;
				}
			}
			else
			{
				if (gLinesAdded != 0)
				{
					LineText = @"\cf0\par" + "\r\\n " + LineText;
				}
			}

			InternalAddLine(LineText);
		}

		public void ClearText()
		{
			// When called from another thread, it re-runs itself on the UI thread through Invoke
			// and waits, because the text box may only be touched there.
			if (this.InvokeRequired)
			{
				NoParms MyNoParms = new NoParms(ClearText);
				this.Invoke(MyNoParms);
				return;
			}

			gLinesAdded = 0;

			gTextBox.Text = "";
			if (gConsoleText != null)
			{
				gConsoleText.Remove(0, gConsoleText.Length);
				// The header length is stored so trimming knows where the first line begins; the
				// same literal is appended on the next line, so the two must be changed together.
				gStartSearchIndex = @"{\rtf1\ansi\ansicpg1252\deff0\deflang1033{\fonttbl{\f0\fnil\fcharset0 Microsoft Sans Serif;}}{\colortbl ;\red255\green0\blue0;\red0\green0\blue255;\red0\green175\0;\red255\green128\0;\red240\green210\blue0;\red255\green255\blue255;}\fs17 ".Length;
				gConsoleText.Append(@"{\rtf1\ansi\ansicpg1252\deff0\deflang1033{\fonttbl{\f0\fnil\fcharset0 Microsoft Sans Serif;}}{\colortbl ;\red255\green0\blue0;\red0\green0\blue255;\red0\green175\0;\red255\green128\0;\red240\green210\blue0;\red255\green255\blue255;}\fs17 ");
			}
		}

		#endregion Functions

		#region Private events

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			Graphics Graph = this.CreateGraphics();
			SizeF MsgSize = Graph.MeasureString("abcdefhilklmonpqstøæå012346789", this.Font);

			int CurrentLineSize = (int)MsgSize.Height;
			// Integer division: a 224-pixel-high control with a measured line height of 13 gives
			// 224 / 13 = 17 lines.
			int CurrentMaxLines = this.Height / CurrentLineSize;

			// If the new limit is below the old one and automatic removal is on, the whole log is
			// cleared. Otherwise, if more lines are counted than now fit, the count is set to the
			// old limit.
			if (CurrentMaxLines < gMaxLines && gAutomaticRemoveLines == true)
			{
				this.ClearText();
			}
			else if (gLinesAdded > CurrentMaxLines)
			{
				gLinesAdded = gMaxLines;
			}

			gMaxLines = CurrentMaxLines;

			// Fired after gMaxLines is updated, so handlers reading MaxLines see the new limit.
			if (eventConsoleResized != null)
			{
				eventConsoleResized();
			}
		}

		#endregion Private events

		/// <summary>
		/// Lets InternalAddLine and InternalText re-invoke themselves with their string on the UI
		/// thread.
		/// </summary>
		private delegate void dInternalAddLine(string TextLine);

		private void InternalAddLine(string LineText)
		{
			if (gIsClosing == true)
			{
				return;
			}

			// From another thread the call is re-posted with Invoke and this call returns; any
			// exception from the marshalled call is discarded.
			if (this.InvokeRequired)
			{
				try
				{
					dInternalAddLine MyInternalAddLine = new dInternalAddLine(InternalAddLine);
					this.Invoke(MyInternalAddLine, new object[] { LineText });
				}
				catch
				{
				}
				return;
			}

			gLinesAdded++;

			// With a limit of 10, the tenth line makes the count 10 and trims the oldest line. The
			// count is never lowered here, so each later line also trims exactly one.
			if (gLinesAdded >= gMaxLines)
			{
				if (gAutomaticRemoveLines == true)
				{
					int TempNextLineHit;
					char B;
					char C;
					char D;
					
					// Finds the first \cf after the header, which begins the second line's prefix.
					// The removal then covers the oldest line plus that prefix, so the next line
					// becomes first with no leading \par; if no \cf is found, nothing is removed.
					for (int i = gStartSearchIndex + 1; i < gConsoleText.Length - 2; i++)
					{
						B = gConsoleText[i + 0];
						C = gConsoleText[i + 1];
						D = gConsoleText[i + 2];

						if (B == @"\"[0] && C == @"c"[0] && D == @"f"[0])
						{
							// The 12 extra characters take in the \cfN\par plus "\r\n " prefix
							// that starts the next line.
							TempNextLineHit = i + 12 - gStartSearchIndex;
							gConsoleText.Remove(gStartSearchIndex, TempNextLineHit);
							break;
						}
					}
				}
			}

			gConsoleText.Append(LineText);

			// The closing brace and CRLF go only into the rendered copy, so the buffer stays open
			// for the next append.
			string NewCode = gConsoleText.ToString() + gRTFDocEnderNewLine;
			
			if (gBlockUIUpdates == false)
			{
				gTextBox.Rtf = NewCode;
			}
		}

		/// <summary>
		/// Appends text inline without counting it as a line. Unlike InternalAddLine, it assigns
		/// Rtf even while BlockUIUpdates is set and closes with a bare brace.
		/// </summary>
		private void InternalText(string LineText)
		{
			if (gIsClosing == true)
			{
				return;
			}

			if (this.InvokeRequired)
			{
				dInternalAddLine MyInternalAddLine = new dInternalAddLine(InternalText);
				this.Invoke(MyInternalAddLine, new object[] { LineText });
				return;
			}

			// Raw text is not counted as a line, so it never causes trimming; backslashes and
			// braces are escaped.
			LineText = EscapeRtf(LineText);
			gConsoleText.Append(LineText);

			string NewCode = gConsoleText.ToString() + gRTFDocEnder;

			gTextBox.Rtf = NewCode;
		}

		/// <summary>
		/// Doubles backslashes and escapes braces, so text is not read as RTF commands.
		/// </summary>
		private static string EscapeRtf(string Text)
		{
			// Backslashes are doubled first; otherwise the backslash added before a brace would be
			// doubled again, so "a{b" becomes "a\{b" rather than "a\\{b".
			return Text.Replace(@"\", @"\\").Replace("{", @"\{").Replace("}", @"\}");
		}
	}
}
