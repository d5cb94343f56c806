namespace SYLELIX
{
	/// <summary>
	/// Called by UI on a view or popup right after it is switched on.
	/// </summary>
	public interface IOnShowBegin
	{
		void OnShowBegin();
	}
}
