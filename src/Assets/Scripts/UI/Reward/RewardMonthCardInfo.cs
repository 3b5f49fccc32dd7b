/*
 * Shows an active month card: the days remaining, a take button for today's ingots, a taken note,
 * and a button to buy more time. A take click disables the button, shows loading and sends the
 * claim. GetReward ends the loading, clears the month card badge in the parent container and plays
 * an ingot flight to the ingot counter behind an input mask. UpdateView rebuilds the state from
 * PlayerData on Start, on each later enable and after the flight.
 */
using UnityEngine;
using System.Collections;

public class RewardMonthCardInfo : MonoBehaviour
{
    UILabel labelTitle;
    UIButton btnOpera;
    UIButton btnAdd;

    UILabel labelTaken;

    bool mStarted = false;

    RewardItem rewardIngot;

    public AudioClip audioIngotExplode;
    public AudioClip audioIngotGain;

    public float rewardInterval = 0.8f;

    /// <summary>
    /// True between a goods request from OnClickAddTime and the next AddMonthCard.
    /// </summary>
    public bool BtnAddClicked
    {
        get
        {
            return !btnAdd.isEnabled;
        }
    }

    public bool IsBtnOperaClicked
    {
        get
        {
            // True while a claim is pending: a click disabled the button and the taken note is not
            // yet shown.
            return (!btnOpera.isEnabled && !NGUITools.GetActive(labelTaken.gameObject));
        }
    }
	
    void Awake()
    {
        labelTitle = GetComponent<UILabel>();
        btnOpera = transform.Find("BtnTake").GetComponent<UIButton>();
        UIEventListener.Get(btnOpera.gameObject).onClick = OnClickTakeReward;
        labelTaken = transform.Find("Taken").GetComponent<UILabel>();
        rewardIngot = transform.Find("Reward_Ingot").GetComponent<RewardItem>();
        btnAdd = transform.Find("BtnAdd").GetComponent<UIButton>();
        UIEventListener.Get(btnAdd.gameObject).onClick = OnClickAddTime;
    }

    // Use this for initialization
    void Start ()
    {
        // The ingot amount is fixed at 100 here. GetRewardIngot reads it back as the flight count.
        rewardIngot.SetNum(100);
        UpdateView();
        mStarted = true;
	}

    void OnEnable()
    {
        if (mStarted)
            UpdateView();
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void UpdateView()
    {
        int days = PlayerData.MonthCardDaysLeft();
        // One day is subtracted once today is claimed, so 5 days left and already claimed shows 4.
        if (PlayerData.IsTodayMonthCardSigned())
            days--; 
        labelTitle.text = string.Format("[523706]{0}[-]",
            GameConfig.Prop.GetText(13203, days));

        bool signed = PlayerData.IsTodayMonthCardSigned();
        // The button is re-enabled on every refresh. It shows only before today's claim, and the
        // taken note only after.
        btnOpera.isEnabled = true;
        btnOpera.gameObject.SetActive(!signed);
        // After the claim, days still left pick text 13207 and none left pick 13204.
        if (days > 0)
        {
            labelTaken.text = GameConfig.Prop.GetText(13207);
        }
        else
        {
            labelTaken.text = GameConfig.Prop.GetText(13204);
        }
        labelTaken.gameObject.SetActive(signed);
    }

    void OnClickTakeReward(GameObject go)
    {
        // A click after today's claim is ignored. Disabling the button blocks repeats while the
        // request is out.
        if (PlayerData.IsTodayMonthCardSigned())
            return;
        btnOpera.isEnabled = false;
        Loading.Begin(0.4f); 
        Server.Send(NetProtocol.Server.getMonthCardGift());
    }

    public void GetReward()
    {
        Loading.End();
        RewardInfoContainer info = GetComponentInParent<RewardInfoContainer>();
        if (info != null)
        {
            info.UpdateNewMonthCardSignin();
        }

        StartCoroutine(OnGetReward());
    }

    IEnumerator OnGetReward()
    {
        UIWindowManager mgr = FindObjectOfType<UIWindowManager>();
        // The mask blocks input for rewardInterval while the ingots fly, then the view refreshes.
        mgr.ShowMask();
        GetRewardIngot();
        yield return new WaitForSeconds(rewardInterval);
        mgr.HideMask();
        UpdateView();
    }

    void GetRewardIngot()
    {
        UISprite from = rewardIngot.GetIcon();
        OwnIngot ownIngot = FindObjectOfType<OwnIngot>();
        UISprite to = ownIngot.GetIcon();

        int num = rewardIngot.GetNum();

        UIFlyTo.Begin(from.gameObject, to.gameObject,"Prefabs/UI/Battle/BattleResultIngot", num, audioIngotExplode, audioIngotGain);
        // The ingot counter refreshes after the same interval.
        ownIngot.UpdateAfterSeconds(rewardInterval);
    }

    void OnClickAddTime(GameObject go)
    {
        GameConfig.PropRecharge recharge = GameConfig.Prop.propRecharge;
        if (recharge.Count == 0)
        {
            btnAdd.isEnabled = false;
            Server.Send(NetProtocol.Server.getGoods(2));
            return;
        }
        else
        {
            AddMonthCard();
        }
    }

    public void AddMonthCard()
    {
        btnAdd.isEnabled = true;
        GameConfig.RechargeData rechargeItem = GameConfig.Prop.propRecharge.GetByProductId("MonthCard");
        StoreManager.PurchaseProduct(rechargeItem);
    }
}
