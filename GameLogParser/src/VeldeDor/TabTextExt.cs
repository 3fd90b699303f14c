/*
 * A tab page that shows a read-only multiline text box filling the tab, plus a small "X" button
 * that disposes the tab when clicked. MakeCloseButton reads Parent.Width, so it must be called
 * after the tab has been added to a parent.
 */
using System;
using System.Windows.Forms;

namespace VeldeDor
{
    class TabTextExt : TabPage
    {
        Button gButton;
        TextBox gTextBox;
        public TabTextExt(string Name)
        {
            this.Text = Name;
            this.Name = Name;

            gTextBox = new TextBox();
            gButton = CreateTabCloseButton();
            gTextBox.Multiline = true;
            gTextBox.Dock = DockStyle.Fill;
            gTextBox.ReadOnly = true;

            this.Controls.Add(gButton);
            this.Controls.Add(gTextBox);
            gButton.Select();
        }

        public void MakeCloseButton()
        {
            // Places the button at the parent's right edge minus four right margins, e.g. width
            // 400, button 20, margin 3 gives x = 400 - (20 + 12) = 368.
            gButton.Location = new System.Drawing.Point(this.Parent.Width - (gButton.Width + this.Margin.Right*4), this.Margin.Top);
            gButton.BringToFront();
        }

        private Button CreateTabCloseButton()
        {
            Button pTempCloseButton = new Button();
            // Anchoring top-right keeps the button at the right edge when the tab is resized.
            pTempCloseButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            pTempCloseButton.Width = 20;
            pTempCloseButton.Height = 20;
            pTempCloseButton.Text = "X";
            pTempCloseButton.Click += TempCloseButton_Click;
            return pTempCloseButton;
        }

        private void TempCloseButton_Click(object sender, EventArgs e)
        {
            Dispose();
        }

        public void AddLine(string NewLine)
        {
            // The first line is set without a leading newline so the box never starts with an
            // empty line; later lines are appended after a newline.
            if (gTextBox.Text.Length == 0)
            {
                gTextBox.Text = NewLine;
            }
            else
            {
                gTextBox.Text += Environment.NewLine + NewLine;
            }
        }
    }
}
