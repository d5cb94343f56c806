/*
 * A coin pickup that plays its sound and, through App's GetConsumable callback, adds value coins.
 */
using UnityEngine;
using SYLELIX;

public class BR_Coin : BR_Base_Consumable 
{
	public int value = 1;
    public override void Consume () {
        base.Consume();
        Audio.Play("COIN");
        App.Instance.GetConsumable(this, App.Instance.coin_animation_target, 
            () =>
        {
            // The coins are granted inside the callback, so when they arrive depends on when
            // GetConsumable calls it.
            Currency.Gain(CurrencyType.COIN, value);
            
        });
	}
}
