/*
 * Shows one routine task entry in the task grid, identified only by the sn set through Init. Each
 * view refresh reads the task from RoutineMgr by that sn. An entry whose task has disappeared
 * reports itself invalid, and its container destroys it. GetRewardIngot plays the claim effect: it
 * stamps the entry as received and flies reward icons to the coin counter.
 */
using UnityEngine;
using GalaxyUtility;

public class UIShortcutRoutine : UIShortcut {
	private int mSn;
    private GoodsPrice reward;
    private UILabel labelTitle;
    private UILabel labelDescription;
    private UILabel labelCount;
    private UISprite spriteRecieved;
    private UISprite spriteHighlight;
	public string msgFmt = "[523706]{0}[-]";
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void Init(int sn){
		mSn = sn;
	}
	
	public int Sn{
		get {
			return mSn;
		}
	}
	
	void Awake(){
        labelTitle = transform.Find("Title").GetComponent<UILabel>();
        labelDescription = transform.Find("Description").GetComponent<UILabel>();
        labelCount = transform.Find("Count").GetComponent<UILabel>();
        spriteRecieved = transform.Find("Recieved").GetComponent<UISprite>();
        spriteHighlight = transform.Find("Highlight").GetComponent<UISprite>();
        reward = transform.Find("Goods_Price").GetComponent<GoodsPrice>();
	}

    /// <summary>
    /// The container is inherited from UIShortcut and is expected to be set when the shortcut was
    /// added.
    /// </summary>
    public override void ProcInvalid()         
    {
		mContainer.DestroyShortcut(this);
    }
	
	public override bool IsValid()             
    {
		var item = RoutineMgr.Instance.GetItemBySn(mSn);
		return item != null;
	}
    
	/// <summary>
	/// The text is passed through StrUtility.ColorString twice, once with the '$' marker and a
	/// purple tag, then with the '&lt;' marker and a blue tag.
	/// </summary>
	private static string ColorSkillComment(string comment){
		string str = StrUtility.ColorString(comment, '$', "[CC66FF]");
		return StrUtility.ColorString (str, '<', "[3399FF]");
	}
	
	/// <summary>
	/// Finished tasks show the received stamp and their button is disabled. The highlight appears
	/// only while a reward can be claimed.
	/// </summary>
	public override void ProcUpdateView()
    {
		var item = RoutineMgr.Instance.GetItemBySn(mSn);

        if(item == null)
			return;

        labelTitle.text = item.Title;
		labelDescription.text = ColorSkillComment(string.Format(msgFmt, item.Description));
        labelCount.text = item.GetProcessText();
        reward.UpdateView(item.RewardType, item.RewardNum);
        spriteRecieved.gameObject.SetActive(item.IsFinished());
        spriteHighlight.gameObject.SetActive(item.CanGetReward());
        GetComponent<UIButton>().isEnabled = !item.IsFinished();
	}

	/// <summary>
	/// Returns false without any effect when the reward widget is inactive. Otherwise it replays
	/// the received stamp tween and flies the reward amount to the first OwnCoin found. That
	/// counter refreshes after 0.8 seconds.
	/// </summary>
	public bool GetRewardIngot(AudioClip audioCoinExplode, AudioClip audioCoinGain){
		if(!reward.gameObject.GetActive()){
			return false;
		}

		spriteRecieved.gameObject.SetActive(true);
		var tween = spriteRecieved.GetComponent<UITweener>();
		tween.ResetToBeginning();
		tween.PlayForward();

		var sourceIcon = reward.GetIcon();
		var num = reward.GetNum();

		var ownCoin = FindObjectOfType<OwnCoin>();
		var targetIcon = ownCoin.GetIcon();

		UIFlyTo.Begin(sourceIcon.gameObject, targetIcon.gameObject,
		              "Prefabs/UI/Battle/BattleResultCoin", num, audioCoinExplode, audioCoinGain);
		ownCoin.UpdateAfterSeconds(0.8f);
		return true;
	}
}
