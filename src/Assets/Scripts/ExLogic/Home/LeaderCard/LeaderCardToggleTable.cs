/*
 * Builds the list of leader card toggles, keeps the create button after them, keeps one card
 * selected and starts card purchases. ResetData runs on every enable. It destroys every child
 * except the button, adds one toggle in group 11 per card with a shared change handler, moves the
 * button to the end and hides it once the card count reaches the length of the cost table. After
 * the table repositions, OnRepositionToggleCard turns one toggle on, and OnToggleChanged then
 * tells the parent LeaderCardMain to show that card.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeaderCardToggleTable : MonoBehaviour 
{
	private UIButton btnCreate;
	private UITable table;
	private GameObject prefab;
	
	void Awake()
	{
		table = GetComponent<UITable>();
		table.onReposition = OnRepositionToggleCard;
		btnCreate = transform.Find("BtnCreate").GetComponent<UIButton>();
		UIEventListener.Get(btnCreate.gameObject).onClick = OnClickButtonCreate;
		prefab = Resources.Load<GameObject>("Prefabs/UI/LeaderCard/Leader_Card_Toggle");
	}
	
	public void ResetData()
	{
		int[] max = GameConfig.DefineValue.LeaderCardCreateCost;
		List<Transform> children = table.GetChildList();
		foreach(Transform child in children)
		{
			// The create button is kept, so the reference and click handler set in Awake stay
			// valid.
			if(child != btnCreate.transform)
				NGUITools.Destroy(child.gameObject);
		}
		
		LeaderCardMgr cardMgr = LeaderCardMgr.Instance;
		EventDelegate onChange = new EventDelegate(OnToggleChanged);
        int i = 0;
        foreach (LeaderCard card in cardMgr.GetList())
        {
            GameObject obj = NGUITools.AddChild(table.gameObject, prefab);
            EventDelegate.Add(obj.GetComponent<UIToggle>().onChange, onChange);
            LeaderCardToggle toggle = obj.GetComponent<LeaderCardToggle>();
            toggle.UpdateView(card.Id);
            UIToggle _UIToggle = toggle.GetComponent<UIToggle>();
            _UIToggle.group = 11;
            i++;
        }
        // Clearing the parent and setting it again puts the button last among the table's
        // children, after the toggles just added.
        btnCreate.transform.parent = null;
        btnCreate.transform.parent = table.transform;
        // The cost table has one entry per card that can be bought. Example: with 3 entries and 3
        // cards, i is 3 and the button is hidden.
        btnCreate.gameObject.SetActive(i < max.Length);
		table.repositionNow = true;
	}
	
	private void OnEnable()
	{
		ResetData();
	}
	
	private void OnRepositionToggleCard()
	{
		LeaderCardMain leaderCardMain = GetComponentInParent<LeaderCardMain>();
		List<Transform> children = table.GetChildList();
		
		int cardId = 0;
		// The special id is used once and reset to 0, so later repositions fall back to
		// LeaderCardMain.SelectCardId.
		if(LeaderCardMain.specialSelectCardId > 0) {
			cardId = LeaderCardMain.specialSelectCardId;
			LeaderCardMain.specialSelectCardId = 0;
		}
		else cardId = leaderCardMain.SelectCardId;
		
		foreach(Transform child in children)
		{
			LeaderCardToggle childToggle = child.GetComponent<LeaderCardToggle>();
			if(childToggle != null && childToggle.LeaderCardId == cardId)
			{
				childToggle.GetComponent<UIToggle>().value = true;
				return;
			}
		}
		// The button is the last child, so children[0] is a card whenever any cards exist. With no
		// cards, it is the button, which has no LeaderCardToggle, and nothing is selected.
		if(children.Count > 0)
		{
			LeaderCardToggle childToggle = children[0].GetComponent<LeaderCardToggle>();
			if(childToggle != null)
			{
				childToggle.GetComponent<UIToggle>().value = true;
			}
		}
	}
	
	private void OnToggleChanged()
	{
		UIToggle current = UIToggle.current;
		if(!current.value)
		{
			return;
		}
		LeaderCardToggle toggleUnit = current.GetComponent<LeaderCardToggle>();
		int cardId = toggleUnit.LeaderCardId;
		
		LeaderCardMain leaderCardMain = GetComponentInParent<LeaderCardMain>();
		leaderCardMain.UpdateView(cardId);
	}
	
	private void OnClickButtonCreate(GameObject go)
	{
		if(BootcampMgr.Instance.CheckBlockById(10034, true))
		{
			return;
		}
		int old = LeaderCardMgr.Instance.Data.Count;
		int[] cost = GameConfig.DefineValue.LeaderCardCreateCost;
		if(old >= cost.Length) {
			return;
		}
		// The price is indexed by the number of cards already owned. Example: owning 1 card means
		// cost[1] is charged for the second card.
		int cost2 = cost[old];
		if(!PlayerData.CheckIngot(cost2, null, 10301))
		{
			return;
		}
		InputExpendBox box = InputExpendBox.Create(GameConfig.Prop.GetText(10304), 
			GameConfig.Prop.GetText(10302), 0x1, cost2, 4, OnBuyLeaderCard);

		string defaultLeaderName = GameConfig.Prop.GetText(10303, old + 1);
		box.Input.value = defaultLeaderName;
		box.Input.defaultText = defaultLeaderName;
	}
	
	private void OnBuyLeaderCard(string name)
	{
		// The count and ingot checks are repeated because both can change while the name box is
		// open. This sends the request only, and the list is rebuilt later through ResetData.
		int old = LeaderCardMgr.Instance.Data.Count;
		int[] cost = GameConfig.DefineValue.LeaderCardCreateCost;
		if(old >= cost.Length) {
			return;
		}
		int cost2 = cost[old];
		if(!PlayerData.CheckIngot(cost2, null, 10301))
		{
			return;
		}
		Loading.Begin(0.4f);
		Server.Send(NetProtocol.Server.makeXcard(name));
	}
}
