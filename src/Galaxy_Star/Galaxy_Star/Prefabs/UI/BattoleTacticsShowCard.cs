/*
 * Displays one card cell of a tactics preview, with an optional order label. It reports taps to
 * the callback passed to UpdateView, together with the side the card belongs to and its raw card
 * id.
 */
using UnityEngine;

public class BattleTacticsShowCard : MonoBehaviour
{
    public enum Owner
    {
        OPP = 0,
        SELF = 1,
    }

    public enum SelfType
    {
        NONE,
        ONE,
        TWO,
    }

    public Owner _owner;
    public SelfType _selfType;
    int _cardID;
    string _order;

    CardSmall _cardSmall;
    UILabel _orderNum;

    public delegate void OnCardClick(Owner owner, int cid);
    OnCardClick onCardClick;

    void Awake()
    {
        // Taps anywhere on the cell go to OnShowCardClick. The child widgets are cached here
        // because every UpdateView call writes to them.
        UIEventListener.Get(this.gameObject).onClick = new UIEventListener.VoidDelegate(OnShowCardClick);
        _cardSmall = transform.FindChild("Card/Card_Small").GetComponent<CardSmall>();
        _orderNum = transform.FindChild("Card/Card_Num").GetComponent<UILabel>();
    }

    public void UpdateView(Owner owner, SelfType selfType, int id, string order, OnCardClick clickCallBack)
    {
        _owner = owner;
        _selfType = selfType;
        _cardID = id;      
        _order = order;

        //distingish holder card
        if (id < 0)
        {
            _cardSmall.UpdateView(-PlayerData.Xcard);
        }
        else
        {
            _cardSmall.UpdateView(_cardID);
        }

        // An empty or null order hides the number label entirely.
        if (string.IsNullOrEmpty(_order))
        {
            _orderNum.gameObject.SetActive(false);
        }
        else
        {
            _orderNum.text = _order;
        }

        onCardClick = clickCallBack;
    }

    public void OnShowCardClick(GameObject go)
    {
        if (onCardClick == null)
        {
            return;
        }
        onCardClick(_owner, _cardID);
    }
}
