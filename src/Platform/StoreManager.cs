// Stand-in for the in-app purchase SDK (the store is not rebuilt). It answers unpaid: the product
// list loads, but a purchase never completes, so no receipt (appleBuy) is ever sent by it.
public static class StoreManager
{
    private static bool productDataLoaded;

    // The product being bought, if any; it stays unpaid.
    public static GameConfig.RechargeData PendingProduct;

    public static void RequestProductData()
    {
        productDataLoaded = true;
    }

    public static bool ProductDataLoaded()
    {
        return productDataLoaded;
    }

    public static void PurchaseProduct(GameConfig.RechargeData product)
    {
        PendingProduct = product;
        GLog.Log(string.Format("StoreManager: purchase of {0} not paid", product.Id));
    }

    // The server has credited a receipt: the store closes that transaction.
    public static void ConfirmPurchasingProduct(string transactionId)
    {
        PendingProduct = null;
    }
}
