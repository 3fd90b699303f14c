using System;
using System.Windows.Forms;

namespace SolreRen.GlobalHotKeys
{
	/// <summary>
	/// A box that takes the next key pressed in it, with Alt, Control and Shift held, as
	/// SelectedHotKey and then raises cbValueChanged. Setting SelectedHotKey from code raises nothing.
	/// </summary>
	public class ShortcutKeySelector : UserControl
	{
		public delegate void NoParms();

		private event NoParms eValueChanged;

		private Label lCaption;
		private TextBox tbHotKey;
		private Constants.stHotKey gSelectedHotKey;

		public ShortcutKeySelector()
		{
			lCaption = new Label();
			lCaption.AutoSize = true;
			lCaption.Location = new System.Drawing.Point(0, 0);
			lCaption.Text = "Press the new hot key in the box:";

			tbHotKey = new TextBox();
			tbHotKey.Location = new System.Drawing.Point(0, 18);
			tbHotKey.Width = 218;
			tbHotKey.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
			tbHotKey.ReadOnly = true;
			// Turns off the box's own shortcuts such as Control + C, so those combinations reach
			// KeyDown like any other key.
			tbHotKey.ShortcutsEnabled = false;
			tbHotKey.KeyDown += new KeyEventHandler(tbHotKey_KeyDown);

			Controls.Add(lCaption);
			Controls.Add(tbHotKey);
			Size = new System.Drawing.Size(218, 46);
		}

		/// <summary>
		/// Assigning replaces every handler already attached, and null removes them all.
		/// </summary>
		public NoParms cbValueChanged
		{
			get { return eValueChanged; }
			set { eValueChanged = value; }
		}

		public Constants.stHotKey SelectedHotKey
		{
			get { return gSelectedHotKey; }
			set
			{
				gSelectedHotKey = value;
				ShowHotKey();
			}
		}

		private void tbHotKey_KeyDown(object sender, KeyEventArgs e)
		{
			// Stops the key from being typed, so the box shows only what ShowHotKey writes.
			e.SuppressKeyPress = true;

			// A modifier alone is no hot key; wait for the key it goes with.
			if (e.KeyCode == Keys.ControlKey || e.KeyCode == Keys.ShiftKey || e.KeyCode == Keys.Menu || e.KeyCode == Keys.LWin || e.KeyCode == Keys.RWin)
				return;

			// The Windows flag is never set here, since KeyEventArgs carries only Alt, Control and
			// Shift. It can only come in through SelectedHotKey.
			Constants.eKeyModifiers Modifier = Constants.eKeyModifiers.None;
			if (e.Alt)
				Modifier |= Constants.eKeyModifiers.Alt;
			if (e.Control)
				Modifier |= Constants.eKeyModifiers.Control;
			if (e.Shift)
				Modifier |= Constants.eKeyModifiers.Shift;

			gSelectedHotKey = new Constants.stHotKey(e.KeyCode, Modifier);
			ShowHotKey();

			if (eValueChanged != null)
				eValueChanged();
		}

		private void ShowHotKey()
		{
			string KeyText = "";
			// Modifiers always show in the order Alt, Control, Shift, Windows, whatever order they
			// were pressed in.
			if ((gSelectedHotKey.Modifier & Constants.eKeyModifiers.Alt) != 0)
				KeyText += "Alt + ";
			if ((gSelectedHotKey.Modifier & Constants.eKeyModifiers.Control) != 0)
				KeyText += "Control + ";
			if ((gSelectedHotKey.Modifier & Constants.eKeyModifiers.Shift) != 0)
				KeyText += "Shift + ";
			if ((gSelectedHotKey.Modifier & Constants.eKeyModifiers.Windows) != 0)
				KeyText += "Windows + ";
			tbHotKey.Text = KeyText + gSelectedHotKey.Key;
		}
	}
}
