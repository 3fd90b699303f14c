/*
 * Orders DataGridView rows by comparing the text of each row's second cell (index 1) as strings.
 * When a descending order was requested, the result is negated.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GameLogParser;
using GameLogParser.LogUtilities;
using GuildStats_Shared_All;
using SolreRen.UtilityClasses;

namespace VeldeDor.Entity
{
	class DataGridEntityListSorter : System.Collections.IComparer
	{
		/// <summary>
		/// This field is static, so every sorter shares it. The constructor changes it only for
		/// Ascending or Descending, so SortOrder.None keeps whatever value the previous sorter set.
		/// </summary>
		static int sortOrderModifier = 1;

		public DataGridEntityListSorter(SortOrder sortOrder)
		{
			if (sortOrder == SortOrder.Descending)
				sortOrderModifier = -1;
			else if (sortOrder == SortOrder.Ascending)
				sortOrderModifier = 1;
		}

		//Used for Reference Types...
		public int Compare(Object x, Object y)
		{
			int returnVal;

			DataGridViewRow row1 = (DataGridViewRow)x;
			DataGridViewRow row2 = (DataGridViewRow)y;


			returnVal = string.Compare(row1.Cells[1].Value.ToString(),
				row2.Cells[1].Value.ToString());

			return (returnVal * sortOrderModifier);
		}
	}

}
