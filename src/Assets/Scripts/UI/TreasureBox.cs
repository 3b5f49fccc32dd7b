/*
 * Drives a treasure box widget through three looks: closed below five gems, shining at five or
 * more, and open once a reward is shown. UpdateView records the gem count, chooses Close or Shine,
 * and lights one gem sprite per gem up to five. A click on a shining box that is not already
 * opening raises onStartOpenTreasureBox, loops a shake animation and sends the open request. One
 * of the Show*Reward methods then stops the shake, switches to Opened, plays the flash and fades
 * in the reward.
 */
using UnityEngine;
using GameConfig;

public class TreasureBox : MonoBehaviour
{
	public delegate void OnTreasureBoxDelegate();
    private TreasureBox.State mState;
    /// <summary>
    /// Holds one sprite per gem slot, found as Gems/Gem1 to Gems/Gem5 in Awake.
    /// </summary>
    private UISprite[] mGems = new UISprite[5];

    private UISprite mBox;
	private Transform transTmp;
	
	private int mGemNum;
    /// <summary>
    /// Set while the open request is outstanding, which blocks repeat requests until ShowReward
    /// clears it.
    /// </summary>
    private bool mIsOpening;
	
	public OnTreasureBoxDelegate onStartOpenTreasureBox;
	public OnTreasureBoxDelegate onClickOpenedTreasureBox;
	
	private MoneyReward moneyReward;
	private RewardProp rewardProp;
	private UISprite mFlash;
	
	public enum State
	{
		Close,
		Shine,
		Opened,
	};

    public TreasureBox()
    {
    }
	
	public bool IsOpening{
		get{ return mIsOpening; }
	}
	
	public MoneyReward MoneyReward{
		get{ return moneyReward; }
	}
	
	public RewardProp RewardProp{
		get{ return rewardProp; }
	}
	
	private bool IsOpened{
		get{ return mState == TreasureBox.State.Opened; }
	}
	
	public void EnableBoxClick(bool enabled)
	{
		mBox.GetComponent<UIButton>().isEnabled = enabled;
	}
	
	private void SetState(TreasureBox.State state)
    {
        switch (state)
        {
            case TreasureBox.State.Close:
                mBox.spriteName = "treasure_box_close";
                break;
            case TreasureBox.State.Shine:
                mBox.spriteName = "treasure_box_shine";
                break;
            case TreasureBox.State.Opened:
                mBox.spriteName = "treasure_box_open";
                break;
        }
        // The box is resized to the new sprite's native size.
        mBox.MakePixelPerfect();
		
		UIButton button = mBox.GetComponent<UIButton>();
		if(button != null)
		{
			// The button's normal-state sprite is kept in step, since UIButton picks the sprite it
			// shows by state.
			button.normalSprite = mBox.spriteName;
		}
        mState = state;
    }
	
	void Awake()
	{
		for(int i=0; i<5; i++)
		{
			mGems[i] = transform.Find(string.Format("Gems/Gem{0}", i+1)).GetComponent<UISprite>();
		}
		moneyReward = transform.Find("Item/Money_Reward").GetComponent<MoneyReward>();
		rewardProp =  transform.Find("Item/Reward_Prop").GetComponent<RewardProp>();
		mFlash = transform.Find("Flash").GetComponent<UISprite>();
		
		mBox = transform.Find("Box").GetComponent<UISprite>();
		UIEventListener.Get(mBox.gameObject).onClick = onTreasureBoxClick;
	}
	
	private void onTreasureBoxClick(GameObject button)
	{
		// Checks run in order: Close shows a hint, Opened raises its callback, and an opening box
		// hits an empty branch and ignores the click. Only a shining, idle box starts opening.
		if(mState == State.Close)
		{
			HintContainer.Create(GameConfig.Prop.GetText(11204/* No Tresure box */));
		}
		else if(IsOpened)
		{
			if(onClickOpenedTreasureBox != null)
			{
				onClickOpenedTreasureBox();
			}
		}
		else if(mIsOpening)
		{
		}
		else
		{
			if(onStartOpenTreasureBox != null)
			{
				onStartOpenTreasureBox();
			}
			 
			
			AnimationClip ac = animation.GetClip("TreasureBoxShake");
			// The shake loops until ShowReward stops the animation.
			ac.wrapMode = WrapMode.Loop;
			animation.Play("TreasureBoxShake"); 
			
			Server.Send(NetProtocol.Server.openBox());
			// The flag is set here so that later clicks fall into the empty opening branch.
			mIsOpening = true;
		}
	}
	
	private void ShowReward()
	{
		animation.Stop();
		
		// The default rotation is restored after the shake is stopped partway.
		transform.localRotation = Quaternion.identity;
		SetState(State.Opened);
		mIsOpening = false;
		
		mFlash.GetComponent<UISpriteAnimation>().ResetToBeginning();
		mFlash.GetComponent<UISpriteAnimation>().Play();
		
		mFlash.GetComponent<TweenAlpha>().ResetToBeginning();
		mFlash.GetComponent<TweenAlpha>().PlayForward();

	}
	
	public void ShowMoneyReward(int moneyType, int moneyNum)
	{
		ShowReward();
		moneyReward.UpdateView(moneyType, moneyNum);
		// The reward fades in to full opacity over 0.2 seconds.
		TweenAlpha.Begin(moneyReward.gameObject, 0.2f, 1f);
	}
	
	public void ShowItemReward(int itemId, int num)
	{
		ShowReward();
		rewardProp.UpdateItemInfo(itemId, num);
		TweenAlpha.Begin(rewardProp.gameObject, 0.2f, 1f);
	}
	
	public void ShowCardReward(int cardId, int num)
	{
		ShowReward();
		rewardProp.UpdateCardInfo(cardId, num);
		TweenAlpha.Begin(rewardProp.gameObject, 0.2f, 1f);
	}
	
	public void UpdateView(int gemNum)
    {
		GLog.Log(string.Format("TreasureBox.UpdateView : {0}", gemNum));
		mGemNum = gemNum;
		// Five gems are needed to shine. For example, 3 gems gives Close with Gem1 to Gem3 lit and
		// the rest transparent.
		if(mGemNum < 5)
        {
            SetState(State.Close);
		}
		else
        {
            SetState(State.Shine);         
        }
		
		for(int i=0; i<5; i++)
        {
            // Counts above five simply light all five slots.
            if (mGemNum > i)
            {
                mGems[i].alpha = 1;
            }
            else
			{
                mGems[i].alpha = 0.0f;
			}
		}  
	}

	public int GemNum()
	{
		return mGemNum;
	}
}
