using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace SYLELIX
{
	/// <summary>
	/// Typed values and lists in PlayerPrefs. Numbers, bools, strings and enums are stored as
	/// invariant text; lists go through JsonHelper.
	/// </summary>
	public static class Saver
	{
		/// <summary>
		/// default(T) when the key is missing or unreadable.
		/// </summary>
		public static T Get<T>(string key)
		{
			if (!PlayerPrefs.HasKey(key)) return default(T);
			return PlayerPrefs.GetString(key).Parse<T>();
		}

		public static void Set<T>(string key, T value)
		{
			PlayerPrefs.SetString(key, Write(value));
		}

		public static void SetList<T>(string key, List<T> list)
		{
			PlayerPrefs.SetString(key, JsonHelper.ToJson(list.ToArray()));
		}

		/// <summary>
		/// Fills list from the save: saved entries replace the ones at the same index, extra ones
		/// are added; entries beyond the save keep their values. Nothing changes when the key is missing.
		/// </summary>
		public static void GetList<T>(string key, List<T> list)
		{
			if (!PlayerPrefs.HasKey(key)) return;
			var saved = JsonHelper.FromJson<T>(PlayerPrefs.GetString(key));
			if (saved == null) return;
			for (int i = 0; i < saved.Length; i++)
			{
				if (i < list.Count) list[i] = saved[i];
				else list.Add(saved[i]);
			}
		}

		public static void Delete(string key)
		{
			PlayerPrefs.DeleteKey(key);
		}

		/// <summary>Numbers, bools, strings and enums as invariant text.</summary>
		internal static string Write(object value)
		{
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		internal static bool IsPlain(Type t)
		{
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal);
		}
	}
}
