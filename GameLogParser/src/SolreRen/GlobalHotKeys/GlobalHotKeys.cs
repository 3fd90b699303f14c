/*
 * Registers system-wide hot keys against this control's window handle and calls a delegate when
 * one is pressed. RegisterHotKey asks the Win32 RegisterHotKey function for the key combination
 * under a fresh id. If the system refuses, it shows a message box and returns false; otherwise it
 * records the id, key and callback in a list. WndProc matches the id carried in a WM_HOTKEY
 * message against that list and fires the matching callbacks. Unregistering by key finds the
 * entry, drops it and releases its id, and Dispose and the finalizer release every id still
 * listed.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Collections.Generic;

namespace SolreRen.GlobalHotKeys
{
	//   A class that manages registration and
	//   notification for global hot keys.
	public class GlobalHotkeys : Control
	{
		#region Variabler.

		/// <summary>
		/// One registration. Because it is a struct, gList holds copies, so every field is set
		/// before the record is added.
		/// </summary>
		public struct stHotKeysGlobals
		{
			public int ID;
			public event NoParms CallBack;
			public Constants.stHotKey HotKey;

			public void FireEvent()
			{
				CallBack();
			}
		}

		public delegate void NoParms();

		private List<stHotKeysGlobals> gList;

		/// <summary>
		/// Id for the next successful registration; it starts at 1 and only grows, so ids are not
		/// reused within one instance.
		/// </summary>
		private int gLastHotKeyId;
		/// <summary>
		/// Every register and unregister call uses this one handle, captured on the first
		/// registration.
		/// </summary>
		private IntPtr gFormHandle;

		private const int WM_HOTKEY = 0x312;

		#endregion Variabler.

		#region Constructurs.

		public GlobalHotkeys()
		{
			gLastHotKeyId = 1;
			gList = new List<stHotKeysGlobals>();
			gFormHandle = IntPtr.Zero;
		}

		~GlobalHotkeys()
		{
			for (int i = 0; i < gList.Count; i++)
			{
				UnregisterHotKey(gFormHandle, gList[i].ID);
			}
			gList.Clear();
		}

		protected override void Dispose( bool disposing )
		{
			for (int i = 0; i < gList.Count; i++)
			{
				UnregisterHotKey(gFormHandle, gList[i].ID);
			}
			gList.Clear();

			base.Dispose( disposing );
		}

		#endregion Constructurs.

		#region Functions

		public bool RegisterHotKey(Keys Key, Constants.eKeyModifiers Modifier, NoParms CallbackFunction)
		{
			Constants.stHotKey NewHotKey = new Constants.stHotKey();
			NewHotKey.Key = Key;
			NewHotKey.Modifier = Modifier;
			return RegisterHotKey(NewHotKey, CallbackFunction);
		}

		public bool RegisterHotKey(Constants.stHotKey HotKey, NoParms CallbackFunction)
		{
			// Reading Handle creates the window if it does not exist yet; WM_HOTKEY messages for
			// these ids are delivered to it.
			if (gFormHandle == IntPtr.Zero)
			{
				gFormHandle = Handle;
			}

			// On failure gLastHotKeyId is left unchanged, so the next attempt reuses the same id.
			bool Result = RegisterHotKey(gFormHandle, gLastHotKeyId, HotKey.Modifier, HotKey.Key);

			if (Result == false)
			{
				string ModifierStr = GetHotkeyString(HotKey);
				string Caption = "Failed to register hot key";
				string Text;

				if (ModifierStr.Length == 0)
				{
					Text = "Registering the hotkey with the combination " + HotKey.Key.ToString() + " please try another combination";
				}
				else
				{
					Text = "Registering the hotkey with the combination " + HotKey.Key.ToString() + " with the modifier " + ModifierStr + " please try another combination";
				}

				MessageBox.Show(Text, Caption);

				return false;
			}
			else
			{
				stHotKeysGlobals NewList = new stHotKeysGlobals();
				NewList.ID = gLastHotKeyId;
				// The callback is subscribed on the local copy before that copy is stored in the
				// list.
				NewList.CallBack += CallbackFunction;
				NewList.HotKey = HotKey;

				gList.Add(NewList);

				gLastHotKeyId++;
			}

			return Result;
		}

		public void UnregisterHotKey(Constants.eKeyModifiers Modifier, Keys Key)
		{
			Constants.stHotKey NewHotKey = new Constants.stHotKey();
			NewHotKey.Key = Key;
			NewHotKey.Modifier = Modifier;
			UnregisterHotKey(NewHotKey);
		}

		public void UnregisterHotKey(Constants.stHotKey HotKey)
		{
			// An unregistered combination returns without doing anything; only the first matching
			// entry is removed.
			int Index = GetHotKeyIndex(HotKey);
			if (Index == -1)
			{
				return;
			}

			int Id = gList[Index].ID;
			gList.RemoveAt(Index);
			UnregisterHotKey(gFormHandle, Id);
		}

		/// <summary>
		/// Each set flag adds a leading space, so Control plus Shift gives " Control Shift", and no
		/// flags gives an empty string.
		/// </summary>
		private string GetHotkeyString(Constants.stHotKey HotKey)
		{
			string ModifierStr = "";
			if ((HotKey.Modifier & Constants.eKeyModifiers.Control) == Constants.eKeyModifiers.Control)
			{
				ModifierStr += " Control";
			}

			if ((HotKey.Modifier & Constants.eKeyModifiers.Alt) == Constants.eKeyModifiers.Alt)
			{
				ModifierStr += " Alt";
			}

			if ((HotKey.Modifier & Constants.eKeyModifiers.Shift) == Constants.eKeyModifiers.Shift)
			{
				ModifierStr += " Shift";
			}

			if ((HotKey.Modifier & Constants.eKeyModifiers.Windows) == Constants.eKeyModifiers.Windows)
			{
				ModifierStr += " Windows";
			}

			return ModifierStr;
		}

		#endregion Functions

		#region DllImports.
		
		[DllImport("user32.dll", SetLastError = true)]
		public static extern bool RegisterHotKey(IntPtr hWnd, int id, Constants.eKeyModifiers fsModifiers, Keys vk);

		[DllImport("user32.dll", SetLastError = true)]
		public static extern bool UnregisterHotKey(IntPtr hWnd, int id);

		#endregion DllImports.

		#region Pure events.

		/// <summary>
		/// Every entry whose id matches fires, and the message is still passed on to the base
		/// handler.
		/// </summary>
		protected override void WndProc(ref Message msg)
		{
			int MsgId = msg.Msg;

			if (MsgId == WM_HOTKEY)
			{
				for (int i = 0; i < gList.Count; i++)
				{
					// For WM_HOTKEY, wParam holds the id that was passed when the key was
					// registered.
					if (gList[i].ID == (int)msg.WParam)
					{
						gList[i].FireEvent();
					}
				}
			}

			base.WndProc(ref msg);
		}

		#endregion Pure events.

		#region Private functions.
		/// <summary>
		/// Returns the index of the first entry whose stHotKey equals HotKey, or -1.
		/// </summary>
		private int GetHotKeyIndex(Constants.stHotKey HotKey)
		{
			for (int i = 0; i < gList.Count; i++)
			{
				if (gList[i].HotKey == HotKey)
				{
					return i;
				}
			}
			return -1;
		}

		#endregion Private functions.
	}
}
