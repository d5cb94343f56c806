/*
 * Keeps coin and food prefab arrays loaded from Resources in the editor, and creates a new copy of
 * a random one on request.
 */
using SYLELIX;
using UnityEngine;

public class BR_ConsumableManager : SingletonMono<BR_ConsumableManager>
{

    public BR_Coin[] currency_prefabs;
    public BR_Food[] food_prefabs;

    protected override void OnInitialize() {
        base.OnInitialize();
        if (!Application.isPlaying) { return; }
    }

    void OnDrawGizmos () {
		if (!Application.isPlaying) {
            currency_prefabs = Resources.LoadAll<BR_Coin>("Consumables/Currency");
            food_prefabs = Resources.LoadAll<BR_Food>("Consumables/Food");
        }
    }
    public BR_Food GetRandomFood() {
        // Instantiate makes a fresh object each call; nothing here pools it.
        return Instantiate(PYUtil.GetRandom<BR_Food>(food_prefabs));
    }
    public BR_Coin GetRandomCurrency() {
        return Instantiate(PYUtil.GetRandom<BR_Coin>(currency_prefabs));
    }
}
