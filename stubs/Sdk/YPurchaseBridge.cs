// Stand-in for the billing SDK's bridge: a purchase goes unpaid, so no coins; only a test's own
// call (IsPaying) makes it pay, through ShopManager.OnPurchases on the shop in the scene.
using UnityEngine;

public class YPurchaseBridge : MonoBehaviour
{
    internal static bool IsPaying;

    public static void Create()
    {
        new GameObject("YPurchaseBridge").AddComponent<YPurchaseBridge>();
        Debug.Log("YPurchaseBridge.Create");
    }

    public static void BuyConsumable(int id)
    {
        if (!IsPaying)
        {
            Debug.Log($"YPurchaseBridge.BuyConsumable {id}: not paid, no purchase");
            return;
        }
        Debug.Log($"YPurchaseBridge.BuyConsumable {id}: paid");
        FindObjectOfType<ShopManager>().OnPurchases((CyraTo.Enums.BuyMoney)id);
    }
}
