using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SYLELIX
{
	/// <summary>
	/// Screen switcher. One UIView is shown at a time, and the views it replaced make a history
	/// for Back. Popups open over the current view. Views and popups are looked up in the scene's
	/// UILoader (its views, then its whole tree, inactive objects included), then under any Canvas.
	/// On first use, every ILoadable under the UILoader is loaded once.
	/// </summary>
	public static class UI
	{
		static UILoader loader;
		static readonly List<UIView> history = new List<UIView>();
		/// <summary>Open popups and their layers.</summary>
		static readonly Dictionary<GameObject, string> popups = new Dictionary<GameObject, string>();

		/// <summary>The view on screen; null before the first Show.</summary>
		public static UIView Current { get; private set; }

		/// <summary>
		/// Hides the shown view (and any other UILoader view still on) and shows T's view. Unless T's
		/// view is already in the history, the hidden view is added to it; otherwise the history is
		/// cut back to before T's view. A T that is not a view opens as a popup.
		/// </summary>
		public static T Show<T>() where T : Component
		{
			var target = Find<T>();
			if (target == null) return null;
			var view = target as UIView ?? target.GetComponent<UIView>();
			if (view == null) return Open(target, null, false);
			if (view != Current || !view.gameObject.activeSelf)
			{
				int i = history.IndexOf(view);
				if (i >= 0) history.RemoveRange(i, history.Count - i);
				else if (Current != null && Current != view) history.Add(Current);
				Switch(view);
			}
			return target;
		}

		/// <summary>
		/// Opens T as a popup over the current view, last (on top) under the object named layer if
		/// there is one. With exclusive, the popups already open on that layer are hidden first.
		/// </summary>
		public static T Show<T>(string layer, bool exclusive) where T : Component
		{
			var target = Find<T>();
			return target == null ? null : Open(target, layer, exclusive);
		}

		/// <summary>Shows the previous view of the history; does nothing when it is empty.</summary>
		public static void Back()
		{
			Init();
			if (history.Count == 0) return;
			var view = history[history.Count - 1];
			history.RemoveAt(history.Count - 1);
			if (view != null) Switch(view);
		}

		/// <summary>Hides a popup (or a view) object.</summary>
		public static void Hide(GameObject go)
		{
			Init();
			popups.Remove(go);
			if (Current != null && Current.gameObject == go) Current = null;
			if (go.activeSelf) SetShown(go, false);
		}

		static void Switch(UIView view)
		{
			var old = Current;
			foreach (var v in Views())
				if (v != view && v.gameObject.activeSelf) SetShown(v.gameObject, false);
			if (old != null && old != view && old.gameObject.activeSelf) SetShown(old.gameObject, false);
			Current = view;
			SetShown(view.gameObject, true);
		}

		static T Open<T>(T popup, string layer, bool exclusive) where T : Component
		{
			var go = popup.gameObject;
			if (exclusive)
				foreach (var p in popups.Where(p => p.Value == layer && p.Key != go).Select(p => p.Key).ToList())
					Hide(p);
			var parent = layer == null || loader == null ? null
				: loader.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == layer);
			if (parent != null && go.transform.parent != parent) go.transform.SetParent(parent);
			go.transform.SetAsLastSibling();
			popups[go] = layer;
			SetShown(go, true);
			return popup;
		}

		/// <summary>
		/// Switches an object on or off with the begin callbacks, and keeps UILoader's first-frames
		/// restore of the views' active states from undoing it.
		/// </summary>
		static void SetShown(GameObject go, bool on)
		{
			if (!on && go.GetComponent<IOnHideBegin>() is IOnHideBegin hide) hide.OnHideBegin();
			go.SetActive(on);
			if (on && go.GetComponent<IOnShowBegin>() is IOnShowBegin show) show.OnShowBegin();
			if (loader == null || loader.views == null || loader.states == null) return;
			int i = Array.FindIndex(loader.views, v => v != null && v.gameObject == go);
			if (i >= 0 && i < loader.states.Length) loader.states[i] = on;
		}

		static IEnumerable<UIView> Views()
		{
			return loader == null || loader.views == null ? Enumerable.Empty<UIView>() : loader.views.Where(v => v != null);
		}

		static T Find<T>() where T : Component
		{
			Init();
			foreach (var v in Views())
			{
				var c = v.GetComponent<T>();
				if (c != null) return c;
			}
			var roots = new List<Component>();
			if (loader != null) roots.Add(loader);
			roots.AddRange(UnityEngine.Object.FindObjectsOfType<Canvas>());
			foreach (var root in roots)
			{
				var found = root.GetComponentsInChildren<T>(true);
				if (found.Length > 0) return found[0];
			}
			var active = UnityEngine.Object.FindObjectOfType<T>();
			if (active == null) Debug.LogError("[UI] not found: " + typeof(T).Name);
			return active;
		}

		/// <summary>
		/// Finds the UILoader and loads its ILoadables once. A new loader (a rebuilt scene) starts
		/// the history over.
		/// </summary>
		static void Init()
		{
			if (loader != null) return;
			var found = UnityEngine.Object.FindObjectOfType<UILoader>();
			if (found == null) return;
			loader = found;
			history.Clear();
			popups.Clear();
			Current = null;
			foreach (var loadable in loader.GetComponentsInChildren<MonoBehaviour>(true).OfType<ILoadable>())
				loadable.Load();
		}
	}
}
