/*
 * Displays a single reward icon. Card and item rewards use the prop view, coin and piece rewards
 * use the money view, and any other type leaves both views unchanged. Init must run before Start,
 * which draws the view. Clicking a card opens the card detail popup, clicking an item opens its
 * tooltip, and other types do nothing.
 */
using UnityEngine;

public class ProfitterTreasure : MonoBehaviour
{
    RewardProp rewardProp;
    MoneyReward moneyReward;

    int mType;
    int mValue;

    void Awake()
    {
        rewardProp = transform.Find("Reward_Prop").GetComponent<RewardProp>();
        moneyReward = transform.Find("Money_Reward").GetComponent<MoneyReward>();

        UIEventListener.Get(gameObject).onClick = OnClickProfitterTreasure;
    }

    public void Init(int type, int value)
    {
        mType = type;
        mValue = value;
    }

    // Use this for initialization
    void Start()
    {
        UpdateView();
    }

    void UpdateView()
    {
        switch ((RewardType)mType)
        {
            case RewardType.CARD:
                moneyReward.gameObject.SetActive(false);
                rewardProp.gameObject.SetActive(true);
                rewardProp.UpdateCardInfo(mValue, 1);
                break;
            case RewardType.ITEM:
                moneyReward.gameObject.SetActive(false);
                rewardProp.gameObject.SetActive(true);
                rewardProp.UpdateItemInfo(mValue, 1);
                break;
            case RewardType.COIN:
            case RewardType.COIN_PLUS:
            case RewardType.PIECE:
            case RewardType.PIECE_PLUS:
                rewardProp.gameObject.SetActive(false);
                moneyReward.gameObject.SetActive(true);
                moneyReward.UpdateView(mType, mValue);
                break;
        }
    }

    public void ShowFrame()
    {
        Transform trans = transform.Find("Background");
        // Fades the background alpha to 1 over one second.
        TweenAlpha.Begin(trans.gameObject, 1f, 1f);
    }

    void OnClickProfitterTreasure(GameObject go)
    {
        switch ((RewardType)mType)
        {
            case RewardType.CARD:
                CardDisplay cd = CardDisplay.Instance;
                cd.EnableBackgroundClose(true);
                cd.InitData(mValue);
                PopupScale ps = cd.transform.Find("MainContainer").GetComponent<PopupScale>();
                // Enables the popup's scale animation so the card display opens with it.
                ps.enabled = true;

                break;
            case RewardType.ITEM:
                GameConfig.ItemData data = GameConfig.Prop.propItem.Get(mValue);
                UIWidget uw = rewardProp.ExtendBag;
                Tips.Create(uw, data.Comments, data.Name);

                break;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
