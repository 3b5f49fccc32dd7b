/*
 * Offers the month card for sale when the player has none. If the recharge table is empty, a click
 * disables the button and asks the server for goods of type 2 in place of buying. BuyMonthCard
 * re-enables the button and buys the product with id MonthCard.
 */
using UnityEngine;

public class RewardMonthCardEmpty : MonoBehaviour
{
    UIButton btnOpera;

    public bool BtnOperaClicked
    {
        get
        {
            // True between such a goods request and the next BuyMonthCard.
            return !btnOpera.isEnabled;
        }
    }

    void Awake()
    {
        btnOpera = transform.Find("BtnBuy").GetComponent<UIButton>();
        UIEventListener.Get(btnOpera.gameObject).onClick = OnClickButtonBuy;
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnClickButtonBuy(GameObject go)
    {
        GameConfig.PropRecharge recharge = GameConfig.Prop.propRecharge;
        if (recharge.Count == 0)
        {
            btnOpera.isEnabled = false;
            Server.Send(NetProtocol.Server.getGoods(2));
            return;
        }
        else
        {
            BuyMonthCard();
        }
    }

    public void BuyMonthCard()
    {
        btnOpera.isEnabled = true;
        GameConfig.RechargeData rechargeItem = GameConfig.Prop.propRecharge.GetByProductId("MonthCard");
        StoreManager.PurchaseProduct(rechargeItem);
    }
}
