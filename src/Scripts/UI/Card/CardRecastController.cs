/*
 * Drives the side panel for recasting a single card. UpdateView reads the card config, fills the
 * compose and decompose costs through UpdateRecastView, picks the resource icon and player balance
 * to show, and rebuilds the keyword tips with UpdateKeywordView. The switch button and keyword
 * table are hidden at the end of UpdateView and shown again by delayed ShowButton and ShowKeyword
 * calls, which each new UpdateView cancels first. iconName and playerdata are shared between
 * UpdateRecastView and UpdateView, which overrides them for resource type 13. The switch button
 * toggles between the recast panel and the keyword table.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardRecastController : MonoBehaviour
{
    private UISprite spriteRecast;
    public OwnSoul ownsoul;
    /// <summary>
    /// Resource icon name shared by UpdateRecastView and UpdateView. It keeps its previous value
    /// when a resource type matches no case.
    /// </summary>
    private string iconName;
    /// <summary>
    /// The player's balance of the selected resource, passed to OwnSoul for display. Like iconName,
    /// it is left unchanged for unlisted resource types.
    /// </summary>
    private int playerdata;
    private UILabel labelCompose;
    private UILabel labelDecompose;
    private UIButton btnCompose;
    private UIButton btnDecompose;
    private UILabel priceCompose;
    private UILabel priceDecompose;
    private UITable tableKeyword;
    private UIButton btnSwitch;
    public float showKeywordDelay = 0.2f;

    public UILabel LabelCompose
    {
        get { return labelCompose; }
    }

    public UILabel LabelDecompose
    {
        get { return labelDecompose; }
    }

    public UILabel PriceDecompose
    {
        get { return priceDecompose; }
    }

    public UIButton BtnSwitch
    {
        get { return btnSwitch; }
    }

    /// <summary>
    /// Child paths under RecastPanel are fixed, so a missing child throws here. The PopupScale
    /// callback makes pending bootcamp steps run whenever the recast panel pops up.
    /// </summary>
    private void Awake()
    {
        iconName = "icon_soul";
        playerdata = 0;
        spriteRecast = transform.FindChild("RecastPanel").GetComponent<UISprite>();
        ownsoul = spriteRecast.transform.FindChild("Own_Soul").GetComponent<OwnSoul>();
        btnCompose = spriteRecast.transform.FindChild("Compose").GetComponent<UIButton>();
        btnDecompose = spriteRecast.transform.FindChild("Decompose").GetComponent<UIButton>();
        labelCompose = spriteRecast.transform.FindChild("Compose/ValueSoul/Label").GetComponent<UILabel>();
        labelDecompose = spriteRecast.transform.FindChild("Decompose/ValueSoul/Label").GetComponent<UILabel>();
        priceCompose = spriteRecast.transform.FindChild("Compose/Goods_Price/Number").GetComponent<UILabel>();
        priceDecompose = spriteRecast.transform.FindChild("Decompose/Goods_Price/Number").GetComponent<UILabel>();
        tableKeyword = transform.FindChild("KeywordTable").GetComponent<UITable>();
        btnSwitch = transform.FindChild("BtnSwitch").GetComponent<UIButton>();

        UIEventListener.Get(btnSwitch.gameObject).onClick = this.OnClickButtonSwitch;

        spriteRecast.GetComponent<PopupScale>().onPopup = this.OnPopupRecastPanel;
    }

    private void OnPopupRecastPanel()
    {
        BootcampStepMgr.Instance.ExecuteAll();
    }

    // 点击那个炼卡夹页按钮
    private void OnClickButtonSwitch(GameObject go)
    {
        // Does nothing during a pvp match or when the parent container has no centered shortcut.
        if (MainContainer.pvpMatching)
        {
            HintContainer.Create(GameConfig.Prop.GetText(10217));
            return;
        }
        CardRecastContainer container = NGUITools.FindInParents<CardRecastContainer>(this.transform);
        UIShortcutRecastCard shortcut = container.GetCenteredShortcut();
        if (shortcut == null)
        {
            return;
        }

        // The two panels always show opposite states: an open recast panel is closed and the
        // keyword table shown, and the reverse.
        bool opposite = spriteRecast.gameObject.activeSelf;
        tableKeyword.gameObject.SetActive(opposite);		// 隐藏卡牌详细信息面板

        PopupScale.SetActive(spriteRecast.gameObject, !opposite);	// 展开进入卡牌侧边的炼卡界面 
    }

    /// <summary>
    /// A negative compose value marks a card that cannot be composed (UpdateView passes -1 for
    /// hidden cards), which disables the button. Compose 0 enables it with the Label_449 text.
    /// Color 6 or higher forces the button on with zero prices, whatever compose is. Costs the
    /// player cannot cover are wrapped in red NGUI color tags.
    /// </summary>
    public void UpdateRecastView(int compose, int decompose, int composeCoin, int decomposeCoin, int restype,int color)
    {
        int soul = PlayerData.Soul;
        int coin = PlayerData.Coin;

        btnCompose.isEnabled = compose != 0;
        UILabel labelComposeText = btnCompose.transform.Find("Label").GetComponent<UILabel>();
        if (compose > 0)
        {
            btnCompose.isEnabled = true;
            labelComposeText.text = Localization.Get("Label_40");
        }
        else if (compose == 0)
        {
            btnCompose.isEnabled = true;
            labelComposeText.text = Localization.Get("Label_449");
        }
        else
        {
            btnCompose.isEnabled = false;
            labelComposeText.text = Localization.Get("Label_40");
        }

        if(color>=6)
        {
            btnCompose.isEnabled = true;
            priceCompose.text = "0";
            labelCompose.text = "0";
            labelComposeText.text = Localization.Get("Label_449");
        }
        
        // Decompose is enabled for any nonzero value, negatives included.
        btnDecompose.isEnabled = decompose != 0;

        // Clamped after the enable checks, so a -1 from a hidden card displays as zero in the
        // labels below.
        compose = Mathf.Max(0, compose);
        composeCoin = Mathf.Max(0, composeCoin);
        // Picks the icon and the matching player balance for the resource type. Types not listed
        // keep the previous values.
        switch (restype)
        {
            case 0:
                iconName = "icon_soul";
                playerdata = PlayerData.Coin;
                break;
            case 1:
                iconName = "icon_Ingot";
                playerdata = PlayerData.Ingot;
                break;
            case 8:
                iconName = "icon_black_diamond";
                playerdata = PlayerData.BlackDiamond;
                break;
            case 2:
                iconName = "icon_soul";//已经不区分武魂与精魄了
                playerdata = PlayerData.Soul;
                break;
            case 11:
                iconName = "icon_fragment";
                playerdata = PlayerData.Fragment;
                break;
            case 10:
                iconName = "icon_Iron";
                playerdata = PlayerData.Iron;
                break;
            default:
                break;
        }
        // Skipped for color 6 and up, so the zero prices set above stay. Prices show negated and
        // are checked against coins and soul, not against playerdata. For example, compose 20 with
        // 10 soul gives a red -20.
        if(color<6)
        {
            priceCompose.text = coin < composeCoin ? string.Format(@"[FF0000]{0}[-]", -composeCoin) : (-composeCoin).ToString();
            labelCompose.text = soul < compose ? string.Format(@"[FF0000]-{0}[-]", compose) : string.Format(@"-{0}", compose);
        }
        

        // Decompose always shows its gain with a plus sign. Its coin price is negated like the
        // compose one and turns red when coins fall short.
        labelDecompose.text = string.Format(@"+{0}", decompose);
        priceDecompose.text = coin < decomposeCoin ? string.Format(@"[FF0000]{0}[-]", -decomposeCoin) : (-decomposeCoin).ToString();
    }

    /// <summary>
    /// Reuses existing tip children by position and creates new ones when there are more keywords
    /// than children. It then destroys, from the end backwards, the children beyond the keyword
    /// count. For example, 2 children and 3 keywords create one tip, while 4 children and 1 keyword
    /// destroy indices 3, 2 and 1. A null set removes every tip.
    /// </summary>
    public void UpdateKeywordView(HashSet<int> keywords)
    {
        int count = 0;
        int max = tableKeyword.transform.childCount;

        if (keywords != null)
        {
            foreach (int kid in keywords)
            {
                GameConfig.KeywordData keyword = GameConfig.Prop.propKeyword.Get(kid);

                SkillKeywordTip tip;
                if (count >= max)
                {
                    tip = SkillKeywordTip.Create();
                    tip.transform.parent = tableKeyword.transform;
                    tip.transform.localScale = Vector3.one;
                }
                else
                {
                    Transform child = tableKeyword.transform.GetChild(count);
                    child.gameObject.SetActive(true);
                    tip = child.GetComponent<SkillKeywordTip>();
                }

                tip.UpdateText(keyword.Keyword, keyword.Comment);

                count++;
            }
        }
        for (int i = max - 1; i >= count; i--)
        {
            Transform child = tableKeyword.transform.GetChild(i);
            NGUITools.Destroy(child.gameObject);
        }

        // Asks the table to lay out the tips again on its next update.
        tableKeyword.repositionNow = true;
    }

    public void UpdateView(int cardId)
    {
        // Cancelling the pending calls scheduled for a previous card means only those scheduled
        // below fire.
        CancelInvoke("ShowButton");
        CancelInvoke("ShowKeyword");

        GameConfig.PropCard prop = GameConfig.Prop.propCard;
        GameConfig.CardData card = prop.Get(cardId);
        // Recast values are filled only when the card exists and BootcampMgr does not report block
        // 10016. The keyword update further down needs only the card.
        if (card != null && !BootcampMgr.Instance.CheckBlockById(10016))
        {
            // Hidden cards pass -1 for compose and its coin cost, which UpdateRecastView treats as
            // not composable.
            int compose = card.IsHide() ? -1 : card.compose;
            int composeCost = card.IsHide() ? -1 : card.composeCostCoin;
            int decompose = card.decompose;
            UpdateRecastView(compose, decompose, composeCost, card.decomposeCostCoin, card.resType, card.Args.Color);

            // Resource type 13 replaces the icon and balance chosen by UpdateRecastView with the
            // chip count for the card's country. Countries 1 to 4 map to MakeCardChipList indices
            // 0 to 3; other countries keep the earlier values.
            if (card.resType == 13)
            {
                if(card.Args.Country == 1)/*魏国*/
                {
                    playerdata = PlayerData.MakeCardChipList[0];
                    iconName = "icom_piece_wei";
                }
                if (card.Args.Country == 2)/*蜀国*/
                {
                    playerdata = PlayerData.MakeCardChipList[1];
                    iconName = "icom_piece_shu";
                }
                if (card.Args.Country == 3)/*吴国*/
                {
                    playerdata = PlayerData.MakeCardChipList[2];
                    iconName = "icom_piece_wu";
                }
                if (card.Args.Country == 4)/*群雄*/
                {
                    playerdata = PlayerData.MakeCardChipList[3];
                    iconName = "icom_piece_qun";
                }
            }
             
            spriteRecast.transform.Find("Compose/ValueSoul").GetComponent<UISprite>().spriteName = iconName;

            spriteRecast.transform.Find("Decompose/ValueSoul").GetComponent<UISprite>().spriteName = iconName;

            // OwnSoul receives the final icon and balance, including any type 13 override above.
            ownsoul.playerdate = playerdata;
            ownsoul.iconname = iconName;
            ownsoul.transform.FindChild("Icon").GetComponent<UIButton>().isEnabled = false;
            ownsoul.SetView(playerdata, iconName);


            // The switch button appears after showKeywordDelay seconds. Until then it stays hidden
            // by the last lines of this method.
            Invoke("ShowButton", showKeywordDelay);
            // For card types other than 1, the compose cost comes from the make tables instead of
            // the card's compose value: type 3 needs iron from propMakeEquip, and type 2 needs
            // fragments from propMakeTips. Without a matching entry, the compose button is
            // disabled and shows 0 with the soul icon.
            if (card.Args.Ctype!=1)//默认的卡牌皆要武魂显示
            {
                priceCompose.text = "0";// 炼卡金币始终为 0
                bool found = false;
                string stuff = string.Empty;
                int need = 0;
                switch (card.Args.Ctype)
                {
                    case 3:
                        GameConfig.MakeEquipData dataEquip = GameConfig.Prop.propMakeEquip.Get(cardId);
                        if (dataEquip != null)
                        {
                            found = true;
                            stuff = "icon_Iron";
                            need = dataEquip.NeedsIron;
                        }
                        break;
                    case 2:
                        GameConfig.MakeTipsData dataTips = GameConfig.Prop.propMakeTips.Get(cardId);
                        if (dataTips != null)
                        {
                            found = true;
                            stuff = "icon_fragment";
                            need = dataTips.NeedsFragment;
                        }
                        break;
                    default:
                        break;
                }
                if (found)
                {
                    btnCompose.isEnabled = true;
                    labelCompose.text = need.ToString();
                    spriteRecast.transform.Find("Compose/ValueSoul").GetComponent<UISprite>().spriteName = stuff;
                }
                else
                {
                    btnCompose.isEnabled = false;
                    labelCompose.text = "0";
                    spriteRecast.transform.Find("Compose/ValueSoul").GetComponent<UISprite>().spriteName = "icon_soul";
                }
 
            }
        }
        if (card != null)
        {
            UpdateKeywordView(card.keywords);

            // When the recast panel is closed, the keyword table is scheduled to appear after the
            // delay, and the recast panel is kept closed.
            if (!NGUITools.GetActive(spriteRecast))
            {
                Invoke("ShowKeyword", showKeywordDelay);
                PopupScale.SetActive(spriteRecast.gameObject, false);
            }
        }

        // Both start hidden here. ShowButton and ShowKeyword bring them back after the delay.
        btnSwitch.gameObject.SetActive(false);
        tableKeyword.gameObject.SetActive(false);
    }

    public void ShowButton()			// 显示“炼卡”、“分解”按扭
    {
        // Pending bootcamp steps run only once the button is visible.
        btnSwitch.gameObject.SetActive(true);
        BootcampStepMgr.Instance.ExecuteAll();
    }

    public void ShowKeyword()			// 显示卡牌关键词
    {
        tableKeyword.gameObject.SetActive(true);
    }
}
