// Stand-in for the in-app purchase SDK (the store is not rebuilt). It answers unpaid: the product
// list loads, but a purchase never completes (the store's spinner ends and nothing is sent), so the
// game never hands a receipt (appleBuy) to the server by itself. Only a test's own call to
// PayForTest makes the store pay, to exercise the server's appleBuy reply path.
public static class StoreManager
{
    // The products are the stand-in's own, there for every caller (RechargeMain asks for them, the
    // month card's Buy at Home does not).
    private static bool productDataLoaded = true;

    // The product last asked for; it stays unpaid.
    public static GameConfig.RechargeData PendingProduct;

    // Transactions paid (PayForTest) and not yet confirmed by the server.
    public static readonly System.Collections.Generic.List<string> OpenTransactions = new System.Collections.Generic.List<string>();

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
        Loading.Begin(0.4f);
        GLog.Log(string.Format("StoreManager: purchase of {0} not paid", product.Id));
        Loading.End();
    }

    // Not called by the game or the host. A test's own call: the store completes a purchase of the
    // product and hands its receipt (base64 of {ProductId, TransactionId}) to the server.
    public static string PayForTest(GameConfig.RechargeData product)
    {
        string transactionId = System.Guid.NewGuid().ToString("N");
        string receipt = LitJson.JsonMapper.ToJson(new System.Collections.Generic.Dictionary<string, string>
        {
            { "ProductId", product.ProductId },
            { "TransactionId", transactionId },
        });
        OpenTransactions.Add(transactionId);
        Server.Send(NetProtocol.Server.appleBuy(System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(receipt))));
        return transactionId;
    }

    // The server has credited a receipt: the store closes that transaction.
    public static void ConfirmPurchasingProduct(string transactionId)
    {
        OpenTransactions.Remove(transactionId);
        PendingProduct = null;
    }
}
