namespace SYLELIX
{
	/// <summary>
	/// A component under the UILoader that UI loads once, on UI's first use.
	/// </summary>
	public interface ILoadable
	{
		void Load();
	}
}
