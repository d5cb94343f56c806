using System;
using UnityEngine;
using UnityEngine.UI;

namespace SYLELIX
{
	/// <summary>
	/// Calls onClick when the object's Button is clicked; by default onClick runs the action bound
	/// with Set.
	/// </summary>
	public class ClickHandler : MonoBehaviour
	{
		Action action;
		bool hooked;

		/// <summary>Gets or adds the handler on go and binds the action to it.</summary>
		public static ClickHandler Set(GameObject go, Action action)
		{
			var handler = go.GetOrAddComponent<ClickHandler>();
			handler.action = action;
			handler.Hook();
			return handler;
		}

		protected virtual void onClick()
		{
			if (action != null) action();
		}

		void OnEnable()
		{
			Hook();
		}

		/// <summary>Listens to the Button once; a destroyed handler ignores clicks.</summary>
		void Hook()
		{
			var button = GetComponent<Button>();
			if (hooked || button == null) return;
			hooked = true;
			button.onClick.AddListener(() => { if (this != null) onClick(); });
		}
	}
}
