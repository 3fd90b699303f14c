using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SolreRen.UtilityClasses;

namespace SolreRen.Controls
{
    /// <summary>
    /// This control able to display text in a textbox with scrolling text
    /// </summary>
    public class TextBoxConsole : System.Windows.Forms.UserControl
    {
        private delegate void NoParms();
        private delegate void dInternalAddLine(string TextLine);
     
        private const string gNewLine = "\r\n";
 
        /// <summary>
        /// Textbox to hold the text
        /// </summary>
        private TextBox gTextBox;
        
        /// <summary>
        /// Indicates this control is being desposed
        /// </summary>
        private bool gDisposing;

        /// <summary>
        /// Current number of lines that can be added, before we start scrolling
        /// </summary>
        private int gMaxLines;

        /// <summary>
        /// Number of lines currently added
        /// </summary>
        private int gLinesAdded;

        /// <summary>
        /// Adds a timestamp to the new text
        /// </summary>
        private bool gAddTimeStamp;

        /// <summary>
        /// Writes the Output To File
        /// </summary>
        private bool gWriteToFile;

        /// <summary>
        /// Holds teh file writer object
        /// </summary>
        private LogFileWriter gLogFileWriter;

        /// <summary>
        /// Use the Console Override to log all Console writes.
        /// </summary>
        private bool gUseConsoleOverride;

        /// <summary>
        /// Holds the Console Override Object
        /// </summary>
        private ConsoleOutputOverride gConsoleOverrider;


        /// <summary>
        /// Default constructor
        /// </summary>
        public TextBoxConsole()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            gMaxLines = 10;
            gDisposing = false;
            gAddTimeStamp = false;
            gTextBox.WordWrap = false;
        }

        /// <summary>
        /// Required method for Designer support
        /// </summary>
        private void InitializeComponent()
        {
            this.gTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            this.gTextBox.Multiline = true;
            this.gTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gTextBox.Font = DefaultFont;
            this.Controls.Add(this.gTextBox);

            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Gets or sets the font
        /// </summary>
        public override Font Font
        {
            get
            {
                return gTextBox.Font;
            }
            set
            {
                gTextBox.Font = value;
            }
        }

        /// <summary>
        /// Read when each line is added; changing it does not alter text already shown.
        /// </summary>
        public bool ShowTimeStamp
        {
            get { return gAddTimeStamp; }
            set { gAddTimeStamp = value; }
        }
 
        /// <summary>
        /// Gets or Sets the current Console Log writing state
        /// true = writes the console to a log file
        /// false = do not write the console to a log file
        /// Returns:
        ///   true if the Console is being logged to a file; otherwise false.
        /// </summary>
        public bool LogToFile
        {
            get { return gWriteToFile; }
            set { gWriteToFile = value; }
        }

        /// <summary>
        /// Gets or Sets the Console LogFile Writer
        /// 
        /// Gets the current LogFile writer.
        /// Sets the Console LogFile Writer
        /// </summary>
        public LogFileWriter LogFile
        {
            get { return gLogFileWriter; }
            set { gLogFileWriter = value; }
        }

        /// <summary>
        /// Gets or Sets the Console override state
        /// 
        /// Gets the current Console override state.
        /// Sets the Console override state
        /// true = Use the LogConsole all .NET framework Console.Write/WriteLines calls
        /// false = do not to override the Console
        /// Returns:
        ///   true if the Console is overridden; otherwise false.
        /// </summary>
        public bool ConsoleOverride
        {
            get { return gUseConsoleOverride; }
            set 
            {
                // Each true creates a new override object, and Write and WriteLine calls then go
                // to AddText and AddLine.
                if (value)
                {
                    gUseConsoleOverride = true;
                    gConsoleOverrider = new ConsoleOutputOverride();
                    gConsoleOverrider.cbWrite = new ConsoleOutputOverride.ParmString(AddText);
                    gConsoleOverrider.cbWriteLine = new ConsoleOutputOverride.ParmString(AddLine);
                }
                else
                {
                    gUseConsoleOverride = false;
                    // Close is skipped when no overrider was ever created.
                    if (gConsoleOverrider != null)
                        gConsoleOverrider.Close();
                }
            }

        }

 
        /// <summary>
        /// The flag is set first so that AddText and AddLine calls arriving during teardown return
        /// early.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
           gDisposing = true;
           base.Dispose(disposing);

            //If we've got a file open, we need to 
            //close it so the file buffer is written to disk
            //otherwise we may not get the entire file
            if (gLogFileWriter != null)
                gLogFileWriter.Dispose();

        }



        /// <summary>
        /// Adds the given text to the textbox
        /// </summary>
        /// <param name="NewLine">Text to add to the box</param>
        public void AddText(string NewLine)
        {
            // Text is appended without a line break and does not count toward the line limit kept
            // by AddLine.
            if (gDisposing) return;

            //Check if we need to invoke into the control thread
            if (InvokeRequired)
            {
                dInternalAddLine DelInvocker = new dInternalAddLine(AddText);
                // Invoke blocks the calling thread until the UI thread has added the text.
                Invoke(DelInvocker, new object[] { NewLine });
            }
            else
            {

                if (gAddTimeStamp)
                    NewLine = DateTime.Now.ToShortTimeString() + ":" + DateTime.Now.Second + " - " + NewLine;

                // The timestamped text is also what goes to the log file.
                gTextBox.Text += NewLine;
                
                // LogFile must be set before LogToFile is turned on, or this call throws.
                if (gWriteToFile)
                    gLogFileWriter.Write(NewLine);
            }            
        }


        /// <summary>
        /// Adds the given line to the textbox, removing the top line if the textbox is full
        /// </summary>
        /// <param name="NewLine">Text line to add</param>
        public void AddLine(string NewLine)
        {
            if (gDisposing) return;

            //Check if we need to invoke into the control thread
            if (InvokeRequired)
            {
                dInternalAddLine DelInvocker = new dInternalAddLine(AddLine);
                Invoke(DelInvocker, new object[] { NewLine });
            }
            else
            {

                // The stamp is the short time plus the seconds, e.g. "14:05:7 - text"; seconds are
                // not zero padded.
                if (gAddTimeStamp)
                    NewLine = DateTime.Now.ToShortTimeString() + ":" + DateTime.Now.Second + " - " + NewLine;

                //Increase the line count
                gLinesAdded++;

                //Check if we're about to couse the textbox to scroll
                if (gLinesAdded >= gMaxLines)
                {

                    //Get the first line break
                    int iLinePos = gTextBox.Text.IndexOf('\n');

                    //Check the result
                    if (iLinePos != -1)
                        gTextBox.Text = gTextBox.Text.Remove(0, iLinePos + 1);
                }

                //Add the text and a new carrage return
                gTextBox.Text += NewLine + gNewLine;

                // The log gets every line, including ones that scroll out of the box.
                if (gWriteToFile)
                    gLogFileWriter.WriteLine(NewLine);
            }
        }

        /// <summary>
        /// Clears the current contents of the text box
        /// </summary>
        public void ClearText()
        {
            //Check if we need to invoke into the control thread
            if (InvokeRequired)
            {
                NoParms DelInvocker = new NoParms(ClearText);
                Invoke(DelInvocker);
            }
            else
            {

                // Resets the counter so AddLine starts trimming again only after the box has
                // filled.
                gTextBox.Text = "";
                gLinesAdded = 0;
            }
        }



        /// <summary>
        /// Called when the control is resized
        /// </summary>
        /// <param name="e">Parameters of the event</param>
        protected override void OnResize(EventArgs e)
        {
 	        base.OnResize(e);

            //Calculate a couple of things
            Graphics g = CreateGraphics();
            // The sample string covers tall letters and digits, so its height serves as the line
            // height for this font.
            SizeF sMeasure = g.MeasureString("abcdefhilklmonpqstøæå012346789", Font);
            int iLineHeight = (int)sMeasure.Height;
            // For example, a 130-pixel-high control with 13-pixel lines holds 10 lines.
            int iNewMaxLines = this.Height / iLineHeight;
                   
            //Check if the new line count has decreased, if so, clear the screen, 
            //otherwise keep the existing lines
            if (iNewMaxLines < gMaxLines)            
                this.ClearText();
            //Cap the number of current lines
            else if (gLinesAdded > iNewMaxLines)
                gLinesAdded = gMaxLines;
        
            //Save the new line count
            gMaxLines = iNewMaxLines;
        }
    }
}
