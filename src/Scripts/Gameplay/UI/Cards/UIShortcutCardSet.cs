/*
 * Shows one slot in the card-set list, bound to a CardSet by serial number. It displays the set's
 * name, cost, country flag and status, or a "new" or "buy" placeholder. Init stores the serial,
 * and ProcUpdateView redraws from CardSetMgr. Buy, Open, Create and delete are player actions that
 * refuse during PvP matching or bootcamp blocks where checked. Open and Create switch the
 * enclosing CardSetPanel into the matching state, and a confirmed delete refreshes every shortcut
 * in the container.
 */
using UnityEngine;

public class UIShortcutCardSet : UIShortcut
{
    /// <summary>
    /// Both arrays are indexed by CardSet.Country, and index 0 is used for empty slots.
    /// </summary>
    public static string[] cardSetTags = { "CardSetEmpty", "CardSetWei", "CardSetShu", "CardSetWu", "CardSetQun" };

    public static string[] spriteCountryBg = {
                                             "flag_country_empty",
                                             "flag_country_wei",
                                             "flag_country_shu",
                                             "flag_country_wu",
                                             "flag_country_qun",
                                             "flag_country_han",
                                             "flag_country_zhu",
                                             string.Empty,
                                             string.Empty,
                                             "flag_preset"
                                         };

    protected const int countryEmptyIdx = 0;

    public const string titleNew = "cardset_title_new";
    public const string titleBuy = "cardset_title_buy";

    /// <summary>
    /// A serial above 0 refers to a set. 0 or below marks a slot not yet bought, which shows
    /// titleBuy.
    /// </summary>
    protected int mSn;
    public int Sn { get { return mSn; } }

    protected UILabel labelName;
    protected UILabel labelCost;
    protected UIButton btnDelete;
    protected UIButton btnOpen;
    protected UISprite spriteHint;
    protected UISprite spriteInvalid;
    protected UISprite spriteCostLack;

    /// <summary>
    /// Returns true unless the serial is positive, the set exists and the set itself is not empty.
    /// </summary>
    public bool IsEmpty()
    {
        if (mSn > 0)
        {
            CardSet cs = CardSetMgr.Instance.GetItemBySn(mSn);
            if (cs != null)
            {
                return cs.IsEmpty();
            }
            return true;
        }
        return true;
    }

    public virtual void Init(int sn)
    {
        mSn = sn;
    }

    /// <summary>
    /// Each named child must exist in the slot prefab, because FindChild returning null would
    /// throw.
    /// </summary>
    protected virtual void Awake()
    {
        btnOpen = GetComponent<UIButton>();

		labelName = transform.FindChild ("Name").GetComponent<UILabel> ();
        labelCost = transform.FindChild("Cost").GetComponent<UILabel>();
		btnDelete = transform.FindChild ("BtnDelete").GetComponent<UIButton>();
        spriteHint = transform.FindChild("Hint").GetComponent<UISprite>();
        spriteInvalid = transform.FindChild("Invalid").GetComponent<UISprite>();
        spriteCostLack = transform.FindChild("CostLack").GetComponent<UISprite>();

        UIEventListener.Get(btnDelete.gameObject).onClick = OnClickDeleteButton;
    }

    public override void ProcBindContainer()
    {
        NGUITools.AddMissingComponent<UIDragScrollViewX>(gameObject);
    }

    /// <summary>
    /// A missing or empty set hides every detail and shows the placeholder, with "new" for an owned
    /// serial and "buy" otherwise. For a filled set, the invalid mark shows when the set is
    /// invalid. The cost-lack mark needs a valid set that lacks cost, step 10057 not blocking and a
    /// CardSetMaxCardCost of at least 10. The delete button is hidden while step 10015 blocks.
    /// </summary>
    public override void ProcUpdateView()
    {
        CardSet cs = CardSetMgr.Instance.GetItemBySn(mSn);

        if (cs == null || cs.IsEmpty())
        {
            spriteHint.enabled = true;
            if (mSn > 0)
            {
                spriteHint.spriteName = titleNew;
            }
            else
            {
                spriteHint.spriteName = titleBuy;
            }
            spriteInvalid.gameObject.SetActive(false);
            spriteCostLack.gameObject.SetActive(false);
            labelName.gameObject.SetActive(false);
			labelCost.gameObject.SetActive(false);
            btnDelete.gameObject.SetActive(false);

            btnOpen.normalSprite = spriteCountryBg[countryEmptyIdx];
            tag = cardSetTags[countryEmptyIdx];
        }
        else
        {
			spriteHint.enabled = false;
            spriteInvalid.gameObject.SetActive(!cs.IsValid());
            spriteCostLack.gameObject.SetActive(cs.IsValid() && cs.IsCostLack() && !BootcampMgr.Instance.CheckBlockById(10057, true) && PlayerData.CardSetMaxCardCost >= 10);
            labelName.gameObject.SetActive(true);
			labelName.text = cs.Name;
            labelCost.gameObject.SetActive(true);
			labelCost.text = cs.Cost.ToString();

            if (BootcampMgr.Instance.CheckBlockById(10015, true))
            {
                btnDelete.gameObject.SetActive(false);
            }
            else
            {
                btnDelete.gameObject.SetActive(true);
            }

            btnOpen.normalSprite = spriteCountryBg[cs.Country];
            tag = cardSetTags[cs.Country];
        }
    }
    
    /// <summary>
    /// The price is chosen by how many sets exist. For example, with 3 sets it reads
    /// CardSetCreateCost[3], and the prompt names set 4. Once the count reaches the table length,
    /// nothing happens. The create request is sent only after the player confirms in ExpendBox.
    /// </summary>
    public void Buy()
    {
        if (MainContainer.pvpMatching)
        {
            HintContainer.Create(GameConfig.Prop.GetText(10231));
            return;
        }
        if (BootcampMgr.Instance.CheckBlockById(10014, true))
        {
            return;
        }
        int num = CardSetMgr.Instance.Data.Count;
        int[] cosList = GameConfig.DefineValue.CardSetCreateCost;
        if (num >= cosList.Length)
        {
            return;
        }
        int cost = cosList [num];
        if (!PlayerData.CheckIngot(cost))
        {
            return;
        }
        ExpendBox.Create(
            GameConfig.Prop.GetText(10202, num + 1, cost),
            1,
            cost,
            delegate { Server.Send(NetProtocol.Server.createNewCardSet()); });
    }

    /// <summary>
    /// Opens the detail view only for an existing non-empty set.
    /// </summary>
    public void Open()
    {
        CardSet cs = CardSetMgr.Instance.GetItemBySn(mSn);
        if (cs == null || cs.IsEmpty())
        {
            return;
        }
        CardSetPanel panel = NGUITools.FindInParents<CardSetPanel>(transform);
        panel.EnterState(CardSetPanel.CARD_SET_STATE.DETAIL_CARD_SET);
        panel.DetailPanel.InitData(mSn);
    }

    /// <summary>
    /// Opens the create view only for a set that exists but is empty. An unbought slot returns here
    /// and goes through Buy.
    /// </summary>
    public void Create()
    {
        if (MainContainer.pvpMatching)
        {
            HintContainer.Create(GameConfig.Prop.GetText(10231));
            return;
        }
        CardSet cs = CardSetMgr.Instance.GetItemBySn(mSn);
        if (cs == null || !cs.IsEmpty())
        {
            return;
        }
        CardSetPanel panel = NGUITools.FindInParents<CardSetPanel>(transform);
        panel.EnterState(CardSetPanel.CARD_SET_STATE.CREATE_CARD_SET);
        panel.CreatePanel.InitData(mSn);
    }

    /// <summary>
    /// Asks for confirmation first. Delete runs only if the player accepts.
    /// </summary>
    public void OnClickDeleteButton(GameObject go)
    {
        if (MainContainer.pvpMatching)
        {
            HintContainer.Create(GameConfig.Prop.GetText(10231));
            return;
        }
        CardSet cs = CardSetMgr.Instance.GetItemBySn(mSn);
        if (cs == null || cs.IsEmpty())
        {
            return;
        }
        ConfirmBox.Create(GameConfig.Prop.GetText(10201), Delete);
    }

    static NotifyBox.NotifyBoxFunc oe;

    /// <summary>
    /// Checks the set again because it may have changed while the confirm box was open. The hint is
    /// built before Delete so the set's name is still available, and then all shortcuts are
    /// refreshed.
    /// </summary>
    void Delete()
    {
        CardSet cs = CardSetMgr.Instance.GetItemBySn(mSn);
        if (cs == null || cs.IsEmpty())
        {
            return;
        }
        HintContainer.Create(GameConfig.Prop.GetText(10221, cs.Name));
        cs.Delete();

        mContainer.UpdateAllShortcut();
    }
}
