namespace SYLELIX
{
	/// <summary>
	/// Called by UI on a view or popup right before it is switched off.
	/// </summary>
	public interface IOnHideBegin
	{
		void OnHideBegin();
	}
}
