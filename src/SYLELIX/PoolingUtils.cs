using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace SYLELIX
{
	/// <summary>
	/// Object pools keyed by prefab. The prefab may be a GameObject or one of its components; the
	/// pool holds the instances' GameObjects and remembers which prefab each came from.
	/// </summary>
	public static class PoolingUtils
	{
		static readonly Dictionary<GameObject, Stack<GameObject>> free = new Dictionary<GameObject, Stack<GameObject>>(ReferenceEqualityComparer.Instance);
		static readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>(ReferenceEqualityComparer.Instance);

		/// <summary>
		/// Makes sure at least count inactive instances of prefab are waiting in its pool.
		/// </summary>
		public static void Pool<T>(T prefab, int count) where T : Object
		{
			var key = ToGameObject(prefab);
			if (key == null) return;
			var stack = FreeOf(key);
			// Destroyed leftovers don't count; Spawn skips them.
			for (int alive = stack.Count(o => o != null); alive < count; alive++)
				stack.Push(Create(key, false));
		}

		/// <summary>
		/// Takes a free instance of prefab, or instantiates one, and returns it active under parent
		/// (its world position kept). Null prefab gives null.
		/// </summary>
		public static T Spawn<T>(this T prefab, Transform parent = null) where T : Object
		{
			var key = ToGameObject(prefab);
			if (key == null) return null;
			GameObject go = null;
			var stack = FreeOf(key);
			while (go == null && stack.Count > 0)
				go = stack.Pop();
			if (go == null) go = Create(key, true);
			go.transform.SetParent(parent);
			go.SetActive(true);
			return prefab is GameObject ? go as T : go.GetComponent<T>();
		}

		/// <summary>
		/// Deactivates the instance and gives it back to its prefab's pool; an instance that did not
		/// come from a pool is destroyed.
		/// </summary>
		public static void Despawn<T>(this T instance) where T : Object
		{
			var go = ToGameObject(instance);
			if (go == null) return;
			GameObject prefab;
			if (!prefabOf.TryGetValue(go, out prefab))
			{
				Object.Destroy(go);
				return;
			}
			go.SetActive(false);
			var stack = FreeOf(prefab);
			if (!stack.Contains(go)) stack.Push(go);
		}

		static GameObject Create(GameObject prefab, bool active)
		{
			var go = Object.Instantiate(prefab);
			if (!active) go.SetActive(false);
			prefabOf[go] = prefab;
			return go;
		}

		static Stack<GameObject> FreeOf(GameObject prefab)
		{
			Stack<GameObject> stack;
			if (!free.TryGetValue(prefab, out stack))
				free[prefab] = stack = new Stack<GameObject>();
			return stack;
		}

		static GameObject ToGameObject(Object o)
		{
			if (o == null) return null;
			var go = o as GameObject;
			return go != null ? go : ((Component)o).gameObject;
		}
	}
}
