/*
 * Holds a coin amount and money type, shows them through the child MoneyReward, and animates the
 * label when the amount changes.
 */
using UnityEngine;

public class BattleGambleCoin : MonoBehaviour
{
    public MoneyReward MoneyReward
    {
        get
        {
            return moneyReward;
        }
    }

    public int MoneyType
    {
        get
        {
            return mMoneyType;
        }

        set
        {
            mMoneyType = value;
        }
    }

    private void Awake()
    {
        moneyReward = transform.Find("Money_Reward").GetComponent<MoneyReward>();
    }

    private void Start()
    {
        mStarted = true;
        UpdateView();
    }

    public void UpdateView()
    {
        // Before Start runs this does nothing; Start then draws whatever values were stored, so
        // values set right after creation still appear.
        if (!mStarted) return;
        moneyReward.UpdateView(mMoneyType, mMoneyNum);
    }

    public void UpdateView(int moneyType, int moneyNum)
    {
        // Only stores the values; the display refreshes through the parameterless UpdateView or an
        // increase.
        mMoneyNum = moneyNum;
        mMoneyType = moneyType;
    }

    public  void IncreaseNum(float seconds, int num)
    {
        mMoneyNum += num;
        // num may be negative; the label counts to the new total over the given seconds.
        UILabelCounter.Begin(moneyReward.LabelCount, seconds, mMoneyNum);
    }

    public  void IncreaseNumAfterSeconds(float delay, int num)
    {
        // The total changes now, but the label only counts to it after the delay, over 0.5 s.
        mMoneyNum += num;
        Invoke("UpdateViewWithAni", delay);
    }

    private void UpdateViewWithAni()
    {
        UILabelCounter.Begin(moneyReward.LabelCount, 0.5f, mMoneyNum);
    }

    private MoneyReward moneyReward;

    private int mMoneyNum;

    private int mMoneyType;

    private bool mStarted = false;
}
