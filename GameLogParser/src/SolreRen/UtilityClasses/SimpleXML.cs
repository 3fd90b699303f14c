/*
 * Holds a list of records, each an ordered list of name/value pairs, and converts them to and from
 * text in which each line is one record of name="value" pairs. FromString splits the text into
 * lines, adds a record per line, scans each line for a name, an equals sign and a quoted value,
 * and stores every pair through SetItemString. ToString writes the records back with CRLF line
 * ends. Newlines and quotes inside values are swapped for control characters so a value fits on
 * one line and between quotes, and GetItemString swaps them back. Lookups compare a cached name
 * hash first, then the name itself.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SolreRen.UtilityClasses
{
	public class SimpleXML : IDisposable
	{
		#region Variables.

		private struct stSXMLItem
		{
			public string Name;
			public string Text;
			/// <summary>
			/// String hash of the trimmed Name; it is compared before the full name so most string
			/// comparisons are skipped.
			/// </summary>
			public int NameHash;
		}

		private struct stSXMLLine
		{
			public List<stSXMLItem> Items;
		}

		/// <summary>
		/// Returned by GetItemString for a missing line or item: an empty string by default, or
		/// null when AllowNullReturn is true.
		/// </summary>
		private string gReturnFailedString;
		private char gSplitterChar;
		private char gFakeNewLineChar;
		private char gFakeQuoteChar;
		private bool gAllowNullReturn;
		private List<stSXMLLine> gContentList;

		#endregion Variables.

		#region Constructors.

		public SimpleXML()
		{
			gSplitterChar = '\n';
			// A form feed replaces each newline inside a stored value.
			gFakeNewLineChar = (char)0xc;
			// Quotes inside values are swapped the same way, so a value never ends early.
			gFakeQuoteChar = (char)0xb;

			gReturnFailedString = "";
			gAllowNullReturn = false;
			gContentList = new List<stSXMLLine>();
		}

		#endregion Constructors.

		#region Properties.
		public char SplitterChar
		{
			get { return gSplitterChar; }
		}

		public int Count
		{
			get { return gContentList.Count; }
		}

		public bool AllowNullReturn
		{
			get { return gAllowNullReturn; }
			set
			{
				gAllowNullReturn = value;

				if (gAllowNullReturn == true)
				{
					gReturnFailedString = null;
				}
				else
				{
					gReturnFailedString = "";
				}
			}
		}
		#endregion Properties.

		#region Functions

		public void Dispose()
		{
			gContentList.Clear();
			gContentList.TrimExcess();
			gContentList = null;
		}

		public void FromString(string RawContent)
		{
			if (gSplitterChar == '\n')
			{
				// With the newline splitter, carriage returns are removed first, so CRLF text
				// splits cleanly and no CR ends up in a name or value.
				RawContent = RawContent.Replace("\r", "");
			}

			string[] Lines = RawContent.Split(gSplitterChar);

			for (int i = 0; i < Lines.Length; i++)
			{
				// Every line gets a record, except an empty last line left by a trailing newline,
				// so line numbers match the raw text.
				if (i < Lines.Length - 1 || Lines[i].Length > 0)
				{
					int LineNumber = AddLine();

					int Pos = 0;

					while (true)
					{
						int EqualPos = Lines[i].IndexOf('=', Pos);

						// A missing '=' or a missing quote ends the scan of this line, and pairs
						// already found are kept.
						if (EqualPos == -1)
						{
							break;
						}

						// The name runs from the end of the previous value to the '=', so in a="1"
						// b="2" the second name is " b"; it is trimmed when first stored.
						string Command = Lines[i].Substring(Pos, EqualPos - Pos);

						int TabPos = Lines[i].IndexOf('"', EqualPos);
						if (TabPos == -1)
						{
							break;
						}

						TabPos = TabPos + 1;
						int TabEnd = Lines[i].IndexOf('"', TabPos + 1);
						if (TabEnd == -1)
						{
							break;
						}

						// In a="1" the value runs from just after the opening quote to the next
						// quote, giving 1, and the scan resumes just past the closing quote.
						string CommandData = Lines[i].Substring(TabPos, TabEnd - TabPos);
						Pos = TabEnd + 1;

						SetItemString(LineNumber, Command, CommandData);
					}
				}
			}
		}

		public override string ToString()
		{
			StringBuilder Builder = new StringBuilder();

			foreach (stSXMLLine iLine in gContentList)
			{
				for (int j = 0; j < iLine.Items.Count; j++)
				{
					// Pairs are written back to back, e.g. a="1"b="2", which FromString still
					// splits because each name runs from the previous closing quote to '='. Values
					// stay in their substituted form.
					Builder.Append(iLine.Items[j].Name + "=\"" + iLine.Items[j].Text + "\"");
				}
				Builder.Append("\r\n");
			}

			return Builder.ToString();
		}

		public string GetItemString(int LineNumber, string ItemName)
		{
			if (LineNumber >= gContentList.Count)
			{
				return gReturnFailedString;
			}

			int HashCode = ItemName.GetHashCode();

			for (int i = 0; i < gContentList[LineNumber].Items.Count; i++)
			{
				if (gContentList[LineNumber].Items[i].NameHash == HashCode && gContentList[LineNumber].Items[i].Name == ItemName)
				{
					// Newlines and quotes are restored from the substitute characters before the
					// value is returned.
					return gContentList[LineNumber].Items[i].Text.Replace(gFakeNewLineChar, '\n').Replace(gFakeQuoteChar, '"');
				}
			}

			return gReturnFailedString;
		}

		public void SetItemString(int LineNumber, string ItemName, string ItemText)
		{
			if (LineNumber >= gContentList.Count)
			{
				return;
			}

			// Null or empty values are never stored, so they read back as the failure value, and
			// setting an existing item to empty leaves its old text.
			if (String.IsNullOrEmpty(ItemText))
			{
				return;
			}

			// A carriage return becomes a space instead of being dropped, so "a\r\nb" is stored as
			// "a " plus a form feed plus "b", and reads back as "a \nb".
			ItemText = ItemText.Replace('\r', ' ');
			ItemText = ItemText.Replace('\n', gFakeNewLineChar);
			ItemText = ItemText.Replace('"', gFakeQuoteChar);

			int HashCode = ItemName.GetHashCode();

			for (int i = 0; i < gContentList[LineNumber].Items.Count; i++)
			{
				if (gContentList[LineNumber].Items[i].NameHash == HashCode && gContentList[LineNumber].Items[i].Name == ItemName)
				{
					// Items holds structs, so the entry is copied out, changed and written back;
					// changing the copy alone would leave the list unchanged.
					stSXMLItem SXMLLine = gContentList[LineNumber].Items[i];
					SXMLLine.Text = ItemText;
					gContentList[LineNumber].Items[i] = SXMLLine;
					return;
				}
			}

			// Doesnt exists so add it.

			stSXMLItem NewSXMLLine = new stSXMLItem();

			NewSXMLLine.Name = ItemName.Trim();
			NewSXMLLine.Text = ItemText;
			NewSXMLLine.NameHash = NewSXMLLine.Name.GetHashCode();

			gContentList[LineNumber].Items.Add(NewSXMLLine);
		}

		/// <summary>
		/// Returns the new record's index, which is the LineNumber that SetItemString and
		/// GetItemString expect.
		/// </summary>
		public int AddLine()
		{
			stSXMLLine Line = new stSXMLLine();
			Line.Items = new List<stSXMLItem>();
			gContentList.Add(Line);

			return gContentList.Count - 1;
		}

		/// <summary>
		/// Removes only the first item with that name; unknown names are ignored.
		/// </summary>
		private void RemoveItem(int LineNumber, string ItemName)
		{
			int HashCode = ItemName.GetHashCode();

			for (int i = 0; i < gContentList[LineNumber].Items.Count; i++)
			{
				if (gContentList[LineNumber].Items[i].NameHash == HashCode && gContentList[LineNumber].Items[i].Name == ItemName)
				{
					gContentList[LineNumber].Items.RemoveAt(i);
					return;
				}
			}
		}

		#endregion Functions
	}
}
