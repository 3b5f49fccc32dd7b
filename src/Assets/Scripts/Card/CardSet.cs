/*
 * Holds one deck: its serial number, country, name and an array of card ids. Used entries sit at
 * the front, followed by zeros that mark free slots. Cost, the counting methods and Save read only
 * up to the first zero, and AddCardById fills the first free slot, growing the array through
 * ResetCards when none is left. CanAddCardById runs the ownership, cost, color and count-limit
 * checks before a card is added. Save trims the zero padding and sends the set to the server, and
 * Rename and Delete both go through it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
//using PCS = Server.w_player_card_set;

public class CardSet
{
    public CardSet()
    {
        Sn = 0;
        Country = 0;
        Name = string.Empty;
    }

    public CardSet(int sn)
    {
        Sn = sn;
        Country = 0;
        Name = string.Empty;
    }

    // 序号
    public int Sn
    {
        get;
        set;
    }

    // 国家
    public int Country
    {
        get;
        set;
    }

    // 卡组名称
    public string Name
    {
        get;
        set;
    }

    // 卡片序列
    public int[] Cards
    {
        get;
        set;
    }

    /// <summary>
    /// Sums the configured cost of each card up to the first zero slot; a null array gives 0.
    /// </summary>
    public int Cost
    {
        get
        {
            var cost = 0;
            if (Cards == null)
            {
                return cost;
            }

            foreach (var e in Cards)
            {
                if (e == 0)
                {
                    break;
                }
                cost += GameConfig.Prop.propCard.GetCardCostById(e);
            }

            return cost;
        }
    }

    public bool IsSameCountry(int country)
    {
        return country == Country;
    }

    /// <summary>
    /// A set counts as empty when either its serial number or its country is 0, which is the state
    /// Delete leaves behind.
    /// </summary>
    public bool IsEmpty()
    {
        return Sn == 0 || Country == 0;
    }

    /// <summary>
    /// Counts the cards whose configured color is 6; CanAddCardById allows at most one of them in a
    /// set.
    /// </summary>
    public int RedCount()
    {
        var redCardCount = 0;
        foreach (var e in Cards)
        {
            var config = GameConfig.Prop.propCard.Get(e);
            if (config.Args.Color == 6)
            {
                redCardCount++;
            }
        }
        return redCardCount;
    }

    /// <summary>
    /// A valid set is non-empty, has a positive cost and stays within
    /// PlayerData.CardSetMaxCardCost.
    /// </summary>
    public bool IsValid()
    {
        if (IsEmpty())
        {
            return false;
        }

        if (Cost == 0)
        {
            return false;
        }

        if(Cost > PlayerData.CardSetMaxCardCost)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// True while the cost is below the cap, so a set exactly at the cap is not lacking.
    /// </summary>
    public bool IsCostLack()
    {
        return Cost < PlayerData.CardSetMaxCardCost;
    }

    /// <summary>
    /// With allMaterial, the count covers three ids derived from the card's base id in steps of
    /// 10000: for base id 1001 it adds the counts of 1001, 11001 and 21001. Without it, every slot
    /// equal to cid is counted, and zero padding never matches a nonzero id.
    /// </summary>
    public int GetCardNumById(int cid, bool allMaterial = false)
    {
        int num = 0;
        if (Cards == null)
        {
            return num;
        }

        if (allMaterial)
        {
            var cardBaseId = GameConfig.CardData.GetCardBaseId(cid);
            for (var i = 0; i < 3; i++)
            {
                num += GetCardNumById(cardBaseId + i * 10000, false);
            }
        }
        else
        {
            foreach(var id in Cards)
            {            
                if (id == cid)
                {
                    num++;
                }
            }
        }
        return num;
    }

    /// <summary>
    /// Checks run in this order: the card must be opened, belong to the set's country unless its
    /// own country is 0, be owned in enough copies, keep the total cost within the cap, not add a
    /// second color-6 card, and not hit its count limit. A null Cards array passes as soon as the
    /// country check is done. Only the cost and color-6 failures show a hint.
    /// </summary>
    public bool CanAddCardById(int cid, int num = 1)
    {
        var openedCard = OpenedCardMgr.Instance.GetCardById(cid);
        if (openedCard == null)
        {
            return false;
        }

        if (openedCard.Country != 0 && !IsSameCountry(openedCard.Country))
        {
            return false;
        }
        if (Cards == null)
        {
            return true;
        }

        //判断卡片拥有数量
        int originalNum = openedCard.Num;
        int existNum = GetCardNumById(cid);
        // Example: owning 2 copies with 2 already in the set, adding 1 more gives 3 > 2 and fails.
        if (existNum + num > originalNum)
        {
            return false;
        }

        //卡牌耗费判定
        if (Cost + openedCard.Cost * num > PlayerData.CardSetMaxCardCost)
        {
            // The hint names the next cost level when one is positive; otherwise a fixed text is
            // shown.
            var nextCostLevel = PlayerData.NextCardSetCostLevel;
            if(nextCostLevel > 0)
            {
                HintContainer.Create(GameConfig.Prop.GetText(10226, nextCostLevel));
            }
            else
            {
                HintContainer.Create(GameConfig.Prop.GetText(10227));
            }
            return false;
        }

        //禁用卡牌判定
        if (openedCard.Color == 6)
        {
            if (RedCount() >= 1)
            {
                HintContainer.Create(GameConfig.Prop.GetText(10208));
                return false;
            }
        }

        // 牌组中限制卡在卡组中存在的数量
        if(IsCountLimit(cid))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The limit counts every variant of the card through the allMaterial path, and a limit of 0 or
    /// less means no limit. E.g. a limit of 2 with one copy each of two variants already blocks a
    /// third.
    /// </summary>
    public bool IsCountLimit(int cid)
    {
        int limit = CountLimit(cid);
        if (limit > 0)
        {
            if (GetCardNumById(cid, true) >= limit)
            {
                return true;
            }
        }
        return false;
    }

    public int CountLimit(int cid)
    {
        // The limit is read from the config of the base id, so all variants share it.
        var baseId = GameConfig.CardData.GetCardBaseId(cid);
        var propCard = GameConfig.Prop.propCard;
        var config = propCard.Get(baseId);
        return config.Count;
    }

    /// <summary>
    /// Writes id into the first zero slot. When there is none, ResetCards allocates a fresh array
    /// sized for the country's cards plus equipment and magic cards, and the old entries are copied
    /// to its front. E.g. a full [5, 7] becomes [5, 7, id, 0, ...].
    /// </summary>
    public void AddCardById(int id)
    {
        var index = -1;
        if (Cards != null)
        {
            for (var i = 0; i < Cards.Length; i++)
            {
                if (Cards[i] == 0)
                {
                    index = i;
                    break;
                }
            }
        }

        if (index < 0)
        {
            var list = Cards;
            ResetCards();
            index = 0;
            if (list != null)
            {
                foreach (var e in list)
                {
                    Cards[index] = e;
                    index++;
                }
            }
        }

        Cards[index] = id;
    }

    /// <summary>
    /// Country is copied before tmp.ResetCards, so the new array is sized for this set's country.
    /// Only the cards before the first zero are carried over.
    /// </summary>
    public void CopyTo(CardSet tmp)
    {
        tmp.Sn = Sn;
        tmp.Country = Country;
        tmp.Name = Name;

        var list = new List<int>();
        for (var i = 0; i < Cards.Length; i++)
        {
            if (Cards[i] == 0)
            {
                break;
            }
            list.Add(Cards[i]);
        }

        tmp.ResetCards();

        for (var i = 0; i < list.Count; i++)
        {
            tmp.Cards[i] = list[i];
        }
    }

    /// <summary>
    /// The array size is the number of opened cards for Country plus the equipment and magic card
    /// counts, and every slot starts at 0.
    /// </summary>
    public void ResetCards()
    {
        var total = OpenedCardMgr.Instance.GetCardNumByCountry(Country);
        var equipNum = OpenedCardMgr.Instance.GetEquipCardNum();
        var magicNum = OpenedCardMgr.Instance.GetMagicCardNum();
        total += equipNum;
        total += magicNum;
        Cards = new int[total];
    }

    /// <summary>
    /// Trims the array to the cards before the first zero so the server receives no padding, then
    /// sends serial, country, name and cards.
    /// </summary>
    public void Save()
    {
        int count = 0;
        foreach (var card in Cards)
        {
            if (card == 0)
            {
                break;
            }
            count++;
        }
        var t = new int[count];
        for (var i = 0; i < count; i++)
        {
            t[i] = Cards[i];
        }
        Cards = t;
        
        Server.Send(NetProtocol.Server.saveCardSetData(Sn, Country, Name, Cards));
    }

    public void Rename(string name)
    {
        Name = name;
        Save();
    }

    /// <summary>
    /// Clearing Country makes IsEmpty true, and the cleared set is saved to the server.
    /// </summary>
    public void Delete()
    {
        Country = 0;
        Name = string.Empty;
        Cards = new int[0];
        Save();
    }

    /// <summary>
    /// Create only changes local fields; nothing is sent until Save is called.
    /// </summary>
    public void Create(string name, int country)
    {
        Name = name;
        Country = country;
        Cards = new int[0];
    }

    /// <summary>
    /// Returns the index of the first slot holding id, stopping at the first zero, or -1 if it is
    /// not found.
    /// </summary>
    public int GetIndexCardById(int id)
    {
        var index = -1;
        var cards = Cards;
        if (cards != null)
        {
            for (var i = 0; i < cards.Length; i++)
            {
                if (cards[i] == 0)
                {
                    break;
                }

                if (cards[i] == id)
                {
                    index = i;
                    break;
                }
            }
        }

        return index;
    }

    /// <summary>
    /// Removes only the first match and shrinks the array by one, so the zero padding after it
    /// moves down a slot. E.g. [4, 9, 4, 0] without 4 becomes [9, 4, 0].
    /// </summary>
    public void RemoveCardById(int id)
    {
        var index = -1;
        if (Cards == null)
        {
            return;
        }
        for (var i = 0; i < Cards.Length; i++)
        {
            if (Cards[i] == id)
            {
                index = i;
                break;
            }
        }
        if (index < 0)
        {
            return;
        }
        var newCards = new int[Cards.Length - 1];
        for (int i = 0; i < index; i++)
        {
            newCards[i] = Cards[i];
        }
        for (int i = index + 1; i < Cards.Length; i++)
        {
            newCards[i - 1] = Cards[i];
        }
        Cards = newCards;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    /// <summary>
    /// Two sets are equal when serial, country and name match and their card arrays hold the same
    /// values in any order, padding zeros included. Any other object falls back to reference
    /// equality.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj is CardSet)
        {
            var value = obj as CardSet;
            if (value.Sn == Sn && value.Country == Country && value.Name == Name)
            {
                var thisList = new List<int>();
                var thatList = new List<int>();
                foreach (var e in Cards)
                {
                    thisList.Add(e);
                }

                foreach (var e in value.Cards)
                {
                    thatList.Add(e);
                }

                if (thisList.Count != thatList.Count)
                {
                    return false;
                }

                thisList.Sort();
                thatList.Sort();

                for (int i = 0, iend = thisList.Count; i < iend; ++i)
                {
                    if (thisList[i] != thatList[i])
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
        return base.Equals(obj);
    }

    /// <summary>
    /// Each card adds its cost times a factor: 3 for color 8, otherwise the color minus 1, capped
    /// at 4. E.g. color 3 with cost 2 adds 4, and color 7 with cost 1 adds 4.
    /// </summary>
    public int GetScore()
    {
        int score = 0;
        foreach (var id in Cards)
        {
            var config = GameConfig.Prop.propCard.Get(id);
            if (config.Args.Color == 8)
            {
                score += 3 * config.Args.Cost;
            }
            else
            {
                score += Mathf.Min(config.Args.Color - 1, 4) * config.Args.Cost;
            }
        }
        return score;
    }
}
