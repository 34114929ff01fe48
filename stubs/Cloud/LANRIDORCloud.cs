// Stand-in for the cloud balance sheets service (not the real service; see README).
// The service can't be had: a sheet is read from <sheetId>/<sheetName>.csv under the folder that the
// environment variable LANRIDOR_CLOUD_DIR names. The header row names T's public fields.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

public static class LANRIDORCloud
{
	public const string FolderVariable = "LANRIDOR_CLOUD_DIR";

	// The sheet's rows, or null when there is no such sheet.
	public static T[] ReadSheet<T>(string sheetId, string sheetName) where T : new()
	{
		string folder = Environment.GetEnvironmentVariable(FolderVariable);
		if (string.IsNullOrEmpty(folder) || sheetId == null || sheetName == null)
			return null;
		string path = Path.Combine(folder, sheetId, sheetName + ".csv");
		if (!File.Exists(path))
			return null;

		var lines = new List<string>(File.ReadAllLines(path));
		lines.RemoveAll(string.IsNullOrWhiteSpace);
		if (lines.Count == 0)
			return new T[0];
		string[] header = SplitLine(lines[0]);
		var fields = new FieldInfo[header.Length];
		for (int c = 0; c < header.Length; c++)
			fields[c] = typeof(T).GetField(header[c].Trim(), BindingFlags.Public | BindingFlags.Instance);

		var rows = new T[lines.Count - 1];
		for (int r = 1; r < lines.Count; r++)
		{
			string[] cells = SplitLine(lines[r]);
			T row = new T();
			for (int c = 0; c < fields.Length && c < cells.Length; c++)
				if (fields[c] != null && cells[c].Length > 0)
					fields[c].SetValue(row, Parse(cells[c], fields[c].FieldType));
			rows[r - 1] = row;
		}
		return rows;
	}

	static object Parse(string text, Type type)
	{
		if (type == typeof(string))
			return text;
		text = text.Trim();
		if (type == typeof(bool))
			return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
		if (type.IsEnum)
			return Enum.Parse(type, text, true);
		return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	// Splits one CSV line on commas; a quoted cell may hold commas and doubled quotes.
	static string[] SplitLine(string line)
	{
		var cells = new List<string>();
		var cell = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < line.Length; i++)
		{
			char ch = line[i];
			if (quoted && ch == '"' && i + 1 < line.Length && line[i + 1] == '"')
			{
				cell.Append('"');
				i++;
			}
			else if (ch == '"')
				quoted = !quoted;
			else if (ch == ',' && !quoted)
			{
				cells.Add(cell.ToString());
				cell.Clear();
			}
			else
				cell.Append(ch);
		}
		cells.Add(cell.ToString());
		return cells.ToArray();
	}
}
