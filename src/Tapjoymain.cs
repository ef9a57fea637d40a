/*
 * Connects the game to Tapjoy: it opens the Offerwall placement, and it reports a store product's
 * id, currency code and localized price as a purchase.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using TapjoyUnity;

public class Tapjoymain:MonoBehaviour
{
    // オファーウォールを開く
    public void OW_open()
    {
        TJPlacement placement=TJPlacement.CreatePlacement("Offerwall");
        placement.RequestContent();
        placement.ShowContent();
    }

    // 課金をTapjoyに通知
    public void TrackPurchase(Product item)
    {
        Tapjoy.TrackPurchase(item.definition.id,item.metadata.isoCurrencyCode,(double)item.metadata.localizedPrice);
    }
}
