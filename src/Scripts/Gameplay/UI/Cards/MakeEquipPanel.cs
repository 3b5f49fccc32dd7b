/*
 * Runs a popup for making one equipment or tips card by spending iron or fragments, and for
 * learning the next level of the matching make skill. Callers get a panel from Instance, which
 * reuses a live one or builds one from the prefab, and then call Init in the same frame, because
 * Start draws the view from makeType and makeCid. Picking a card opens MakeEquipSelectContainer,
 * and its onSelect callback writes makeCid back here and redraws. Confirm only checks skill and
 * resource locally and sends the request; GetCard handles the made card by showing a hint and
 * flying it to the card-set button. Hide only raises a flag, and Update does the close animation
 * and destroy once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class MakeEquipPanel : MonoBehaviour {

    /// <summary>
    /// Played in Start when the panel opens; closeSound is played by Update when teardown starts.
    /// </summary>
    public AudioClip openSound;
	public AudioClip closeSound;
  
	/// <summary>
	/// Close request set by Hide and cleared again by Instance when the same panel is reused.
	/// Update acts on it at most once, because it also sets destroyed.
	/// </summary>
	protected bool invalid = false;
	/// <summary>
	/// Set once teardown has begun, so Update does not repeat it and Instance makes a fresh panel
	/// instead of returning one that is scaling away.
	/// </summary>
	protected bool destroyed = false;
	
	/// <summary>
	/// Returns the first live panel FindObjectOfType finds, or creates one if there is none or the
	/// one found is already being destroyed. Clearing invalid on reuse cancels a Hide that Update
	/// has not yet acted on.
	/// </summary>
	public static MakeEquipPanel Instance {
		get {
   			MakeEquipPanel panel = FindObjectOfType(typeof(MakeEquipPanel)) as MakeEquipPanel;
	        if (panel == null || panel.destroyed) {
	        	panel = Create();
	        } else {
	        	panel.invalid = false;
	        }
            return panel;
		}
	}
	
	/// <summary>
	/// Instantiates the prefab from Resources as a child of the top UI root and returns its
	/// MakeEquipPanel component, so the prefab must carry that component.
	/// </summary>
	private static MakeEquipPanel Create () {
		UIRoot root = NGUIHelper.GetTopRoot ();
		GameObject prefab = Resources.Load<GameObject> ("Prefabs/UI/CardSet/Make_Equip_Panel");
		GameObject obj = NGUITools.AddChild (root.gameObject, prefab);
		MakeEquipPanel panel = obj.GetComponent<MakeEquipPanel> ();
		return panel;
	}
	
	/// <summary>
	/// Binds the buttons by child path. Each path must exist in the prefab, because Find returning
	/// null would throw here.
	/// </summary>
	private void Awake () 
	{
        UIEventListener.Get(transform.Find("MainContainer/ButtonConfirm").gameObject).onClick = onButtonConfirmClick;
        UIEventListener.Get(transform.Find("MainContainer/Make/Card").gameObject).onClick = onSelectMakeCardClick;
        UIEventListener.Get(transform.Find("MainContainer/Skill/ButtonLearn").gameObject).onClick = onButtonLearnSkillClick;
        UIEventListener.Get(transform.Find("ButtonCardSet").gameObject).onClick = onButtonCardSetClick;
        
        UIEventListener.Get(transform.Find("MainContainer/Make/Own/Plus").gameObject).onClick = onButtonPlusClick;

        // The PopupScale open animation calls onPopup when it finishes, which lets pending
        // bootcamp steps run only once the panel is fully shown.
        transform.Find("MainContainer").GetComponent<PopupScale>().onPopup = onPopup;
	}

    private void onPopup()
    {
        BootcampStepMgr.Instance.ExecuteAll();
    }
	
	public void Hide() {
		invalid = true;
	}
	
	/// <summary>
	/// type selects the equipment or tips branch of every switch below. Any other value falls
	/// through each switch and leaves default values. A cid above 0 sets locked, which UpdateView
	/// uses to disable the card picker and hide the Info label. Nothing here resets locked, so a
	/// reused panel stays locked once it has been given a card. A cid of 0, as the type selector
	/// passes, leaves the card to be picked.
	/// </summary>
	public void Init (int type, int cid)
	{
		makeType = type;
		makeCid = cid;
        if (cid > 0)
        {
            locked = true;
        }
	}

    /// <summary>
    /// Rewrites only the skill label. The next level's upgrade cost comes from the propAnyTime row
    /// for level + 1; for example, a stored SkillEquip of 2 reads row 3. A cost of -1 hides the
    /// learn button. The label shows level + 1, so stored levels are displayed one higher.
    /// </summary>
    public void UpdateSkill()
    {
        string stringKey = string.Empty;
        int level = 0;
        int cost = 0;
        switch (makeType)
        {
            case CardSetMgr.FILTER_EQUIP:
                stringKey = "Label_417";
                level = PlayerData.SkillEquip;
                cost = GameConfig.Prop.propAnyTime.Get(level + 1).UpgradeSkillEquip;
                break;
            case CardSetMgr.FILTER_TIPS:
                stringKey = "Label_421";
                level = PlayerData.SkillTips;
                cost = GameConfig.Prop.propAnyTime.Get(level + 1).UpgradeSkillTips;
                break;
        }

        Transform mainContainer = transform.Find("MainContainer");

        mainContainer.Find("Skill").GetComponent<UILabel>().text = string.Format(Localization.Get(stringKey), level+1, GameConfig.Prop.stringTable.CardFilterSubTitles[CardSetMgr.FILTER_EQUIP][level + 1]);
        if (cost == -1)
        {
            mainContainer.Find("Skill/ButtonLearn").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reads the current iron or fragment amount and hands it to UILabelCounter.Begin with a 0.5
    /// second duration. UpdateView records the last shown amount in the counter's fromNum.
    /// </summary>
    public void UpdateResource()
    {
        int resourceNum = 0;
        switch (makeType)
        {
            case CardSetMgr.FILTER_EQUIP:
                resourceNum = PlayerData.Iron;
                break;
            case CardSetMgr.FILTER_TIPS:
                resourceNum = PlayerData.Fragment;
                break;
        }

        Transform mainContainer = transform.Find("MainContainer");

        UILabel resourceNumLabel = mainContainer.Find("Make/Own/Num").GetComponent<UILabel>();
        UILabelCounter.Begin(resourceNumLabel, 0.5f, resourceNum);
    }
    
	/// <summary>
	/// Runs after Init when the panel is used as Instance followed by Init, so UpdateView sees the
	/// chosen type and card.
	/// </summary>
	void Start() 
	{
		NGUITools.PlaySound(openSound);
        UpdateView();
	}
	
	/// <summary>
	/// Teardown is deferred to Update so that Hide can be undone by Instance within the same frame.
	/// </summary>
	void Update () 
	{
		if (invalid && !destroyed) {
			PopupScale.ScaleDownAndDestory(transform.FindChild("MainContainer").gameObject, gameObject);
			NGUITools.PlaySound(closeSound);
			destroyed = true;
        }
	}
    
    /// <summary>
    /// One of CardSetMgr.FILTER_EQUIP or FILTER_TIPS, set by Init.
    /// </summary>
    int makeType;
    /// <summary>
    /// Id of the card to make. 0 means none has been picked, and UpdateView then hides the small
    /// card.
    /// </summary>
    int makeCid;
    /// <summary>
    /// True when Init was given a card, which keeps the card picker disabled.
    /// </summary>
    bool locked = false;

    /// <summary>
    /// Looks up the make recipe for makeCid. If there is no recipe, including when makeCid is 0,
    /// the click does nothing. The skill check comes before the resource check, so a player short
    /// on both only sees the skill hint. Only the request is sent here; the made card arrives later
    /// through GetCard.
    /// </summary>
    void onButtonConfirmClick(GameObject go)
    {
        switch (makeType)
        {
            case CardSetMgr.FILTER_EQUIP:
                GameConfig.MakeEquipData meData = GameConfig.Prop.propMakeEquip.Get(makeCid);
                if (meData != null)
                {
                    if (meData.NeedsSkill > PlayerData.SkillEquip)                        
                    {
                        // NeedsSkill + 1 is passed because levels are shown one higher than they
                        // are stored, matching UpdateSkill.
                        HintContainer.Create(GameConfig.Prop.GetText(10708, meData.NeedsSkill+1, GameConfig.Prop.stringTable.CardFilterSubTitles[CardSetMgr.FILTER_EQUIP][meData.NeedsSkill+1]));
                        return;
                    }
                    if (meData.NeedsIron > PlayerData.Iron)
                    {
                        HintContainer.Create(GameConfig.Prop.GetText(10702));
                        return;
                    }
                    Server.Send(NetProtocol.Server.makeEquip(meData.Id));
                }
                break;
            case CardSetMgr.FILTER_TIPS:
                GameConfig.MakeTipsData mtData = GameConfig.Prop.propMakeTips.Get(makeCid);                
                if (mtData != null)
                {
                    if (mtData.NeedsSkill > PlayerData.SkillTips)                        
                    {
                        HintContainer.Create(GameConfig.Prop.GetText(10705, mtData.NeedsSkill+1, GameConfig.Prop.stringTable.CardFilterSubTitles[CardSetMgr.FILTER_EQUIP][mtData.NeedsSkill+1]));
                        return;
                    }
                    if (mtData.NeedsFragment > PlayerData.Fragment)
                    {
                        HintContainer.Create(GameConfig.Prop.GetText(10701));
                        return;
                    }
                    Server.Send(NetProtocol.Server.makeTips(mtData.Id));
                }
                break;
        }
    }

    /// <summary>
    /// Reuses or opens the selection list, fills it for the current type and makes OnSelectShowCard
    /// its single onSelect callback, replacing any earlier one.
    /// </summary>
    void onSelectMakeCardClick(GameObject go)
    {
        MakeEquipSelectContainer msc = MakeEquipSelectContainer.Instance;
        msc.UpdateView(makeType);
        msc.onSelect = OnSelectShowCard;
    }

    /// <summary>
    /// Builds the learn-skill confirmation for the current type. cost is the upgrade price of the
    /// next level, read from propAnyTime at currentLevel + 1. The callbacks capture cost and check
    /// the resource only when the player confirms, then send the learn request. A cost of -1
    /// returns before any box is shown. The prompt shows currentLevel + 2, which is the display
    /// level of the skill being learned; for example, stored level 1 is shown as 2, so it asks for
    /// 3.
    /// </summary>
    void onButtonLearnSkillClick(GameObject go)
    {
        int costItemSn = 0;
        int currentLevel = 0;
        int cost = 0;
        int notifyConfirmString = 0;
        NotifyBox.NotifyBoxFunc learnSkillCallback = null;

        switch (makeType)
        {
            case CardSetMgr.FILTER_EQUIP:
                costItemSn = 10;
                currentLevel = PlayerData.SkillEquip;
                cost = GameConfig.Prop.propAnyTime.Get(currentLevel + 1).UpgradeSkillEquip;
                notifyConfirmString = 10706;
                learnSkillCallback = () =>
                {
                    if (cost > PlayerData.Iron)
                    {
                        HintContainer.Create(GameConfig.Prop.GetText(10707));
                        return;
                    }
                    Server.Send(NetProtocol.Server.learnSkillEquip());
                };
                break;
            case CardSetMgr.FILTER_TIPS:
                costItemSn = 11;
                currentLevel = PlayerData.SkillTips;
                cost = GameConfig.Prop.propAnyTime.Get(currentLevel + 1).UpgradeSkillTips;
                notifyConfirmString = 10703;
                learnSkillCallback = () =>
                {
                    if (cost > PlayerData.Fragment)
                    {
                        HintContainer.Create(GameConfig.Prop.GetText(10704));
                        return;
                    }
                    Server.Send(NetProtocol.Server.learnSkillTips());
                };
                break;
        }
        if (cost == -1)
        {
            return;
        }
        // costItemSn, 10 or 11, is passed as it stands to ExpendBox together with the cost and the
        // callback.
        ExpendBox.Create(GameConfig.Prop.GetText(notifyConfirmString, currentLevel + 2), costItemSn, cost, learnSkillCallback);
    }

    /// <summary>
    /// Always loads the CardSet scene. When an ActivityMakeEquipContainer is open, it first flags
    /// this panel to close, disables the ScaleAnim under the activity container and under this
    /// panel, and sets UIButtonReturn.special.
    /// </summary>
    void onButtonCardSetClick(GameObject go)
    {
        if (ActivityMakeEquipContainer.GetInstance != null) 
        {
            Hide ();

            ScaleAnim anim;
            ActivityContainer ac = FindObjectOfType<ActivityContainer> ();
            if (ac != null) 
            {
                anim = ac.transform.GetComponentInChildren<ScaleAnim> ();
                if (anim != null) 
                {
                    anim.enabled = false;
                }
                anim = null;
            }

            anim = transform.GetComponentInChildren<ScaleAnim> ();
            if (anim != null) 
            {
                anim.enabled = false;
            }
            anim = null;

            UIButtonReturn.special = true;
        }
        UIWindowManager.LoadScene ("CardSet");
    }

    /// <summary>
    /// Called by the selection list. Ids of 0 or below are ignored, so the previous choice stays.
    /// </summary>
    void OnSelectShowCard(int cardId)
    {
        if (cardId > 0)
        {
            makeCid = cardId;
            UpdateView();
        }
    }

    /// <summary>
    /// Redraws the whole panel from makeType and makeCid. canMake is true only when a recipe row
    /// exists for makeCid, and it is what enables the confirm button. With no recipe, the cost
    /// shows 0 while the owned amount still shows.
    /// </summary>
    void UpdateView()
    {
        Transform mainContainer = transform.Find("MainContainer");

        CardSmall small = mainContainer.Find("Make/Card/Card_Small").GetComponent<CardSmall>();

        if (makeCid > 0)
        {
            small.gameObject.SetActive(true);
            small.UpdateView(makeCid);
        }
        else
        {
            small.gameObject.SetActive(false);
        }
        // A locked panel cannot reopen the selection list, and its Info hint is hidden.
        mainContainer.Find("Make/Card").GetComponent<UIButton>().isEnabled = !locked;
        if (locked) {
            mainContainer.Find("Make/Info").gameObject.SetActive(false);
        }
        bool canMake = false;
        string icon = string.Empty;
        int haveAmount = 0;
        int needsAmount = 0;
        string titleSprite = string.Empty;
        string skillDescription = string.Empty;
        string makeDescription = string.Empty;
        string confirmText = string.Empty;
        int level = 0;
        int cost = 0;

        switch (makeType)
        {
            case CardSetMgr.FILTER_EQUIP:
                GameConfig.MakeEquipData meData = GameConfig.Prop.propMakeEquip.Get(makeCid);
                if (meData != null)
                {
                    canMake = true;
                    needsAmount = meData.NeedsIron;
                }
                haveAmount = PlayerData.Iron;
                icon = "icon_Iron";
                titleSprite = "title_make_equip";
                skillDescription = "Label_417";
                makeDescription = "Label_413";
                confirmText = "Label_414";
                level = PlayerData.SkillEquip;
                cost = GameConfig.Prop.propAnyTime.Get(level + 1).UpgradeSkillEquip;
                break;
            case CardSetMgr.FILTER_TIPS:
                GameConfig.MakeTipsData mtData = GameConfig.Prop.propMakeTips.Get(makeCid);                
                if (mtData != null)
                {
                    canMake = true;
                    needsAmount = mtData.NeedsFragment;
                }
                haveAmount = PlayerData.Fragment;
                icon = "icon_fragment";
                titleSprite = "title_make_tips";
                skillDescription = "Label_421";
                makeDescription = "Label_420";
                confirmText = "Label_418";
                level = PlayerData.SkillTips;
                cost = GameConfig.Prop.propAnyTime.Get(level + 1).UpgradeSkillTips;
                break;
        }

        mainContainer.Find("Make/Cost/Resource/Icon").GetComponent<UISprite>().spriteName = icon;
        mainContainer.Find("Make/Cost/Resource/Num").GetComponent<UILabel>().text = needsAmount.ToString();
        mainContainer.Find("Make/Own/Icon").GetComponent<UISprite>().spriteName = icon;
        mainContainer.Find("Make/Own/Num").GetComponent<UILabel>().text = 
            haveAmount.ToString();
		// The counter component is added if missing and given the amount just written to the label
		// as fromNum, so that the next UpdateResource starts from what is shown.
		UILabelCounter c = NGUITools.AddMissingComponent<UILabelCounter>(mainContainer.Find ("Make/Own/Num").gameObject);
		c.fromNum = haveAmount;
        mainContainer.Find("ButtonConfirm").GetComponent<UIButton>().isEnabled = canMake;
        mainContainer.Find("ButtonConfirm/Label").GetComponent<UILabel>().text = Localization.Get(confirmText);
        mainContainer.Find("Title").GetComponent<UISprite>().spriteName = titleSprite;
        mainContainer.Find("Make/Info").GetComponent<UILabel>().text = Localization.Get(makeDescription);
        mainContainer.Find("Skill").GetComponent<UILabel>().text = string.Format(Localization.Get(skillDescription), level + 1, GameConfig.Prop.stringTable.CardFilterSubTitles[CardSetMgr.FILTER_EQUIP][level + 1]);     
        if (cost == -1)
        {
            mainContainer.Find("Skill/ButtonLearn").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Handles a made card. An id other than makeCid returns at once, so results for other cards do
    /// not touch this panel. The hint uses the recipe and card rows for cid, which are expected to
    /// exist. It then reveals the card-set button, starts the fly animation, and refreshes the
    /// opened-card shortcut for this id and the centred shortcut of an open recast container.
    /// </summary>
    public void GetCard(int cid)
    {
        if (makeCid != cid)
        {
            return;
        }

        switch (makeType)
        {
            case CardSetMgr.FILTER_EQUIP:
                HintContainer.Create(GameConfig.Prop.GetText(10714, GameConfig.Prop.propMakeEquip.Get(cid).NeedsIron, GameConfig.Prop.propCard.Get(cid).ColoredName));
                break;
            case CardSetMgr.FILTER_TIPS:
                HintContainer.Create(GameConfig.Prop.GetText(10713, GameConfig.Prop.propMakeTips.Get(cid).NeedsFragment, GameConfig.Prop.propCard.Get(cid).ColoredName));
                break;        
        }

        transform.FindChild("ButtonCardSet").gameObject.SetActive(true);
        StartCoroutine(onGetCard());

        UIShortcutOpenedCard sc = UIShortcutOpenedCard.GetItemById(cid);
        if (sc != null) 
		{
        	sc.UpdateView();
        }
        CardRecastContainer crc = FindObjectOfType<CardRecastContainer>();
        if (crc != null) 
		{
            UIShortcutRecastCard rsc = crc.GetCenteredShortcut();
            if (rsc != null)
            {
                rsc.UpdateView();
            }
        }
    }

    /// <summary>
    /// Turns off the blurred background's collider for one second, which is the flight time given
    /// in getCard, then turns it back on and runs pending bootcamp steps.
    /// </summary>
    IEnumerator onGetCard()
    {
        transform.Find("BluredBackground").GetComponent<BoxCollider2D>().enabled = false;
        GameObject card = transform.Find("MainContainer/Make/Card/Card_Small").gameObject;

        getCard(card);
        yield return new WaitForSeconds(1);

        transform.Find("BluredBackground").GetComponent<BoxCollider2D>().enabled = true;
        BootcampStepMgr.Instance.ExecuteAll();
    }

    /// <summary>
    /// Adds UIFlyTo to the small card if it is missing and flies it to the card-set button. The
    /// trailing 1 and 1 are passed as they stand.
    /// </summary>
    void getCard(GameObject sourceObject)
    {
        UIFlyTo flyTo = NGUITools.AddMissingComponent<UIFlyTo>(sourceObject);
        GameObject destObject = transform.FindChild("ButtonCardSet").gameObject;
        flyTo.FlyTo(sourceObject, destObject, 1, 1);
    }

    /// <summary>
    /// Only shows a type-specific hint. Any other type leaves text at 0 and shows nothing.
    /// </summary>
    void onButtonPlusClick(GameObject go)
    {
        int text = 0;
        switch (makeType)
        {
            case CardSetMgr.FILTER_EQUIP:
                text = 10709;
                break;
            case CardSetMgr.FILTER_TIPS:
                text = 10710;
                break;
        }

        if (text > 0)
        {
            HintContainer.Create(GameConfig.Prop.GetText(text));
        }
    }
}
