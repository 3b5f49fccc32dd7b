/*
 * Shows one reward slot as either an item icon or a small card, with an optional count and an
 * optional name caption. Each Update method fills the slot and activates one of the two visuals
 * while hiding the other. An id that fails its config check returns early and leaves the previous
 * content.
 */
using UnityEngine;

public class RewardProp : MonoBehaviour
{
    UILabel labelNum;
    UILabel labelFlag;

    UISprite extendBag;
    CardSmall cardSmall;

    public bool showName;

    public UISprite ExtendBag
    {
        get
        {
            return extendBag;
        }
    }

    public CardSmall CardSmall
    {
        get
        {
            return cardSmall;
        }
    }

    void Awake()
    {
        extendBag = transform.FindChild("Item/ExtendBag").GetComponent<UISprite>();
        // Number and its Flag child are optional. Every use checks them for null, except GetNum.
        if (transform.FindChild("Number") != null)
        {
            labelNum = transform.FindChild("Number").GetComponent<UILabel>();
            if(transform.Find("Number/Flag") != null)
            {
                labelFlag = transform.Find("Number/Flag").GetComponent<UILabel>();
            }
        }
        cardSmall = GetComponentInChildren<CardSmall>();
    }

    public void UpdateItemInfo(int itemId, int num)
    {
        GameConfig.ItemData itemData = GameConfig.Prop.propItem.Get(itemId);
        if(itemData == null)
        {
            return;
        }
        extendBag.spriteName = itemData.Icon;
        if (labelNum != null)
        {
            labelNum.text = num.ToString();
        }

        extendBag.gameObject.SetActive(true);
        cardSmall.gameObject.SetActive(false);

        // The caption is the name followed by text 11302. It is set only when showName is on and a
        // Flag label exists.
        if (showName && labelFlag != null)
        {
            labelFlag.text = string.Format("{0}{1}", itemData.Name, GameConfig.Prop.GetText(11302));
        }
    }

    /// <summary>
    /// Same as UpdateItemInfo but never writes the caption.
    /// </summary>
    public void UpdateCardBoxInfo(int itemId, int num)
    {
        GameConfig.ItemData itemData = GameConfig.Prop.propItem.Get(itemId);
        if (itemData == null)
        {
            return;
        }
        extendBag.spriteName = itemData.Icon;
        if (labelNum != null)
        {
            labelNum.text = num.ToString();
        }

        extendBag.gameObject.SetActive(true);
        cardSmall.gameObject.SetActive(false);
    }

    public void UpdateCardInfo(int cardId, int num)
    {
        if (!GameConfig.Prop.IsValidCardId(cardId))
            return;
        cardSmall.UpdateView(cardId);
        if (labelNum != null)
        {
            labelNum.text = num.ToString();
        }

        extendBag.gameObject.SetActive(false);
        cardSmall.gameObject.SetActive(true);

        if (showName && labelFlag != null)
        {
            GameConfig.CardData data = GameConfig.Prop.propCard.Get(cardId);
            labelFlag.text = string.Format("{0}{1}", data.Name, 
                GameConfig.Prop.GetText(11302));
        }
    }

    public int GetNum()
    {
        // Needs the Number label with numeric text, otherwise it throws.
        return int.Parse(labelNum.text);
    }
}
