using System;

namespace SYLELIX
{
	/// <summary>
	/// This base Singleton class demonstrates a more compact Initialization management semantic.
	/// It is never necessary to call Initialize directly, and any subsequent calls to Initialize
	/// will not harm or reinitialize the already initialized Singleton in any way.
	/// </summary>
	/// <typeparam name="T">Type of derived Singleton.</typeparam>
	public abstract class Singleton<T> where T : Singleton<T>
	{
		/// <summary>
		/// Static members are separate for each T, so every derived singleton has its own flag.
		/// </summary>
		protected static bool hasBeenInit = false;

		protected Singleton()
		{
			// do Resource intensive stuff here in derived classes
		}

		private static T _instance;

		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					// Activator.CreateInstance needs a public parameterless constructor on T.
					_instance = (T)Activator.CreateInstance(typeof(T));
					_instance.InternalInit();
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
			// Later Initialize calls return here, so OnInitialize runs once.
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
	}
}
