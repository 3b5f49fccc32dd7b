/*
 * Runs the VS panel shown before a battle. Instance reuses or creates the panel, Awake caches both
 * players' portrait, card-set and coin widgets, and UpdateView fills them. The other public
 * methods each play one step and hand widgets to Battle.Instance.battle3D. Open plays the open
 * animation and calls SourcePanelEnter, LogoSmash detaches the widgets and plays the logo smash,
 * and PlacePortrait passes both portraits. OnPlacePortrait fades in one side's blow sprite, which
 * leads to ShowBlow and then a delayed PlaceCardSet for that side.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleVsMain : MonoBehaviour
{
    UITexture textureLogo;
    UIButton oppPortrait;
    GameObject oppCardSet;
    UILabel oppCardSetName;
    UISprite oppCardSetCountry;
    UISprite oppCardSetBlow;
    UILabel oppCardSetCost;
    MoneyReward oppGambleCoin;

    UIButton ownPortrait;
    GameObject ownCardSet;
    UILabel ownCardSetName;
    UISprite ownCardSetCountry;
    UISprite ownCardSetBlow;
    UILabel ownCardSetCost;
    MoneyReward ownGambleCoin;

    public AudioClip soundClose;
    public AudioClip soundPlacePortrait;

    /// <summary>
    /// Tracks a pending card-set placement per side, keyed true for own and false for opponent.
    /// Awake adds both keys, so the lookups in PlaceCardSet always find an entry.
    /// </summary>
    Dictionary<bool, bool> placeCardSet = new Dictionary<bool, bool>();
    public static BattleVsMain Instance
    {
        get
        {
            BattleVsMain comp = FindObjectOfType<BattleVsMain>();
            if (null == comp)
            {
                comp = Create();
            }

            return comp;
        }
    }

    static BattleVsMain Create()
    {
        UIRoot root = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Battle/Battle_VS_Panel");
        GameObject go = NGUITools.AddChild(root.gameObject, prefab);
        go.transform.localScale = Vector3.one;
        // The component may sit on a child of the prefab root, which is why it is searched for in
        // the children.
        return go.GetComponentInChildren<BattleVsMain>();
    }

    void Awake()
    {
        textureLogo = transform.FindChild("VSLogo").GetComponent<UITexture>();
        textureLogo.alpha = 0;
        oppPortrait = transform.FindChild("BgOpp/Portrait").GetComponent<UIButton>();
        oppCardSet = transform.FindChild("BgOpp/CardSet").gameObject;
        oppCardSetName = oppCardSet.transform.FindChild("Item/Name").GetComponent<UILabel>();
        oppCardSetCountry = oppCardSet.transform.FindChild("Item").GetComponent<UISprite>();
        oppCardSetBlow = oppCardSet.transform.FindChild("Blow").GetComponent<UISprite>();
        oppCardSetCost = oppCardSet.transform.FindChild("Item/Cost").GetComponent<UILabel>();
        oppGambleCoin = transform.FindChild("BgOpp/Money_Reward").GetComponent<MoneyReward>();

        ownPortrait = transform.FindChild("BgOwn/Portrait").GetComponent<UIButton>();
        ownCardSet = transform.FindChild("BgOwn/CardSet").gameObject;
        ownCardSetName = ownCardSet.transform.FindChild("Item/Name").GetComponent<UILabel>();
        ownCardSetCountry = ownCardSet.transform.FindChild("Item").GetComponent<UISprite>();
        ownCardSetBlow = ownCardSet.transform.FindChild("Blow").GetComponent<UISprite>();
        ownCardSetCost = ownCardSet.transform.FindChild("Item/Cost").GetComponent<UILabel>();
        ownGambleCoin = transform.FindChild("BgOwn/Money_Reward").GetComponent<MoneyReward>();

        placeCardSet.Add(true, false);
        placeCardSet.Add(false, false);
    }

    void Start() 
    {
        GetComponent<Animation>().Play("VSPanelClose");

        int modeId = Battle.Instance.ModeId;
        int fieldId = Battle.Instance.FieldId;
        // Match coins show only in mode 1, and only when the field's reward coin is even; each
        // side then shows half. A reward of 100 shows 50 on each side, while 101 hides both.
        bool showMatchCoin = (modeId == 1);
        if (showMatchCoin)
        {
            GameConfig.MatchData matchData = GameConfig.Prop.propMatch.Get(fieldId);
            showMatchCoin &= (matchData.Reward.Coin % 2 == 0);

            if (showMatchCoin)
            {
                oppGambleCoin.UpdateView(0,matchData.Reward.Coin/2);
                ownGambleCoin.UpdateView(0,matchData.Reward.Coin/2);
            }
        }

        oppGambleCoin.gameObject.SetActive(showMatchCoin);
        ownGambleCoin.gameObject.SetActive(showMatchCoin);
    }

    public void UpdateView(PlayerInfo opp, PlayerInfo own, int stageId)
    {
        // For both players, CardSetCountry must be a valid index into
        // UIShortcutCardSet.spriteCountryBg.
        oppPortrait.normalSprite = opp.PhotoPath;
        oppCardSetCost.text = opp.CardSetCost.ToString();
        oppCardSetName.text = opp.CardSetName;
        oppCardSetCountry.spriteName = UIShortcutCardSet.spriteCountryBg[opp.CardSetCountry];

        ownCardSetCost.text = own.CardSetCost.ToString();
        ownPortrait.normalSprite = own.PhotoPath;
        ownCardSetName.text = own.CardSetName;
        ownCardSetCountry.spriteName = UIShortcutCardSet.spriteCountryBg[own.CardSetCountry];
    }

    public void Close()
    {
        NGUITools.PlaySound(soundClose);
    }

    public void LogoSmash()
    {
        // Setting parent keeps each widget's world position. The card sets, portraits and any
        // shown coins stay where they are but now move with this panel rather than their former
        // parents.
        oppCardSet.transform.parent = transform;
        oppPortrait.transform.parent = transform;
        ownCardSet.transform.parent = transform;
        ownPortrait.transform.parent = transform;

        // A hidden coin is left under its original parent.
        if (NGUITools.GetActive(oppGambleCoin))
        {
            oppGambleCoin.transform.parent = transform;
        }

        if (NGUITools.GetActive(ownGambleCoin))
        {
            ownGambleCoin.transform.parent = transform;
        }
        
        textureLogo.alpha = 1f;
        textureLogo.GetComponent<Animation>().Play("VSLogoSmash");
    }

    public void Open()
    {
        GetComponent<Animation>().Play("VSPanelOpen");
        BattleAniMain main = Battle.Instance.battle3D;
        main.SourcePanelEnter();
    }

    public void PlacePortrait()
    {
        NGUITools.PlaySound(soundPlacePortrait);
        BattleAniMain main = Battle.Instance.battle3D;
        main.PlacePortrait(oppPortrait, ownPortrait);
    }

    public void OnPlacePortrait(bool isActive)
    {
        // isActive true selects the own side and false the opponent's. A coin is included only
        // when that side's coin is shown.
        GameObject goCardSet = ownCardSet;
        UISprite sprBlow = ownCardSetBlow;
        MoneyReward moneyReward = null;
        if (NGUITools.GetActive(ownGambleCoin))
        {
            moneyReward = ownGambleCoin;
        }

        if (!isActive)
        {
            goCardSet = oppCardSet;
            sprBlow = oppCardSetBlow;
            if (NGUITools.GetActive(oppGambleCoin))
            {
                moneyReward = oppGambleCoin;
            }
        }

        // When the 0.3 s fade of the blow sprite finishes, ShowBlow receives this side's card set
        // as its parameter. oneShot drops the callback after it has fired.
        EventDelegate callback = new EventDelegate(ShowBlow);
        callback.oneShot = true;
        callback.parameters[0].obj = goCardSet;
        TweenAlpha.Begin(sprBlow.gameObject, 0.3f, 1f).AddOnFinished(callback);

        if (null != moneyReward)
        {
            //pop out
            TweenAlpha component = moneyReward.GetComponent<TweenAlpha>();
            component.PlayForward();
        }
    }

    void ShowBlow(GameObject goCardSet = null)
    {
        // With no card set passed in, there is nothing to replace.
        if (null == goCardSet)
        {
            return;
        }

        GameObject goItem = goCardSet.transform.FindChild("Item").gameObject;
        NGUITools.Destroy(goItem);

        UISprite sprBlow = goCardSet.transform.FindChild("Blow").GetComponent<UISprite>();
        UISpriteAnimation sprAnimation = sprBlow.GetComponent<UISpriteAnimation>();
        sprAnimation.enabled = true;

        // The side is found by comparing the blow sprite with the own one, and that side is
        // flagged for PlaceCardSet.
        bool isSelf = (sprBlow == ownCardSetBlow);

        placeCardSet[isSelf] = true;
        // PlaceCardSet runs 0.5 s later and serves every side that is flagged. If both sides blow
        // within that time, the first call places both and the second finds nothing to do.
        Invoke("PlaceCardSet", 0.5f);
    }

    void PlaceCardSet()
    {
        BattleAniMain main = Battle.Instance.battle3D;
        if (placeCardSet[true])
        {
            UISprite sprBlow = ownCardSetBlow;
            // The Star sprite under the blow is what the 3D side receives. Each flag is cleared
            // after use, so a side is placed once per blow.
            UISprite sprStar = sprBlow.transform.FindChild("Star").GetComponent<UISprite>();
            main.PlaceCardSet(sprStar, true);
            placeCardSet[true] = false;
        }

        if(placeCardSet[false])
        {
            UISprite sprBlow = oppCardSetBlow;
            UISprite sprStar = sprBlow.transform.FindChild("Star").GetComponent<UISprite>();
            main.PlaceCardSet(sprStar, false);
            placeCardSet[false] = false;
        }
    }

    public void PlaceGambleCoin(bool isActive)
    {
        BattleAniMain main = Battle.Instance.battle3D;
        // isActive true passes the own coin widget; false passes the opponent's.
        if (isActive)
        {
            main.PlaceGambleCoin(isActive, ownGambleCoin);
        }
        else
        {
            main.PlaceGambleCoin(isActive,oppGambleCoin);
        }
    }
}
