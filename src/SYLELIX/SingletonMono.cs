using UnityEngine;

namespace SYLELIX
{
	/// <summary>
	/// This base MonoSingleton class demonstrates a different mechanism for initialization control.
	/// Once you call Initialize the first time, you can no longer accidently create
	/// a second MonoSingleton of the same kind when it goes out of scope.
	/// </summary>
	/// <typeparam name="T">Type of derived Singleton.</typeparam>
	public abstract class SingletonMono<T> : MonoBehaviour where T : SingletonMono<T>
	{
		protected static bool hasBeenInit = false;

		protected SingletonMono()
		{
			// you can't new Mono objects
		}

		private static T _instance;

		public static T Instance
		{
			get
			{
				// Unity's null check treats a destroyed instance as null, so it is looked up or
				// recreated.
				if (_instance == null)
				{
					// An instance destroyed without DestroyInstance leaves its reference behind;
					// the one found or made next must initialize again.
					if (!ReferenceEquals(_instance, null))
						hasBeenInit = false;
					_instance = FindObjectOfType<T>();

					if (_instance == null)
					{
						var sname = Util.Last(typeof(T).ToString().Split('.'));
						var singletonObject = new GameObject("~" + sname);
						_instance = singletonObject.AddComponent<T>();
					}

					if (_instance != null)
					{
						_instance.InternalInit();
					}
				}

				return _instance;
			}
		}

		public static void Initialize()
		{
			Instance.InternalInit();
		}

		private void InternalInit()
		{
			if (hasBeenInit)
			{
				return;
			}

			hasBeenInit = true;

			OnInitialize();
		}

		protected virtual void OnInitialize()
		{
			// do Initialize stuff here in derived classes
		}

		protected virtual void Awake()
		{
			// A duplicate destroys its own object. Awake run inside AddComponent re-enters
			// Instance, and hasBeenInit keeps OnInitialize to one call.
			if (Instance != this)
			{
				Destroy(this.gameObject);
			}
		}

		public void Persist()
		{
			// DontDestroyOnLoad applies only to root objects and only in play mode.
			if (Application.isPlaying && transform.root == transform)
				DontDestroyOnLoad(this.gameObject);
		}

		public static void DestroyInstance()
		{
			if (_instance != null)
			{
				Destroy(_instance.gameObject);
				// Cleared so the next Instance access initializes the new object.
				hasBeenInit = false;
				_instance = null;
			}
		}
	}
}
