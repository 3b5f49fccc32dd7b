using UnityEngine;

// An expend box that shows the card bought.
public class ExpendCardBox : ExpendBox
{
    protected CardSmall cardSmall;

    public static new ExpendCardBox Instance
    {
        get
        {
            ExpendCardBox instance = FindObjectOfType<ExpendCardBox>();
            if (instance == null || instance.destroyed)
            {
                instance = ExpendCardBox.Create();
            }
            else
            {
                instance.invalid = false;
                instance.confirm = false;
            }

            return instance;
        }
    }

    static ExpendCardBox Create()
    {
        UIRoot root = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/MsgBox/Expend_Card_Box");
        GameObject obj = NGUITools.AddChild(root.gameObject, prefab);
        obj.transform.localScale = Vector3.one;
        return NGUITools.AddMissingComponent<ExpendCardBox>(obj);
    }

    protected override void Awake()
    {
        base.Awake();

        cardSmall = transform.FindChild("MainContainer/Card_Small").GetComponent<CardSmall>();
    }

    public void InitData(int cardId)
    {
        cardSmall.UpdateView(cardId);
    }

    public static new ExpendCardBox Create(string msg, int costType, int cost, NotifyBoxFunc onCommit, NotifyBoxFunc onCancel = null, string commitText = null, string cancelText = null)
    {
        ExpendCardBox box = ExpendCardBox.Instance;
        box.UpdateView(msg, onCommit, onCancel, commitText, cancelText);
        box.UpdatePrice(costType, cost);
        return box;
    }
}
