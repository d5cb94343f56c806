/*
 * Buys ad removal through App.Purchase, and on success stores the flag in GameVals and hides the
 * button, which also hides itself at Start once the flag is set.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using SYLELIX;

public class BR_RemoveAdsButton : ClickHandler {

    protected override void onClick() {
        App.Purchase(SingletonSO<BRShopConfig>.Instance.adRemoval, (complete) => {
            if (complete) {
                GameVals.Set(BR.GV.ADS_REMOVED, true);
                Calibrate();
            }
        } );
    }

    void Start() {
        Calibrate();
    }

    void Calibrate() {
        gameObject.SetActive(!GameVals.Get<bool>(BR.GV.ADS_REMOVED));
    }
}
