using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace SYLELIX
{
	/// <summary>
	/// General helpers for components, transforms, lists and values. Most are extension methods
	/// that are also called in the static form.
	/// </summary>
	public static class Util
	{
		// ****************** COMPONENTS

		public static T GetOrAddComponent<T>(this GameObject go) where T : Component
		{
			var c = go.GetComponent<T>();
			return c != null ? c : go.AddComponent<T>();
		}

		public static T GetOrAddComponent<T>(this Component c) where T : Component
		{
			return c.gameObject.GetOrAddComponent<T>();
		}

		/// <summary>
		/// Only called when the caller's field is still empty; an existing component is reused.
		/// </summary>
		public static T PYAddComponent<T>(this GameObject go) where T : Component
		{
			return go.GetOrAddComponent<T>();
		}

		/// <summary>
		/// Finds the child called name (default: the type name) or creates it, then gets or adds T on
		/// it. Under a RectTransform the new child gets one too.
		/// </summary>
		public static T GetOrAddComponentAsChild<T>(this GameObject go, string name = null) where T : Component
		{
			name = name ?? typeof(T).Name;
			var child = go.transform.Find(name);
			if (child == null)
			{
				child = (go.transform is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name)).transform;
				child.ReparentAndReset(go.transform);
			}
			return child.GetOrAddComponent<T>();
		}

		/// <summary>
		/// Instantiates the prefab's object under parent and returns its T.
		/// </summary>
		public static T Clone<T>(this Component prefab, Transform parent) where T : Component
		{
			return Object.Instantiate(prefab.gameObject, parent).GetComponent<T>();
		}

		/// <summary>
		/// Sets the sprite and keeps the rect's height, giving it the sprite's width to height ratio.
		/// </summary>
		public static void SetSpriteMatchingAspect(this Image image, Sprite sprite)
		{
			image.sprite = sprite;
			if (sprite == null || sprite.bounds.size.y <= 0) return;
			var size = image.rectTransform.sizeDelta;
			image.rectTransform.sizeDelta = new Vector2(size.y * sprite.bounds.size.x / sprite.bounds.size.y, size.y);
		}

		// ****************** TRANSFORMS

		/// <summary>
		/// Parents child under parent with a zero local position and rotation and a unit scale.
		/// </summary>
		public static void ReparentAndReset(this Transform child, Transform parent)
		{
			child.SetParent(parent);
			child.localPosition = Vector3.zero;
			child.localEulerAngles = Vector3.zero;
			child.localScale = Vector3.one;
		}

		/// <summary>
		/// Copies source's world position and rotation and its local scale onto target.
		/// </summary>
		public static void Copy(this Transform target, Transform source)
		{
			target.position = source.position;
			target.eulerAngles = source.eulerAngles;
			target.localScale = source.localScale;
		}

		public static void SetScaleX(this Transform t, float x)
		{
			var s = t.localScale;
			s.x = x;
			t.localScale = s;
		}

		/// <summary>
		/// Every descendant, depth first, without t itself.
		/// </summary>
		public static IEnumerable<Transform> GetChildrenRecursive(this Transform t)
		{
			foreach (var child in t.GetChildren())
			{
				yield return child;
				foreach (var c in child.GetChildrenRecursive())
					yield return c;
			}
		}

		// ****************** LISTS

		public static T First<T>(List<T> list)
		{
			return list != null && list.Count > 0 ? list[0] : default(T);
		}

		public static T Last<T>(IList<T> list)
		{
			return list != null && list.Count > 0 ? list[list.Count - 1] : default(T);
		}

		public static List<T> Append<T>(List<T> a, List<T> b)
		{
			return a.Concat(b).ToList();
		}

		public static T RemoveFirst<T>(this List<T> list)
		{
			if (list.Count == 0) return default(T);
			var item = list[0];
			list.RemoveAt(0);
			return item;
		}

		public static T RemoveLast<T>(this List<T> list)
		{
			if (list.Count == 0) return default(T);
			var item = list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
			return item;
		}

		public static void AddDistinct<T>(this List<T> list, T item)
		{
			if (!list.Contains(item)) list.Add(item);
		}

		/// <summary>
		/// Drops entries that are null or destroyed.
		/// </summary>
		public static void RemoveDestroyedObjects<T>(this List<T> list) where T : Object
		{
			list.RemoveAll(o => o == null);
		}

		public static bool HasIndex<T>(this IList<T> list, int index)
		{
			return list != null && index >= 0 && index < list.Count;
		}

		/// <summary>
		/// Safe indexer: default when the index is out of range.
		/// </summary>
		public static T Get<T>(this IList<T> list, int index)
		{
			return list.HasIndex(index) ? list[index] : default(T);
		}

		/// <summary>
		/// Default when the key is null or missing.
		/// </summary>
		public static TV Get<TK, TV>(this Dictionary<TK, TV> dictionary, TK key)
		{
			TV value;
			return key != null && dictionary.TryGetValue(key, out value) ? value : default(TV);
		}

		/// <summary>
		/// Moves item to index 0; a null or absent item changes nothing.
		/// </summary>
		public static void SetAsFirst<T>(this List<T> list, T item)
		{
			if (item == null || !list.Remove(item)) return;
			list.Insert(0, item);
		}

		public static IEnumerable<T> SafeTake<T>(this IEnumerable<T> source, int count)
		{
			return source == null ? Enumerable.Empty<T>() : source.Take(Math.Max(0, count));
		}

		/// <summary>
		/// A shuffled copy; the list itself is left as it is.
		/// </summary>
		public static List<T> Shuffle<T>(this List<T> list)
		{
			return new List<T>(list).ShuffleInPlace();
		}

		/// <summary>
		/// Fisher-Yates shuffle on Unity's Random; returns the same list.
		/// </summary>
		public static List<T> ShuffleInPlace<T>(this List<T> list)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				int j = Random.Range(0, i + 1);
				var t = list[i];
				list[i] = list[j];
				list[j] = t;
			}
			return list;
		}

		/// <summary>
		/// Sorted by name, so indices stay stable whatever order they were loaded in.
		/// </summary>
		public static IEnumerable<Sprite> SortedSprites(this Sprite[] sprites)
		{
			return sprites.OrderBy(o => o.name, StringComparer.Ordinal);
		}

		public static T[] GetEnumValues<T>()
		{
			return (T[])Enum.GetValues(typeof(T));
		}

		// ****************** VALUES

		/// <summary>
		/// True with the given probability (0..1).
		/// </summary>
		public static bool Roll(float chance)
		{
			return Random.value < chance;
		}

		public static float Round(this float value, int digits)
		{
			return (float)Math.Round(value, digits, MidpointRounding.AwayFromZero);
		}

		public static float Squared(float x)
		{
			return x * x;
		}

		public static Vector3 Abs(this Vector3 v)
		{
			return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
		}

		public static Color SetAlpha(this Color color, float alpha)
		{
			color.a = alpha;
			return color;
		}

		/// <summary>
		/// Wraps text in a rich-text colour tag, e.g. "5" becomes "&lt;color=#FFCC00&gt;5&lt;/color&gt;".
		/// </summary>
		public static string SetColor(this string text, Color color)
		{
			return string.Format("<color=#{0:X2}{1:X2}{2:X2}>{3}</color>", Mathf.RoundToInt(Mathf.Clamp01(color.r) * 255),
				Mathf.RoundToInt(Mathf.Clamp01(color.g) * 255), Mathf.RoundToInt(Mathf.Clamp01(color.b) * 255), text);
		}

		/// <summary>
		/// An enum name for display: "COIN" gives "Coin", "EXTRA_LIFE" gives "Extra Life".
		/// </summary>
		public static string PrettyName(this Enum value)
		{
			return CultureInfo.InvariantCulture.TextInfo.ToTitleCase(value.ToString().Replace('_', ' ').ToLowerInvariant());
		}
	}
}
