using System.Collections.Generic;

/// <summary>
/// CSV helpers.
/// </summary>
public static class ROHelper
{
	/// <summary>
	/// Turns parsed CSV rows into one dictionary per data row, keyed by the header row (row 0). A
	/// short row gets "" for its missing columns.
	/// </summary>
	public static List<Dictionary<string, string>> ConvertCsvListToDictWithAttributes(List<string[]> rows)
	{
		List<Dictionary<string, string>> result = new List<Dictionary<string, string>>();
		if (rows == null || rows.Count == 0)
		{
			return result;
		}
		string[] header = rows[0];
		for (int i = 1; i < rows.Count; i++)
		{
			Dictionary<string, string> dict = new Dictionary<string, string>();
			for (int j = 0; j < header.Length; j++)
			{
				dict[header[j].Trim()] = j < rows[i].Length ? rows[i][j] : string.Empty;
			}
			result.Add(dict);
		}
		return result;
	}
}
