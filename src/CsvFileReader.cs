/*
 * Walks the asset text one character at a time and keeps a quote flag, so separators and line
 * breaks inside quotes stay part of the field; a missing resource leaves the text empty and
 * parsing then yields no rows.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace ReadWriteCsv
{
	/// <summary>
	/// Reads a CSV text asset from Resources (by its resource name) into rows of fields. A field
	/// may be quoted ("a, b"), with "" for a quote inside it. Blank lines are skipped.
	/// </summary>
	public class CsvFileReader
	{
		private string mText;

		public CsvFileReader(string pResourceName)
		{
			TextAsset aAsset = Resources.Load(pResourceName) as TextAsset;
			mText = (aAsset != null) ? aAsset.text : string.Empty;
			if (aAsset == null)
			{
				GenLog.LogWarning("CsvFileReader: resource {0} not found", pResourceName);
			}
		}

		public List<List<string>> ParseCSV(char pSeparator)
		{
			List<List<string>> aRows = new List<List<string>>();
			List<string> aRow = new List<string>();
			StringBuilder aField = new StringBuilder();
			bool aQuoted = false;
			// Set by a separator or an opening quote, so a line such as "," or "" still counts as
			// a row while an empty line does not.
			bool aRowHasText = false;

			for (int lIx = 0; lIx < mText.Length; lIx++)
			{
				char lC = mText[lIx];
				if (aQuoted)
				{
					// A doubled quote inside quotes is one literal quote: "a""b" gives a"b.
					if (lC == '"' && lIx + 1 < mText.Length && mText[lIx + 1] == '"')
					{
						aField.Append('"');
						lIx++;
					}
					else if (lC == '"')
					{
						aQuoted = false;
					}
					else
					{
						aField.Append(lC);
					}
				}
				else if (lC == '"')
				{
					aQuoted = true;
					aRowHasText = true;
				}
				else if (lC == pSeparator)
				{
					aRow.Add(aField.ToString());
					aField.Length = 0;
					aRowHasText = true;
				}
				else if (lC == '\n' || lC == '\r')
				{
					// For "\r\n" the row ends at '\r'; the '\n' then finds nothing pending and
					// adds no row.
					if (aRowHasText || aField.Length > 0)
					{
						aRow.Add(aField.ToString());
						aRows.Add(aRow);
					}
					aRow = new List<string>();
					aField.Length = 0;
					aRowHasText = false;
				}
				else
				{
					aField.Append(lC);
				}
			}
			// Keeps a last line that has no line break after it.
			if (aRowHasText || aField.Length > 0)
			{
				aRow.Add(aField.ToString());
				aRows.Add(aRow);
			}
			return aRows;
		}
	}
}
