using UnityEngine;

// A confirm box that also shows what the action costs (coins, ingots... and how many):
// the commit delegate runs when the player confirms, the cancel delegate when the player cancels.
public class ExpendBox : ConfirmBox
{
    protected GoodsPrice goodsPrice;

    public static new ExpendBox Instance
    {
        get
        {
            ExpendBox instance = FindObjectOfType<ExpendBox>();
            if (instance == null || instance.destroyed || instance.GetType() != typeof(ExpendBox))
            {
                instance = ExpendBox.Create();
            }
            else
            {
                instance.invalid = false;
                instance.confirm = false;
            }

            return instance;
        }
    }

    static ExpendBox Create()
    {
        UIRoot root = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/MsgBox/Expend_Box");
        GameObject obj = NGUITools.AddChild(root.gameObject, prefab);
        obj.transform.localScale = Vector3.one;
        return NGUITools.AddMissingComponent<ExpendBox>(obj);
    }

    protected override void Awake()
    {
        base.Awake();

        goodsPrice = transform.FindChild("MainContainer/Goods_Price").GetComponent<GoodsPrice>();
        UIEventListener.Get(transform.FindChild("MainContainer/BtnCommit").gameObject).onClick = OnClickCommit;
        UIEventListener.Get(transform.FindChild("MainContainer/BtnCancel").gameObject).onClick = OnClickCancel;
    }

    protected virtual void OnClickCommit(GameObject go)
    {
        BtnCommitClick();
    }

    protected virtual void OnClickCancel(GameObject go)
    {
        BtnCancelClick();
    }

    // costType: 0 coins, 1 ingots, 2 soul... (the icons of GoodsPrice)
    protected void UpdatePrice(int costType, int cost)
    {
        goodsPrice.UpdateView(costType, cost);
    }

    public static void Create(string msg, int costType, int cost, NotifyBoxFunc onCommit, NotifyBoxFunc onCancel = null, string commitText = null, string cancelText = null)
    {
        ExpendBox box = ExpendBox.Instance;
        box.UpdateView(msg, onCommit, onCancel, commitText, cancelText);
        box.UpdatePrice(costType, cost);
    }
}
