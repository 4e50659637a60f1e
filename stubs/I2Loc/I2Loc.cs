// Stand-in for the I2 Localization plugin (namespace I2.Loc): the current language, term lookups
// (no term table ships, so a term has no translation) and its CSV reader, which parses for real:
// quoted cells with separators, doubled quotes and line breaks, a leading BOM, blank lines skipped.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		private static readonly Dictionary<string, Dictionary<string, string>> s_Terms = new Dictionary<string, Dictionary<string, string>>();

		public static string CurrentLanguage { get; set; } = "English";

		/// <summary>The term's text in the current language, or null when no source holds it.</summary>
		public static string GetTranslation(string Term)
		{
			if (Term != null && s_Terms.TryGetValue(CurrentLanguage, out Dictionary<string, string> terms) && terms.TryGetValue(Term, out string text))
				return text;
			return null;
		}
	}

	public static class LocalizationReader
	{
		public static List<string[]> ReadCSV(string Text, char Separator = ',')
		{
			var rows = new List<string[]>();
			var row = new List<string>();
			var cell = new StringBuilder();
			bool quoted = false;
			string text = (Text ?? string.Empty).TrimStart('\uFEFF');
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (quoted)
				{
					if (c != '"') cell.Append(c);
					else if (i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); i++; }
					else quoted = false;
				}
				else if (c == '"') quoted = true;
				else if (c == Separator) { row.Add(cell.ToString()); cell.Clear(); }
				else if (c == '\n' || c == '\r')
				{
					if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
					EndRow(rows, row, cell);
				}
				else cell.Append(c);
			}
			EndRow(rows, row, cell);
			return rows;
		}

		private static void EndRow(List<string[]> rows, List<string> row, StringBuilder cell)
		{
			row.Add(cell.ToString());
			cell.Clear();
			if (row.Count > 1 || row[0].Length > 0) rows.Add(row.ToArray());
			row.Clear();
		}
	}

	/// <summary>The plugin's resource holder the game adds at start; the game uses none of its members.</summary>
	public class ResourceManager : MonoBehaviour { }
}
