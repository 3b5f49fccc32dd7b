/*
 * Switches between the month card info view and the purchase offer, depending on whether the
 * player has a month card reward. GetMoreReward reacts to a type 2 purchase that includes a month
 * card. Behind an input mask, it flies the bought ingots from the introduction symbol to the ingot
 * counter, marks every VIP title dirty, then refreshes the view. Timing and sounds come from the
 * info child, so changing its rewardInterval changes both animations.
 */
using UnityEngine;
using System.Collections;

public class RewardMonthCardPanel : MonoBehaviour
{

    RewardMonthCardEmpty emtpy;
    RewardMonthCardInfo info;

    UILabel labelIntro;

    bool mStarted = false;

    void Awake()
    {
        emtpy = transform.Find("Empty").GetComponent<RewardMonthCardEmpty>();
        info = transform.Find("Info").GetComponent<RewardMonthCardInfo>();
        labelIntro = transform.Find("Introduction/Label").GetComponent<UILabel>();
    }

	// Use this for initialization
	void Start ()
    {
        labelIntro.text = string.Format("[523706]{0}[-]",
            GameConfig.Prop.GetText(13303));
        UpdateView();
        mStarted = true;
	}

    void OnEnable()
    {
        if(mStarted)
            UpdateView();
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void UpdateView()
    {
        bool hasMonthCardReward = PlayerData.HasMonthCardReward();

        // Exactly one of the two children is active.
        info.gameObject.SetActive(hasMonthCardReward);
        emtpy.gameObject.SetActive(!hasMonthCardReward);

        if (hasMonthCardReward)
        {
            info.UpdateView();
        }
    }

    public void GetMoreReward(int type, int goodsId)
    {
        if (type != 2)
            return;
        // Only the first goods entry of the recharge row is read.
        GameConfig.RechargeDataGoods goods = GameConfig.Prop.propRecharge.Get(goodsId).Goods[0];

        if (goods.MonthCard == 0)   //只要购买资源卡
            return;
        StartCoroutine(OnGetMoreReward(goods));
    }

    IEnumerator OnGetMoreReward(GameConfig.RechargeDataGoods goods)
    {
        UIWindowManager mgr = FindObjectOfType<UIWindowManager>();

        mgr.ShowMask();

        RewardMonthCardPanel panel = this.GetComponentInParent<RewardMonthCardPanel>();
        UISprite sourceIcon = panel.transform.Find("Introduction/Symbol").GetComponent<UISprite>();
        OwnIngot ownIngot = FindObjectOfType<OwnIngot>();
        UISprite targetIcon = ownIngot.GetIcon();
        int num = goods.Ingot;

        UIFlyTo.Begin(sourceIcon.gameObject, targetIcon.gameObject, "Prefabs/UI/Battle/BattleResultIngot",
            num, info.audioIngotExplode, info.audioIngotGain);

        ownIngot.UpdateAfterSeconds(info.rewardInterval);

        yield return new WaitForSeconds(info.rewardInterval);
        VipTitle[] vipTitles = FindObjectsOfType<VipTitle>();
        foreach (VipTitle t in vipTitles)
        {
            t.SetDirty();
        }

        // The mask stays up for three intervals in total, 2.4 s with the default 0.8 s. UpdateView
        // runs before the mask lifts, so the info view is already in place.
        yield return new WaitForSeconds(info.rewardInterval * 2);
        UpdateView();

        mgr.HideMask();
    }
}
