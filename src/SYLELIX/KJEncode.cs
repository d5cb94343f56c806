namespace SYLELIX
{
	/// <summary>
	/// Packs string fields into one save string and back. The separator is the ASCII unit
	/// separator, which does not occur in saved text.
	/// </summary>
	public static class KJEncode
	{
		const char Separator = '\u001F';

		public static string Join(string[] fields)
		{
			return string.Join(Separator.ToString(), fields);
		}

		/// <summary>
		/// The fields of a Join result; null gives none.
		/// </summary>
		public static string[] Break(this string code)
		{
			return code == null ? new string[0] : code.Split(Separator);
		}
	}
}
