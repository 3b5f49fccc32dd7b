/*
 * A card-set shortcut for a selection list. It never offers deletion, and it acts as a toggle in
 * group 10. It redraws itself from the card set that CardSetMgr returns for its serial number. A
 * missing or empty set shows only the select hint on the first country background. A filled set
 * shows its name, its cost, the invalid and cost-lack markers, and the background for its country.
 */
using UnityEngine;

public class UIShortcutCardSetSelect : UIShortcutCardSet
{
	public const string titleSelect = "cardset_select";

    public override void Init(int sn)
    {
        base.Init(sn);
    }

	protected override void Awake()
	{
		base.Awake();
		btnDelete.gameObject.SetActive(false);
	}

	public override void ProcBindContainer()
	{
		var toggle = GetComponent<UIToggle>();
		toggle.enabled = true;
		// UIToggle switches off the other toggles in the same non-zero group, so only one set in
		// the list stays selected.
		toggle.group = 10;
	}

    public override void ProcUpdateView()
    {
        CardSet item = CardSetMgr.Instance.GetItemBySn(mSn);
        if (item == null || item.IsEmpty())
        {
            spriteHint.enabled = true;
            spriteHint.spriteName = titleSelect;
            
            spriteInvalid.gameObject.SetActive(false);
            spriteCostLack.gameObject.SetActive(false);
            labelName.gameObject.SetActive(false);
            labelCost.gameObject.SetActive(false);

            // Index 0 of spriteCountryBg and cardSetTags is the slot for a set with no country.
            btnOpen.normalSprite = spriteCountryBg[0];
            if (mContainer != null)
            {
                // The tag is only changed while the shortcut belongs to a container.
                tag = cardSetTags[0];
            }
        }
        else
        {
            spriteHint.enabled = false;
            spriteInvalid.gameObject.SetActive(!item.IsValid());
            // The cost-lack marker needs all four conditions: the set is valid, its cost is
            // lacking, bootcamp block 10057 does not apply, and the player's maximum card cost is
            // at least 10.
            spriteCostLack.gameObject.SetActive(item.IsValid() && item.IsCostLack() && !BootcampMgr.Instance.CheckBlockById(10057, true) && PlayerData.CardSetMaxCardCost >= 10);

            labelName.gameObject.SetActive(true);
            labelName.text = item.Name;
            labelCost.gameObject.SetActive(true);
            labelCost.text = item.Cost.ToString();

			btnOpen.normalSprite = spriteCountryBg[item.Country];
            if (mContainer != null)
            {
                tag = cardSetTags[item.Country];
            }
        }       
    }

    public override void ProcInvalid()
    {
        // An invalid shortcut removes itself from its container, so mContainer must be set by
        // then.
        mContainer.DestroyShortcut(this);
    }
}
