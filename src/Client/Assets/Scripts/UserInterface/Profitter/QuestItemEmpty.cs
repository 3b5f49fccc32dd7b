/*
 * Shows the empty quest slot, where the next quest of the day is either free or costs ingots
 * according to today's count, and sends the buy request when the slot is clicked. UpdateView and
 * BuyTask both use PlayerData.GetTodayQuestCount as the index into QuestCreateCost.
 */
using UnityEngine;

public class QuestItemEmpty : MonoBehaviour {

    private UISprite spriteBuy;
    private GoodsPrice buyPrice;
    private UILabel buyTitle;
    private UISprite spriteFree;
    private UILabel freeTitle;

    private void Awake()
    {
        spriteBuy = transform.FindChild("Buy").GetComponent<UISprite>();
        buyPrice = spriteBuy.transform.FindChild("Goods_Price").GetComponent<GoodsPrice>();
        buyTitle = spriteBuy.transform.FindChild("Title").GetComponent<UILabel>();
        spriteFree = transform.FindChild("Free").GetComponent<UISprite>();
        freeTitle = spriteFree.transform.FindChild("Title").GetComponent<UILabel>();

        // Every button under the slot leads to the same purchase handler.
        foreach (UIButton button in GetComponentsInChildren<UIButton>())
        {
            UIEventListener.Get(button.gameObject).onClick = new UIEventListener.VoidDelegate(BuyTask);
        }
    }

    

    private void BuyTask(GameObject go)
    {
        int cnt = PlayerData.GetTodayQuestCount();
        int[] costs = GameConfig.DefineValue.QuestCreateCost;
        // Once today's count reaches the length of the cost table, no more quests can be bought
        // and a hint is shown instead.
        if(cnt >= costs.Length)
        {
            HintContainer.Create(GameConfig.Prop.GetText(15007));
            return;
        }
        int ingot = costs[cnt];
        if(ingot > 0)
        {
            if (BootcampMgr.Instance.CheckBlockById(10051)) return;
            UIShortcutContainerQuest container = GetComponentInParent<UIShortcutContainerQuest>();
            if (!PlayerData.CheckIngot(ingot, container.gameObject)) return;
        }

        // The clicked button's collider is turned off so the request is sent only once per click.
        go.GetComponent<BoxCollider2D>().enabled = false;
        Server.Send(NetProtocol.Server.buyTask());
    }

    /// <summary>
    /// When the count is past the table, the last cost is shown. For example, with costs {0, 10,
    /// 20}, a count of 0 shows the free sprite, 1 shows 10 and 5 shows 20. The table must not be
    /// empty, because the index Length - 1 is always read.
    /// </summary>
    public void UpdateView()
    {
        int cnt = PlayerData.GetTodayQuestCount();
        int[] costs = GameConfig.DefineValue.QuestCreateCost;
        int cost = costs[costs.Length - 1];
        if(cnt < costs.Length)
        {
            cost = costs[cnt];
        }
        if(cost > 0)
        {
            buyTitle.text = GameConfig.Prop.GetText(15004);
            buyPrice.UpdateView(1, cost);

            buyPrice.gameObject.SetActive(true);
            spriteBuy.gameObject.SetActive(true);
            spriteFree.gameObject.SetActive(false);
        }
        else
        {
            freeTitle.text = GameConfig.Prop.GetText(15003);

            spriteBuy.gameObject.SetActive(false);
            spriteFree.gameObject.SetActive(true);
        }
    }
}
