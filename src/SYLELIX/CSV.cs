using System.Collections.Generic;
using UnityEngine;

namespace SYLELIX
{
	/// <summary>
	/// Reads comma-separated tables from Resources. Quoted fields may hold commas, line breaks and
	/// doubled quotes.
	/// </summary>
	public static class CSV
	{
		/// <summary>
		/// One data line; values are read by column header.
		/// </summary>
		public class Row
		{
			readonly Dictionary<string, string> values = new Dictionary<string, string>();

			internal Row(List<string> header, List<string> fields)
			{
				for (int i = 0; i < header.Count && i < fields.Count; i++)
					values[header[i]] = fields[i];
			}

			/// <summary>
			/// The value in that column; null when the row has no such column.
			/// </summary>
			public string Get(string column)
			{
				string value;
				return values.TryGetValue(column, out value) ? value : null;
			}
		}

		/// <summary>
		/// The rows after line headerRow of the TextAsset resourceName, whose fields name the
		/// columns; blank lines are skipped. Null when the resource is missing.
		/// </summary>
		public static Row[] ImportResources(string resourceName, int headerRow)
		{
			var asset = Resources.Load<TextAsset>(resourceName);
			if (asset == null) return null;
			var lines = Parse(asset.text);
			var rows = new List<Row>();
			for (int i = headerRow + 1; i < lines.Count; i++)
				if (lines[i].Exists(o => o.Length > 0))
					rows.Add(new Row(lines[headerRow], lines[i]));
			return rows.ToArray();
		}

		static List<List<string>> Parse(string text)
		{
			var lines = new List<List<string>> { new List<string>() };
			var field = new System.Text.StringBuilder();
			bool quoted = false;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (quoted)
				{
					if (c != '"') field.Append(c);
					else if (i + 1 < text.Length && text[i + 1] == '"') field.Append(text[++i]);
					else quoted = false;
				}
				else if (c == '"') quoted = true;
				else if (c == ',') { lines[lines.Count - 1].Add(field.ToString().Trim()); field.Clear(); }
				else if (c == '\n')
				{
					lines[lines.Count - 1].Add(field.ToString().Trim());
					field.Clear();
					lines.Add(new List<string>());
				}
				else if (c != '\r') field.Append(c);
			}
			lines[lines.Count - 1].Add(field.ToString().Trim());
			return lines;
		}
	}
}
