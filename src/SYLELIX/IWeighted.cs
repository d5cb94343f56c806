namespace SYLELIX
{
	/// <summary>
	/// An item of a weighted random pick (see IWeightedUtil).
	/// </summary>
	public interface IWeighted
	{
		int Weight { get; }
	}
}
