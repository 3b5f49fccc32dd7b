/*
 * Keeps the player's deck list as a lazily created singleton keyed by serial number. data stays
 * null until LoadAll parses the JSON array from the server. After that, the lookups, the
 * single-set updates and the per-country counts work on that dictionary. Init clears it back to
 * the unloaded state.
 */
using UnityEngine;

using System.Collections.Generic;

//using PCSM = Server.w_player_card_set_m;
//using PCS = Server.w_player_card_set;

public class CardSetMgr
{
    // MakeEquipPanel types: the equipment and tips cards' Ctype (MakeEquipSelectContainer lists the
    // cards of that Ctype; the recast panel passes CardCType.EQUIP/GOODS); also the card book filter
    // of the skill levels.
    public const int FILTER_EQUIP = 3;
    public const int FILTER_TIPS = 2;

    private static CardSetMgr instance;

    private bool loaded;

    
    private Dictionary<int, CardSet> data;
    private CardSetMgr()
    {
        Init();
    }

    public static CardSetMgr Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new CardSetMgr();
            }
            return instance;
        }
    }

    public bool IsLoaded
    {
        get { return loaded; }
    }
    
    public Dictionary<int, CardSet> Data
    {
        get { return data; }
    }

    public void Init()
    {
        data = null;
        loaded = false;
    }

    public CardSet GetItemBySn(int sn)
    {
        CardSet cardSet = null;
        data.TryGetValue(sn, out cardSet);
        return cardSet;
    }

    public static bool ContainsCardSet(int sn)
    {
        var item = Instance.GetItemBySn(sn);
        if (item == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns false rather than reading data when nothing has been loaded yet.
    /// </summary>
    public static bool IsCardSetValid(int sn)
    {        
        var list = Instance.Data;
        if (list != null && Instance.GetItemBySn(sn) != null && Instance.GetItemBySn(sn).IsValid())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True when no set is non-empty, including when the dictionary holds no sets at all.
    /// </summary>
    public static bool IsCardSetsEmpty()
    {
        var empty = true;
        var list = Instance.Data;
        foreach (var item in list.Values)
        {
            if (!item.IsEmpty())
            {
                empty = false;
                break;
            }
        }

        return empty;
    }

    // 加载所有的卡组信息
    public void LoadAll(string jsonCardSetList)
    {
        // Every set is added by its Sn, so a duplicate serial in the JSON makes Dictionary.Add
        // throw.
        var jsonArray = LitJson.JsonMapper.ToObject<CardSet[]>(jsonCardSetList);
        data = new Dictionary<int, CardSet>();
        foreach (var jsonMember in jsonArray)
        {
            data.Add(jsonMember.Sn, jsonMember);
        }
        loaded = true;
    }

    // 加载序列号指定的卡组信息
    public void LoadBySn(string jsonCardSet)
    {
        // Only replaces a set already known by serial; an unknown serial is ignored. SaveBySn
        // handles its JSON the same way.
        var json = LitJson.JsonMapper.ToObject<CardSet>(jsonCardSet);
        var sn = json.Sn;
        if (data.ContainsKey(sn))
        {
            data[sn] = json;
        }
    }

    /// <summary>
    /// An existing serial is left untouched, so a second call does not reset the set.
    /// </summary>
    public void CreateNew(int sn)
    {
        if (data.ContainsKey(sn))
        {
            return;
        }
        var json = new CardSet(sn);
        data.Add(sn, json);
    }

    public void SaveBySn(string jsonCardSet)
    {
        var json = LitJson.JsonMapper.ToObject<CardSet>(jsonCardSet);
        var sn = json.Sn;
        if (data.ContainsKey(sn))
        {
            data[sn] = json;
        }
    }

    /// <summary>
    /// Trims every set down to ownNum copies of the card and reports whether any set held more.
    /// E.g. a set with 3 copies and ownNum 1 loses 2, one at a time through CardSet.RemoveCardById.
    /// </summary>
    public bool RemoveCardById(int id, int ownNum)
    {
        var contains = false;
        foreach (KeyValuePair<int, CardSet> item in data)
        {
            var cardSet = item.Value;
            var total = cardSet.GetCardNumById(id);
            var exceedNum = total - ownNum;
            if (exceedNum > 0)
            {
                contains = true;
                for (var j = 0; j < exceedNum; j++)
                {
                    cardSet.RemoveCardById(id);
                }
            }
        }
        return contains;
    }

    /// <summary>
    /// Returns the first non-empty set of that country in dictionary order, or null.
    /// </summary>
    public CardSet GetCardSetByCountry(int country)
    {
        foreach (var cardSet in data.Values)
        {
            if (cardSet.Country == country && !cardSet.IsEmpty())
            {
                return cardSet;
            }
        }
        return null;
    }

    public int GetValidCount()
    {
        var count = 0;
        foreach (var cardSet in Data.Values)
        {
            if (!cardSet.IsEmpty())
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Counts sets with a nonzero serial whose country matches; for a nonzero country this matches
    /// the IsEmpty test used by GetValidCount.
    /// </summary>
    public int GetValidCountryCount(int country)
    {
        var count = 0;
        foreach (var cardSet in Data.Values)
        {
            if (cardSet.Sn == 0)
            {
                continue;
            }
            if (cardSet.Country == country)
            {
                count++;
            }
        }
        return count;
    }
}
