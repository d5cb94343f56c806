using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SYLELIX
{
	public static class IWeightedUtil
	{
		/// <summary>
		/// Picks an item with chance proportional to its Weight (weights below 0 count as 0). With
		/// no positive weight the pick is uniform; an empty list gives default.
		/// </summary>
		public static T GetRandomWeighted<T>(List<T> items) where T : IWeighted
		{
			if (items == null || items.Count == 0) return default(T);
			int total = items.Sum(o => Mathf.Max(0, o.Weight));
			if (total <= 0) return items.GetRandom();
			int roll = Random.Range(0, total);
			foreach (var item in items)
			{
				roll -= Mathf.Max(0, item.Weight);
				if (roll < 0) return item;
			}
			return items[items.Count - 1];
		}
	}
}
