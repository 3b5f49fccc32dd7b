/*
 * Shows the outcome screen for a finished battle. Create reuses an instance already in the scene
 * or adds the result prefab under the top UI root. Start then fills both player panels from
 * Battle.Instance and lights the winner's marker. Tapping a portrait asks the server for that
 * player's details. Finish hooks onClickBackground onto the blurred background's click, so the
 * callback must be assigned before Finish is called.
 */
using UnityEngine;

public class BattleWatchResult : MonoBehaviour
{
    [HideInInspector]
    public EventDelegate.Callback onClickBackground;

    public static BattleWatchResult Create()
    {
        // Only one result screen is kept: a second Create call returns the one already in the
        // scene instead of adding another.
        BattleWatchResult comp = FindObjectOfType<BattleWatchResult>();
        if (null == comp)
        {
            UIRoot root = NGUIHelper.GetTopRoot();
            GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Battle/Battle_Watch_Result");
            GameObject go = NGUITools.AddChild(root.gameObject, prefab);
            comp = go.GetComponent<BattleWatchResult>();
        }

        return comp;
    }
	// Use this for initialization
	void Start () 
    {
        UpdateInfo();
	}

    void UpdateInfo()
    {
        // The prefab must contain these child paths under Container, because Find returns null for
        // a missing one. Both sides are filled the same way.
        Transform container = transform.Find("Container");
        PlayerInfo own = Battle.Instance.ownInfo;
        PlayerInfo opp = Battle.Instance.oppInfo;

        UIButton btnOpp = container.Find("BgOpp/Portrait").GetComponent<UIButton>();
        UIEventListener.Get(btnOpp.gameObject).onClick = onOppInfo;
        container.Find("BgOpp/Name").GetComponent<UILabel>().text = opp.Name;
        GameObject cardSetOpp = container.FindChild("BgOpp/CardSet").gameObject;
        cardSetOpp.transform.Find("Item/Name").GetComponent<UILabel>().text = opp.CardSetName;
        cardSetOpp.transform.Find("Item/Cost").GetComponent<UILabel>().text = opp.CardSetCost.ToString();
        // The card set's country value is used as the index that picks the background sprite name
        // from UIShortcutCardSet.spriteCountryBg.
        cardSetOpp.transform.Find("Item").GetComponent<UISprite>().spriteName = UIShortcutCardSet.spriteCountryBg[opp.CardSetCountry];
        btnOpp.normalSprite = opp.PhotoPath;

        UIButton btnOwn = container.Find("BgOwn/Portrait").GetComponent<UIButton>();
        UIEventListener.Get(btnOwn.gameObject).onClick = onOwnInfo;
        container.Find("BgOwn/Name").GetComponent<UILabel>().text = own.Name;
        GameObject cardSetOwn = container.FindChild("BgOwn/CardSet").gameObject;
        cardSetOwn.transform.Find("Item/Name").GetComponent<UILabel>().text = own.CardSetName;
        cardSetOwn.transform.Find("Item/Cost").GetComponent<UILabel>().text = own.CardSetCost.ToString();
        cardSetOwn.transform.Find("Item").GetComponent<UISprite>().spriteName = UIShortcutCardSet.spriteCountryBg[own.CardSetCountry];
        btnOwn.normalSprite = own.PhotoPath;

        int result = Battle.Instance.result;
        // A result of -1 lights the opponent's Win marker; every other value, including 0 and 1,
        // lights the own Win marker.
        if (-1 == result)
        {
            container.Find("BgOpp/Win").gameObject.SetActive(true);
        }
        else
        {
            container.Find("BgOwn/Win").gameObject.SetActive(true);
        }
    }

    public void Finish()
    {
        if (null != onClickBackground)
        {
            EventDelegate callback = new EventDelegate(onClickBackground);
            callback.oneShot = true;
            gameObject.GetComponent<UIBluredBackground>().click.Add(callback);
        }
    }

    void onOwnInfo(GameObject go)
    {
        // Requests this player's details by Pid and starts Loading with 0.4; nothing in this class
        // reads the reply.
        Server.Send(NetProtocol.Server.queryOtherInfo(Battle.Instance.ownInfo.Pid));
        Loading.Begin(0.4f, null);
    }

    void onOppInfo(GameObject go)
    {
        Server.Send(NetProtocol.Server.queryOtherInfo(Battle.Instance.oppInfo.Pid));
        Loading.Begin(0.4f, null);
    }
}
