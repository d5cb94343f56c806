using System;

namespace SYLELIX
{
	/// <summary>
	/// A store product: its id, display price and whether it can be bought again.
	/// </summary>
	[Serializable]
	public class Purchasable
	{
		public string productId;
		public string price;
		public bool consumable;
	}
}
