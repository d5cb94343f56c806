/*
 * Fills the list of gift rewards from a CSV in Resources named "Gifts". Each row's TYPE, VALUE and
 * WEIGHT columns become one GiftItem.
 */
using UnityEngine;
using System.Collections.Generic;
using SYLELIX;
using R = RR.RewardType;
using BR;

public class BRGiftConfig : SingletonSO<BRGiftConfig> 
{
    public List<GiftItem> giftItems = new List<GiftItem>();

    public void Import ()
	{		
		var csv = CSV.ImportResources("Gifts", 0);
		// If the import gives null, the existing list is kept instead of being cleared.
		if (csv != null) {
			giftItems.Clear ();
			for (int i = 0; i < csv.Length; i++) {
				var item = csv [i];
				var giftItem = new GiftItem ();
				giftItem.Type = PYUtil.Parse<R>(item.Get ("TYPE"));
				giftItem.Value = PYUtil.Parse<float>(item.Get ("VALUE"));
				// The weight goes through PYUtil.RoundBy with 1 before it is stored.
				giftItem.Weight = PYUtil.RoundBy(PYUtil.Parse<float>(item.Get ("WEIGHT")), 1);
				giftItems.Add (giftItem);
			}
		}
	}	
}
