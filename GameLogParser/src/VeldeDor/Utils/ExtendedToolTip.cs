/*
 * Shows a balloon tooltip over a given window and hides it from a WinForms timer 15 seconds later.
 * Show records the window, marks a message as showing, and starts the timer. Each tick hides the
 * tooltip only while it is marked as showing, then clears the mark.
 */
using System;
using System.Windows.Forms;

namespace VeldeDor.Utils
{
    internal class ExtendedToolTip
    {
        private ToolTip gToolTip;
        private bool gIsShowingMessage;
        private IWin32Window gLastWindow;
        private System.Windows.Forms.Timer gTimer;

        public ExtendedToolTip()
        {
            gToolTip = new System.Windows.Forms.ToolTip();
            gToolTip.AutoPopDelay = 5000;
            gToolTip.InitialDelay = 5;
            gToolTip.ReshowDelay = 100;
            gToolTip.IsBalloon = true;
            // These later assignments override the earlier ones, so InitialDelay is 1 ms and
            // AutoPopDelay is 15000 ms.
            gToolTip.InitialDelay = 1;
            gToolTip.AutoPopDelay = 15000;
            gTimer = new System.Windows.Forms.Timer();
            gTimer.Tick += new System.EventHandler(gTimer_Tick);
            gTimer.Interval = 15000;
            gTimer.Enabled = false;
        }

        public void Show(string Message, System.Windows.Forms.IWin32Window window)
        {
            gLastWindow = window;
            gIsShowingMessage = true;
            gToolTip.Show(Message, window);
            gTimer.Start();
        }

        private void gTimer_Tick(System.Object sender, System.EventArgs e)
        {
            if (gIsShowingMessage)
                gToolTip.Hide(gLastWindow);

            gIsShowingMessage = false;
        }
    }
}
