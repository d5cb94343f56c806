namespace SYLELIX
{
	/// <summary>
	/// A value saved as a string: Encode returns null when there is nothing to save.
	/// </summary>
	public interface IEncodable
	{
		string Encode();
		void Decode(string code);
	}
}
