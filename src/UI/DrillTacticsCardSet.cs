/*
 * Shows one card set entry in the drill tactics view, with its name, country background and total
 * cost, and opens that set's detail view when tapped.
 */
using UnityEngine;

public class DrillTacticsCardSet : MonoBehaviour 
{
    //PropCardSet除了id之外的字段：name, country, cards[4]
    int cardSetId;
	// Use this for initialization
	void Start () 
    {
        UIEventListener.Get(this.gameObject).onClick = onClick;
	}
	
    public void UpdateView(int setId)
    {
        GameConfig.CardSetData cardSetData = GameConfig.Prop.propCardSet.Get(setId);

        // The entry hides itself when the id has no config entry. cardSetId changes only for sets
        // that were found.
        if (cardSetData == null)
        {
            this.gameObject.SetActive(false);
            return;
        }

        cardSetId = setId;

        // Set Name
        transform.Find("Name").GetComponent<UILabel>().text = cardSetData.Name;

        // Set Info
        GetComponent<UIButton>().normalSprite = UIShortcutCardSet.spriteCountryBg[cardSetData.Country];

        int cost = 0;
        // The cost is the sum of each card's Cost, skipping ids without card data.
        foreach (var c in cardSetData.Cards)
        {
            GameConfig.CardData card = GameConfig.Prop.propCard.Get(c);

            if (card == null)
            {
                continue;
            }
            cost += card.Args.Cost;
        }

        transform.Find("Cost").GetComponent<UILabel>().text = cost.ToString();
    }

    void onClick(GameObject go)
    {
        DrillTacticsShowCardSet dis = DrillTacticsShowCardSet.Instance;
        UIBluredBackground bb = dis.transform.GetComponent<UIBluredBackground>();
        // Darkens the detail view's blurred background when it has one.
        if (bb)
        {
            bb.darkness = 0.96f;
        }
        dis.UpdateView(cardSetId);
    }
}
