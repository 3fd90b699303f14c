/*
 * Keeps a list of lines, each an ordered list of named text items, and turns it to and from a flat
 * text form where each line is its items written back to back as Name="Text" and ended by CRLF.
 * FromString stores each parsed pair through SetItemString, so parsed and set text share one
 * escaping. Lookups compare the cached name hash first and then the name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace AppErrorReport {
	public class SimpleXML : IDisposable {
		struct stSXMLItem {
			public string Name;
			public int NameHash;
			public string Text;
		}
		struct stSXMLLine {
			public List<stSXMLItem> Items;
		}
		/// <summary>
		/// Returned by GetItemString when the line or item is missing; AllowNullReturn switches it
		/// between "" and null.
		/// </summary>
		string gReturnFailedString = "";
		List<stSXMLLine> gContentList = new List<stSXMLLine>();
		char gSplitterChar = '\n';
		char gFakeNewLineChar = (char)0x000C;
		char gFakeQuoteChar = (char)0x000B;
		bool gAllowNullReturn;

		public char SplitterChar {
			get {
				return gSplitterChar;
			}
		}

		public int Count {
			get {
				return gContentList.Count;
			}
		}

		public bool AllowNullReturn {
			get {
				return gAllowNullReturn;
			}
			set {
				gAllowNullReturn = value;
				if (gAllowNullReturn) {
					gReturnFailedString = null;
				}
				else {
					gReturnFailedString = "";
				}
			}
		}

		public void Dispose() {
			gContentList.Clear();
			gContentList.TrimExcess();
			gContentList = null;
		}

		public void FromString(string RawContent) {
			if (gSplitterChar == '\n') {
				RawContent = RawContent.Replace("\r", "");
			}
			string[] Lines = RawContent.Split(gSplitterChar);
			for (int i = 0; i < Lines.Length; i++) {
				// Lines of five characters or fewer, such as the empty piece after a trailing
				// CRLF, add no line.
				if (Lines[i].Length <= 5) {
					continue;
				}
				int LineNumber = AddLine();
				int CurIndex = 0;
				while (true) {
					// Example: for A="1"B="2" the name runs from CurIndex to '=' ("A"), the value
					// lies between the next two quotes ("1"), and CurIndex moves to 5, so the next
					// pass reads B and "2".
					int Eq = Lines[i].IndexOf('=', CurIndex);
					if (Eq == -1) {
						break;
					}
					string TmpName = Lines[i].Substring(CurIndex, Eq - CurIndex);
					Eq = Lines[i].IndexOf('"', Eq);
					if (Eq == -1) {
						break;
					}
					Eq++;
					int SecondLast = Lines[i].IndexOf('"', Eq);
					if (SecondLast == -1) {
						break;
					}
					string TmpText = Lines[i].Substring(Eq, SecondLast - Eq);

					CurIndex = SecondLast + 1;
					SetItemString(LineNumber, TmpName, TmpText);
				}
			}
		}

		public override string ToString() {
			var OutPut = new StringBuilder();
			foreach (stSXMLLine SL in gContentList) {
				for (int i = 0; i < SL.Items.Count; i++) {
					OutPut.Append(SL.Items[i].Name + "=\"" + SL.Items[i].Text + "\"");
				}
				OutPut.Append("\r\n");
			}
			return OutPut.ToString();
		}

		public string GetItemString(int LineNumber, string ItemName) {
			if (LineNumber >= gContentList.Count) {
				return gReturnFailedString;
			}
			int Hash = ItemName.GetHashCode();
			for (int i = 0; i < gContentList[LineNumber].Items.Count; i++) {
				if (gContentList[LineNumber].Items[i].NameHash == Hash && gContentList[LineNumber].Items[i].Name == ItemName) {
					return gContentList[LineNumber].Items[i].Text.Replace(gFakeNewLineChar, '\n').Replace(gFakeQuoteChar, '"');
				}
			}
			return gReturnFailedString;
		}

		public void SetItemString(int LineNumber, string ItemName, string ItemText) {
			// A line must first exist through AddLine; a higher number is ignored without error.
			if (LineNumber >= gContentList.Count) {
				return;
			}
			// '\r' turns into a space and is not restored by GetItemString.
			ItemText = ItemText.Replace('\r', ' ');
			ItemText = ItemText.Replace('\n', gFakeNewLineChar);
			ItemText = ItemText.Replace('"', gFakeQuoteChar);
			int Hash = ItemName.GetHashCode();
			int i;
			for (i = 0; i < gContentList[LineNumber].Items.Count; i++) {
				if (gContentList[LineNumber].Items[i].NameHash != Hash || gContentList[LineNumber].Items[i].Name != ItemName)
				{
					continue;
				}
				// stSXMLItem is a struct, so the list holds copies and the changed copy has to be
				// written back.
				stSXMLItem Item = gContentList[LineNumber].Items[i];
				Item.Text = ItemText;
				gContentList[LineNumber].Items[i] = Item;
				return;
			}
			stSXMLItem NewItem = new stSXMLItem();
			NewItem.Name = ItemName.Trim();
			NewItem.Text = ItemText;
			NewItem.NameHash = NewItem.Name.GetHashCode();
			gContentList[LineNumber].Items.Add(NewItem);
		}

		public int AddLine() {
			stSXMLLine Line = new stSXMLLine();
			Line.Items = new List<stSXMLItem>();
			gContentList.Add(Line);
			return (gContentList.Count - 1);
		}

		void RemoveItem(int LineNumber, string ItemName) {
			int Hash = ItemName.GetHashCode();
			for (int i = 0; i < gContentList[LineNumber].Items.Count; i++) {
				if (gContentList[LineNumber].Items[i].NameHash == Hash && gContentList[LineNumber].Items[i].Name == ItemName) {
					gContentList[LineNumber].Items.RemoveAt(i);
					return;
				}
			}
		}

	}
}
