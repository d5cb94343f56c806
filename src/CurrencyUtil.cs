/*
 * Fills {0} with the amount and {1} with the currency name, both colored in that currency's color.
 * Any extra arguments follow from {2} on.
 */
using System.Collections.Generic;
using System.Linq;
using SYLELIX;

public static class CurrencyUtil
{
	public static string FormatCurrency(this string format, CurrencyItem c, params object[] other)
	{
		var args = new List<object>()
		{
			c.Value.ToString().SetColor(Currency.GetColor(c.Type)),
			c.Type.PrettyName().SetColor(Currency.GetColor(c.Type)),
		};
		
		if (other != null)
			args.AddRange(other.ToList());

		return string.Format(format, args.ToArray());
	}
}
