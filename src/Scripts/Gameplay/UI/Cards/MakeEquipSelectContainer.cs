/*
 * Shows a popup of the cards of one type that the player can make now, for MakeEquipPanel to
 * choose from. Instance reuses a live container or instantiates the prefab. UpdateView filters
 * propCard, orders the ids with SortCardTable and hands them to the
 * UIShortcutContainerMakeEquipSelectPage on the same object. The open animation starts when that
 * container reports its load is done, and when the scale ends the grid is repositioned and
 * bootcamp steps run. SelectShowCard passes the chosen id to onSelect and then sends OnClick to
 * the blurred background. Hide uses the same deferred flag-and-Update teardown as the make panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MakeEquipSelectContainer : MonoBehaviour
{
    public delegate void OnSelect(int cardId);
	/// <summary>
	/// Holds a single callback, assigned by MakeEquipPanel. It may be null, which SelectShowCard
	/// allows for.
	/// </summary>
	public OnSelect onSelect;
	
	protected bool invalid = false;
	protected bool destroyed = false;

    /// <summary>
    /// Set by OnLoadDone. Start reads it to decide whether to also set up the PopupScale open
    /// animation.
    /// </summary>
    private bool mLoaded = false;

    public AudioClip openSound;
    public AudioClip closeSound;

    GameObject prefab = null;

    UIShortcutContainerMakeEquipSelectPage mShortcutContainer;

    public void Hide()
    {
        invalid = true;
    }
    
    /// <summary>
    /// Same reuse rule as the make panel: a missing container, or one already being destroyed, is
    /// replaced by a new one, while reuse clears a pending Hide.
    /// </summary>
    public static MakeEquipSelectContainer Instance
    {
        get
        {
            MakeEquipSelectContainer details = FindObjectOfType(typeof(MakeEquipSelectContainer)) as MakeEquipSelectContainer;
            if (details == null || details.destroyed)
            {
                details = Create();
            }
            else
            {
                details.invalid = false;
            }
            return details;
        }
    }
    
    static MakeEquipSelectContainer Create()
    {
        UIRoot root = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/CardSet/Make_Equip_Select_Container");
        GameObject obj = NGUITools.AddChild(root.gameObject, prefab);
        MakeEquipSelectContainer details = obj.GetComponent<MakeEquipSelectContainer>();
        return details;
    }

    /// <summary>
    /// Repositions the grid once the popup has scaled in, then lets pending bootcamp steps run.
    /// </summary>
    void OnPopupScale()
    {
        mShortcutContainer.Grid.repositionNow = true;
        BootcampStepMgr.Instance.ExecuteAll();
    }

    /// <summary>
    /// Called by the shortcut container when loading finishes. It plays the open sound and the
    /// ScaleAnim, whose finish then calls OnPopupScale.
    /// </summary>
    void OnLoadDone()
    {
        mLoaded = true;
        NGUITools.PlaySound(openSound);
        ScaleAnim anim = transform.FindChild("MainContainer").GetComponent<ScaleAnim>();
        if (anim != null)
        {
            anim.Play();
            anim.onAnimFinished = OnPopupScale;
        }
    }

    /// <summary>
    /// The shortcut container must be on the same GameObject. onLoadDone is hooked here, before
    /// Start, so a load that finishes early is still seen.
    /// </summary>
    void Awake()
    {
        mShortcutContainer = GetComponent<UIShortcutContainerMakeEquipSelectPage>();
        mShortcutContainer.onLoadDone = OnLoadDone;
    }

    void Start()
    {
        if (mLoaded)
        {
            PopupScale anim = transform.FindChild("MainContainer").GetComponent<PopupScale>();
            anim.playOnStart = true;
            anim.onPopup = OnPopupScale;
        }
    }

    void Update()
    {
        if (invalid && !destroyed)
        {
            PopupScale.ScaleDownAndDestory(transform.FindChild("MainContainer").gameObject, gameObject);
            NGUITools.PlaySound(closeSound);
            destroyed = true;
        }
    }

    /// <summary>
    /// Keeps cards whose Ctype equals type, that are not hidden, and that have a recipe whose
    /// NeedsSkill is at most the player's current skill. For example, with SkillEquip 2, a recipe
    /// needing 3 is left out, and so is a card with no recipe at all. 0 and PlayerData.ShowCardList
    /// are passed as they stand.
    /// </summary>
    public void UpdateView(int type)
    {
        List<int> cardIdList = new List<int>();
        foreach (DictionaryEntry entry in GameConfig.Prop.propCard)
        {
            GameConfig.CardData cd = (GameConfig.CardData)entry.Value;
            if (cd.Args.Ctype == type && !cd.IsHide())
            {
                bool canMake = false;
                switch (type)
                {
                    case CardSetMgr.FILTER_EQUIP:
                        GameConfig.MakeEquipData meData = GameConfig.Prop.propMakeEquip.Get(cd.Id);
                        if (meData != null && meData.NeedsSkill <= PlayerData.SkillEquip)
                        {

                            canMake = true;
                        }
                        break;
                    case CardSetMgr.FILTER_TIPS:
                        GameConfig.MakeTipsData mtData = GameConfig.Prop.propMakeTips.Get(cd.Id);
                        if (mtData != null && mtData.NeedsSkill <= PlayerData.SkillTips)
                        {

                            canMake = true;
                        }
                        break;
                }
                if (canMake)
                {
                    cardIdList.Add(cd.Id);
                }
            }
        }
        cardIdList.Sort(SortCardTable);
        mShortcutContainer.UpdateView(cardIdList, 0, PlayerData.ShowCardList);
    }

    /// <summary>
    /// Builds two scores from weighted flags, with bit 1 for card id, 2 for base id, 4 for colour,
    /// 8 for cost and 16 for style. A higher bit outweighs all lower ones together, so style
    /// decides first, then cost, colour, base id and id. Colour is reversed, so a higher colour
    /// sorts first. Example: with equal style, a cost of 3 against 5 puts 8 in s2, and s1 can hold
    /// at most 7, so the result is negative and the cheaper card comes first. Both base ids must
    /// exist in propCard.
    /// </summary>
    int SortCardTable(int cardId0, int cardId1)
    {
        int baseId0 = GameConfig.CardData.GetCardBaseId(cardId0);
        int baseId1 = GameConfig.CardData.GetCardBaseId(cardId1);

        int s1 = 0;
        int s2 = 0;

        int radix = 1;
        if (cardId0 > cardId1)
        {
            s1 += radix;
        }
        else if (cardId0 < cardId1)
        {
            s2 += radix;
        }
        radix *= 2;

        if (baseId0 > baseId1)
        {
            s1 += radix;
        }
        else if (baseId0 < baseId1)
        {
            s2 += radix;
        }

        GameConfig.CardData cd0 = GameConfig.Prop.propCard.Get(baseId0);
        GameConfig.CardData cd1 = GameConfig.Prop.propCard.Get(baseId1);

        radix *= 2;
        if (cd0.Args.Color > cd1.Args.Color)
        {
            s2 += radix;
        }
        else if (cd0.Args.Color < cd1.Args.Color)
        {
            s1 += radix;
        }

        radix *= 2;
        if (cd0.Args.Cost > cd1.Args.Cost)
        {
            s1 += radix;
        }
        else if (cd0.Args.Cost < cd1.Args.Cost)
        {
            s2 += radix;
        }

        radix *= 2;
        if (cd0.GetCardStyle () > cd1.GetCardStyle ())
        {
            s1 += radix;
        }
        else if (cd0.GetCardStyle () < cd1.GetCardStyle ())
        {
            s2 += radix;
        }

        return s1 - s2;
    }

    /// <summary>
    /// The callback runs before the background click, so the panel has the new id before this list
    /// reacts.
    /// </summary>
    public void SelectShowCard(int cardId)
    {
        if (onSelect != null)
        {
            onSelect(cardId);
        }
        UIBluredBackground container = GetComponent<UIBluredBackground>();
        if (container != null && container.bluredBg != null)
        {
            container.bluredBg.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
    }
}
