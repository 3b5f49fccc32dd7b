/*
 * Lays out a stage's reward details from the stage table. The coin, ingot, item bag and card
 * entries are shown or hidden, and the visible ones are shifted vertically so they sit together;
 * the shared label moves with them. Awake records each entry's starting position and hides all
 * four. UpdateRewardInfo restores those positions, has calcOffsetPosY fill the per-entry Y offsets
 * and the public flags, then applies the offsets. The card entry is hidden again after it is
 * filled, and ActiveCardObject shows it.
 */
using UnityEngine;
using GameConfig;

public class PVERewardDetail:MonoBehaviour 
{
    private GameObject mCoin;
    private GameObject mIngot;
    private GameObject mBag;
    private GameObject mCard;

    [HideInInspector]
    public bool rewardCoin = false;
    public int rewardCoinNum = 0;
    [HideInInspector]
    public bool rewardIngot = false;
    public int rewardIngotNum = 0;
    [HideInInspector]
    public bool rewardBag=false;
    [HideInInspector]
    public bool rewardCard=false;
    /// <summary>
    /// Written only when the stage has a card reward.
    /// </summary>
    public int rewardCardId;

    /// <summary>
    /// Extra Y shift for each entry, indexed 0 coin, 1 ingot, 2 bag, 3 card; mBasePos uses the same
    /// order.
    /// </summary>
    private float[] mOffsetY = new float[4];
    private Vector3[] mBasePos = new Vector3[4];
    private Vector3 mLabelBasePos;

    private void Awake()
    {
        mBag = transform.FindChild("Bag").gameObject;
        mCard = transform.FindChild("Card").gameObject;
        mCoin = transform.FindChild("Coin").gameObject;
        mIngot = transform.FindChild("Ingot").gameObject;

        mBasePos[0] = mCoin.transform.localPosition;
        mBasePos[1] = mIngot.transform.localPosition;
        mBasePos[2] = mBag.transform.localPosition;
        mBasePos[3] = mCard.transform.localPosition;
        mLabelBasePos = transform.FindChild("Label").localPosition;

        mCoin.SetActive(false);
        mIngot.SetActive(false);
        mBag.gameObject.SetActive(false);
        mCard.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each reward present adds to setOffset: coin and ingot add 50, bag and card add 180. An
    /// entry's own offset grows by 50 for each of coin or ingot that is missing before it. Every
    /// entry and the label then get commonOffset = -0.5 * (160 - setOffset). Example: coin and bag
    /// present gives setOffset 230 and commonOffset 35, so the coin shifts 35 and the bag 50 + 35 =
    /// 85.
    /// </summary>
    private void calcOffsetPosY(int stageId)
    {
        StageData stageData = Prop.propStage.Get(stageId);
        StageDataReward rewardData = stageData.Reward;

        float setOffset=0;

        rewardCoin = false;
        rewardIngot = false;
        rewardBag = false;
        rewardCard = false;
        // The offset array is reused across calls, so it is cleared before this stage's offsets
        // are added.
        for (int i = 0; i < 4; ++i)
        {
            mOffsetY[i] = 0;
        }

        if(rewardData.Coin!=0)
        {
            rewardCoin = true;
            setOffset += 50;
        }
        if(rewardData.Ingot!=0)
        {
            rewardIngot = true;
            if(!rewardCoin)
            {
                mOffsetY[1] += 50;
            }
            setOffset += 50;
        }
        if(rewardData.ItemID!=0)
        {
            rewardBag = true;
            if (!rewardCoin)
            {
                mOffsetY[2] += 50;
            }
            if (!rewardIngot)
            {
                mOffsetY[2] += 50;
            }
            setOffset += 180;
        }
        if(rewardData.CardID!=0)
        {
            rewardCard = true;
            rewardCardId = rewardData.CardID;
            if (!rewardCoin)
            {
                mOffsetY[3] += 50;
            }
            if (!rewardIngot)
            {
                mOffsetY[3] += 50;
            }
            setOffset += 180;
        }


        float commonOffset = -0.5f * (80 * 2 - setOffset);
        for (int i = 0; i < 4; ++i)
        {
            mOffsetY[i] += commonOffset;
        }

        GameObject label = transform.FindChild("Label").gameObject;
        Vector3 labelPos = new Vector3(mLabelBasePos.x,
                                       mLabelBasePos.y+commonOffset,
                                       mLabelBasePos.z);
        label.transform.localPosition = labelPos;
    }

    public void UpdateRewardInfo(int stageId)
    {
        mCoin.SetActive(false);
        mIngot.SetActive(false);
        mBag.gameObject.SetActive(false);
        mCard.gameObject.SetActive(false);

        StageData stageData = Prop.propStage.Get(stageId);
        StageDataReward rewardData = stageData.Reward;

        // Restoring the base positions first keeps offsets from piling up when this is called
        // again for another stage.
        mCoin.transform.localPosition = mBasePos[0];
        mIngot.transform.localPosition = mBasePos[1];
        mBag.transform.localPosition = mBasePos[2];
        mCard.transform.localPosition = mBasePos[3];

        calcOffsetPosY(stageId);

        if (rewardData.Coin != 0)
        {
            mCoin.SetActive(true);
            mCoin.transform.FindChild("Num").GetComponentInChildren<UILabel>().text = rewardData.Coin.ToString();
            rewardCoinNum = rewardData.Coin;

            Vector3 coinPos = new Vector3(mCoin.transform.localPosition.x,
                                          mCoin.transform.localPosition.y + mOffsetY[0],
                                          mCoin.transform.localPosition.z);
            mCoin.transform.localPosition = coinPos;
        }
        if (rewardData.Ingot != 0)
        {
            Vector3 ingotPos = new Vector3(mIngot.transform.localPosition.x,
                                         mIngot.transform.localPosition.y + mOffsetY[1],
                                         mIngot.transform.localPosition.z);
            mIngot.transform.localPosition = ingotPos;

            mIngot.SetActive(true);
            mIngot.transform.FindChild("Num").GetComponentInChildren<UILabel>().text = rewardData.Ingot.ToString();
            rewardIngotNum = rewardData.Ingot;
        }
        if (rewardData.ItemID != 0)
        {
            Vector3 itemPos = new Vector3(mBag.transform.localPosition.x,
                                          mBag.transform.localPosition.y + mOffsetY[2],
                                          mBag.transform.localPosition.z);
            mBag.transform.localPosition = itemPos;

            mBag.gameObject.SetActive(true);
            // The bag entry shows the icon of the item looked up by ItemID in the item table.
            ItemData itemData = Prop.propItem.Get(rewardData.ItemID);
            mBag.transform.FindChild("BagTex").GetComponent<UISprite>().spriteName = itemData.Icon;
        }
        if (rewardData.CardID != 0)
        {
            Vector3 cardPos = new Vector3(mCard.transform.localPosition.x,
                                         mCard.transform.localPosition.y + mOffsetY[3],
                                         mCard.transform.localPosition.z);
            mCard.transform.localPosition = cardPos;
            mCard.gameObject.SetActive(true);
            mCard.GetComponentInChildren<CardSmall>().UpdateView(rewardData.CardID);
            // The card is active only while CardSmall fills it in, then it stays hidden until
            // ActiveCardObject is called.
            mCard.gameObject.SetActive(false);
        }
    }

    public void ActiveCardObject()
    {
        mCard.gameObject.SetActive(true);
    }

}
