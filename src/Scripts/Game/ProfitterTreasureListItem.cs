/*
 * Shows one lottery option with its draw count and a coin price, or a free label when free draws
 * remain. The first option is free while PlayerData.Lottery is above zero. Clicking it checks
 * coins and opens the lottery result with the chosen type and count.
 */
using UnityEngine;

public class ProfitterTreasureListItem : MonoBehaviour
{
    int mId;

    UILabel labelNum;
    GoodsPrice goodsPrice;
    UIButton btnOpera;
    UILabel labelFree;

    public void Init(int id)
    {
        mId = id;
        UpdateView();
    }

    void UpdateView()
    {
        int nCost = GameConfig.DefineValue.LotteryCost[mId];
        // Only option 0 becomes free, and only while free draws remain. The price is then hidden
        // and the free label shown.
        if (PlayerData.Lottery > 0 && mId == 0)
        {
            nCost = 0;
        }

        int nNum = GameConfig.DefineValue.LotteryList[mId];
        labelNum.text = nNum.ToString();
        goodsPrice.UpdateView(GoodsPrice.PriceType.Coin, nCost);
        goodsPrice.gameObject.SetActive(nCost > 0);
        labelFree.gameObject.SetActive(nCost == 0);
        // The free label always shows the remaining free draw count, even when it is hidden.
        labelFree.text = GameConfig.Prop.GetText(13404, PlayerData.Lottery);
    }

    void Awake()
    {
        labelNum = transform.Find("Number").GetComponent<UILabel>();
        labelFree = transform.Find("LabelFree").GetComponent<UILabel>();
        goodsPrice = transform.Find("Goods_Price").GetComponent<GoodsPrice>();

        btnOpera = transform.Find("ButtonOpera").GetComponent<UIButton>();
        UIEventListener.Get(btnOpera.gameObject).onClick = OnClickButtonOpera;
    }

    void OnClickButtonOpera(GameObject go)
    {
        int nNum = GameConfig.DefineValue.LotteryList[mId];
        // Paid options use type index + 1. A free draw uses type 0 with cost 0, so the coin check
        // below always passes for it.
        int nType = mId + 1;
        int nCost = GameConfig.DefineValue.LotteryCost[mId];
        if (PlayerData.Lottery > 0 && mId == 0)
        {
            nType = 0;
            nCost = 0;
        }

        // Not enough coins: hint 10008 is shown and no result popup opens.
        if (PlayerData.Coin < nCost)
        {
            HintContainer.Create(GameConfig.Prop.GetText(10008));
            return;
        }

        ProfitterTreasureResult.Instance.Init(nType, nNum);
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
