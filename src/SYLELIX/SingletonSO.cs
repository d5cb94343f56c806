using UnityEngine;

namespace SYLELIX
{
	/// <summary>
	/// This base Singleton class demonstrates a different mechanism for initialization control.
	/// Once you call Initialize the first time, you can no longer accidently create
	/// a second Singleton of the same kind when it goes out of scope.
	/// </summary>
	/// <typeparam name="T">Type of derived singleton.</typeparam>
	public class SingletonSO<T> : ScriptableObject where T : SingletonSO<T>
	{
		private static T _instance;

		public SingletonSO()
		{
			// cannot new the Mono class
		}

		public static T Instance
		{
			get
			{
				Initialize();
				return _instance;
			}
		}

		public static void Initialize()
		{
			if (_instance == null)
			{
				var name = Util.Last(typeof(T).ToString().Split('.'));
				_instance = (T)Resources.Load(name);
				_instance.OnInitialize();
			}
		}
		protected virtual void OnInitialize()
		{
		}

		public void Save()
		{
#if UNITY_EDITOR
			UnityEditor.EditorUtility.SetDirty(_instance);
			UnityEditor.AssetDatabase.SaveAssets();
#endif
		}
	}
}
