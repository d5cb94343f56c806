using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SYLELIX
{
	/// <summary>
	/// Screen switcher. One UIView is shown at a time, and the views it replaced make a history
	/// for Back. Popups open over the current view. Views and popups are looked up in the scene's
	/// UILoader (its views, then its whole tree, inactive objects included).
	/// On first use, every ILoadable under the UILoader is loaded once.
	/// </summary>
	public static class UI
	{
		static UILoader loader;
		static readonly List<UIView> history = new List<UIView>();

		/// <summary>The view on screen; null before the first Show.</summary>
		static UIView Current { get; set; }

		/// <summary>
		/// Hides the shown view (and any other UILoader view still on) and shows T's view. Unless T's
		/// view is already in the history, the hidden view is added to it; otherwise the history is
		/// cut back to before T's view.
		/// </summary>
		public static T Show<T>() where T : UIView
		{
			var view = Find<T>();
			if (view == null) return null;
			if (view != Current || !view.gameObject.activeSelf)
			{
				int i = history.IndexOf(view);
				if (i >= 0) history.RemoveRange(i, history.Count - i);
				else if (Current != null && Current != view) history.Add(Current);
				Switch(view);
			}
			return view;
		}

		/// <summary>
		/// Opens T as a popup over the current view, last (on top) under the object named layer if
		/// there is one. exclusive is not acted on; the only caller passes false.
		/// </summary>
		public static T Show<T>(string layer, bool exclusive) where T : Component
		{
			var target = Find<T>();
			return target == null ? null : Open(target, layer);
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

		static T Open<T>(T popup, string layer) where T : Component
		{
			var go = popup.gameObject;
			var parent = layer == null || loader == null ? null
				: loader.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == layer);
			if (parent != null && go.transform.parent != parent) go.transform.SetParent(parent);
			go.transform.SetAsLastSibling();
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
			if (loader == null) return null;
			var found = loader.GetComponentsInChildren<T>(true);
			return found.Length > 0 ? found[0] : null;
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
			Current = null;
			foreach (var loadable in loader.GetComponentsInChildren<MonoBehaviour>(true).OfType<ILoadable>())
				loadable.Load();
		}
	}
}
