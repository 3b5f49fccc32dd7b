/*
 * Lets the player pick a leader card, a card set and a request mode for one fame entry, then sends
 * the sign-in request after local checks. Card and set data are fetched from the server when their
 * managers are not yet loaded, and preset selection waits until both are. Before jumping to the
 * leader-card or card-set scene, MemoryData saves the current choices in FameMain's static state.
 * InitSelection reads them back on return, then resets that state so later openings fall back to
 * the player's defaults.
 */
using UnityEngine;


public class FameRequestPanel : MonoBehaviour
{
	/// <summary>
	/// Toggle group id for the request-mode toggles; GetRequestMode and InitSelection both look
	/// toggles up by it.
	/// </summary>
	private const int GroupButton_Type = 20;

	private UIButton btnLeaderCard;
	private UIButton btnCardSet;
	
	private UIShortcutLeaderCardSelect selectedLeaderCard;
	private UIShortcutCardSetSelect selectedCardSet;
	
	private UIButton btnSure;
	private UILabel labelDesc;
	
	/// <summary>
	/// Zero means nothing chosen; OnClickBtnSure stops silently when leaderCardID is not positive.
	/// </summary>
	private int leaderCardID = 0;
	private int cardSetID = 0;
	private int iFamePid = 0;
	
	private UIButton btnEnterLeader;
	private UIButton btnEnterCardSet;
	/// <summary>
	/// A disabled enter button is read as already clicked and still waiting.
	/// </summary>
	public bool BtnEnterLeaderClicked { get { return !btnEnterLeader.isEnabled; } }
	public bool BtnEnterCardSetClicked { get { return !btnEnterCardSet.isEnabled; } }

	private void Awake()
	{
		leaderCardID = 0;
		cardSetID = 0;
		
		btnLeaderCard = transform.FindChild("MainContainer/ElseArea/ButtonLeaderCard").GetComponent<UIButton>();
		btnCardSet = transform.FindChild("MainContainer/ElseArea/ButtonCardSet").GetComponent<UIButton>();
		selectedLeaderCard = btnLeaderCard.GetComponent<UIShortcutLeaderCardSelect>();
		selectedCardSet = btnCardSet.GetComponent<UIShortcutCardSetSelect>();
		
		labelDesc = transform.FindChild("MainContainer/TypeArea/Desc").GetComponent<UILabel>();
		
		btnSure = transform.FindChild("MainContainer/ElseArea/ButtonSure").GetComponent<UIButton>();
		
		btnEnterLeader = transform.Find("ButtonEnterLeader").GetComponent<UIButton>();
		btnEnterCardSet = transform.FindChild("ButtonEnterCardSet").GetComponent<UIButton>();
		
		
		UIEventListener.Get(btnLeaderCard.gameObject).onClick = OnClickButtonSelectedLeaderCard;
		UIEventListener.Get(btnCardSet.gameObject).onClick = OnClickButtonSelectedCardSet;
		UIEventListener.Get(btnEnterLeader.gameObject).onClick = OnClickButtonEnterLeader;
		UIEventListener.Get(btnEnterCardSet.gameObject).onClick = OnClickButtonEnterCardSet;
		UIEventListener.Get(btnSure.gameObject).onClick = OnClickBtnSure;
	}
	
	private void Start()
	{
		if (!CardSetMgr.Instance.IsLoaded) {
			Server.Send(NetProtocol.Server.getAllCardSetList());
		}
		
		if (!LeaderCardMgr.Instance.IsLoaded) {
			Server.Send(NetProtocol.Server.getXcards());
		}
	}
	
	public void Init(int famePid)
	{
		iFamePid = famePid;
		// InitSelection is skipped unless both lists are loaded, so the preset choices depend on
		// the data Start requested having arrived.
		if (CardSetMgr.Instance.IsLoaded && LeaderCardMgr.Instance.IsLoaded) {
			InitSelection();
		}
		// Re-enables the sure button, which OnClickBtnSure disables after sending a request.
		btnSure.isEnabled = true;
		UpdateView();
	}
	
	public void UpdateView()
	{
		int count = FameMgr.Instance.GetOneFameQueueCount(iFamePid);
		labelDesc.text = string.Format(Localization.Get("Label_471"), count);
	}
	
	
	// "Sure" Button
	private void OnClickBtnSure(GameObject go)
	{
		// Checks run in a fixed order, and the first failing one shows its hint and returns: busy
		// in matching or a league room, no remaining count, no leader card, an empty or invalid
		// card set, then mode and cost.
		if (MainContainer.pvpMatching || LeagueRoomMgr.Instance.GetRoomByPid(PlayerData.Pid) != null) {
			HintContainer.Create(GameConfig.Prop.GetText(11608));
			return;
		}
		
		if (PlayerData.FamousCount <= 0) {
			HintContainer.Create(Localization.Get("Label_475"));
			return;
		}
			
		if (leaderCardID <= 0) { return; }
		LeaderCard leaderCard = LeaderCardMgr.Instance.GetCardById(leaderCardID);
		if (leaderCard == null) { return; }
		
		CardSet cardSet = CardSetMgr.Instance.GetItemBySn(cardSetID);
		if (cardSet == null || cardSet.IsEmpty()) {
			HintContainer.Create(GameConfig.Prop.GetText(11923));
			return;
		}
		if (!cardSet.IsValid()) {
			HintContainer.Create(GameConfig.Prop.GetText(11101));
			return;
		}
			
		// Mode 0 needs at least 200 Coin and mode 1 at least 50 Ingot; -1 means no mode toggle is
		// chosen.
		int requestMode = GetRequestMode();
		if (requestMode < 0) {
			HintContainer.Create(Localization.Get("Label_472"));
			return;
		} else if (requestMode == 0) {
			if (PlayerData.Coin < 200) {
				HintContainer.Create(GameConfig.Prop.GetText(10008));
				return;
			}
		} else if (requestMode == 1) {
			if (PlayerData.Ingot < 50) {
				HintContainer.Create(GameConfig.Prop.GetText(10009));
				return;
			}
		} else { return; }
				
		btnSure.isEnabled = false;
		Server.Send(NetProtocol.Server.famousSignIn(iFamePid, leaderCardID, cardSetID, requestMode));
	}
	
	
	// guan shang qi and ka zu xuan ze
	private void OnClickButtonEnterLeader(GameObject go)
	{
		if (BootcampMgr.Instance.CheckBlockById(10041, true)) return;

		// The button stays disabled while loading; if the data is not loaded yet, only the fetch
		// is sent and no scene is opened.
		btnEnterLeader.isEnabled = false;
		Loading.Begin(0.4f, null);
		if (LeaderCardMgr.Instance.IsLoaded) {
			MemoryData();
			UIWindowManager.LoadScene("LeaderCard", default(EventDelegate));
			if (leaderCardID != 0) {
				// Set after the scene load is started so the leader-card scene can preselect the
				// current choice; left unchanged when nothing is chosen.
				LeaderCardMain.specialSelectCardId = leaderCardID;
			}
		} else {
			Server.Send(NetProtocol.Server.getXcards());
		}
	}
	
	private void OnClickButtonEnterCardSet(GameObject go)
	{
		if (BootcampMgr.Instance.CheckBlockById(10002, true)) return;

		btnEnterCardSet.isEnabled = false;
		Loading.Begin(0.4f, null);
		if (CardSetMgr.Instance.IsLoaded) {
			MemoryData();
			UIWindowManager.LoadScene("CardSet", default(EventDelegate));
		} else {
			Server.Send(NetProtocol.Server.getAllCardSetList());
		}
	}
	
	public void MemoryData()
	{
		// A new FameRedirectData replaces any earlier one; setting fameState to FameRequest is
		// what makes InitSelection restore these values.
		FameMain.fameStateData = new FameRedirectData();
		FameMain.fameStateData.fameId = iFamePid;
		FameMain.fameStateData.requestMode = GetRequestMode();
		FameMain.fameStateData.cardSetId = cardSetID;
		FameMain.fameStateData.leaderCardId = leaderCardID;
		FameMain.fameState = FameMain.FameState.FameRequest;
	}
	
	
	private void OnClickButtonSelectedLeaderCard(GameObject go)
	{
		if (!LeaderCardMgr.Instance.IsLoaded) {
			Server.Send(NetProtocol.Server.getXcards());
			// The pressed button is disabled while the data is fetched;
			// OpenLeaderCardSelectContainer enables it again.
			go.GetComponent<UIButton>().isEnabled = false;
			Loading.Begin(0.4f, null);
		} else {
			OpenLeaderCardSelectContainer();
		}
	}
	
	public void OpenLeaderCardSelectContainer()
	{
		// selectedLeaderCard sits on the same object as btnLeaderCard, so this re-enables that
		// button.
		selectedLeaderCard. GetComponent<UIButton>().isEnabled = true;
		LeaderCardSelectContainer container = LeaderCardSelectContainer.Instance;
		// The container reports the choice back through OnSelectLeaderCard, which stores the id
		// and refreshes the shortcut.
		container.onSelect = OnSelectLeaderCard;
		container.UpdateView(leaderCardID);
	}
	
	private void OnSelectLeaderCard(int id)
	{
		leaderCardID = id;
		selectedLeaderCard.Init(id);
		selectedLeaderCard.UpdateView();
	}
	
	public void EnableBtnLeaderCard(bool isActive)
	{
		btnLeaderCard.isEnabled = isActive;
	}
	
	public bool BtnLeaderCardClicked { get { return !btnLeaderCard.isEnabled; } }
	
	
	private void OnClickButtonSelectedCardSet(GameObject go)
	{
		if (!CardSetMgr.Instance.IsLoaded) {
			Server.Send(NetProtocol.Server.getAllCardSetList());
			go.GetComponent<UIButton>().isEnabled = false;
			Loading.Begin(0.4f, null);
		} else {
			OpenCardSetSelectContainer();
		}
	}
	
	public void OpenCardSetSelectContainer()
	{
		selectedCardSet. GetComponent<UIButton>().isEnabled = true;
		CardSetSelectContainer container = CardSetSelectContainer.Instance;
		container.onSelect = OnSelectCardSet;
		container.UpdateView(cardSetID, 0);
	}
	
	private void OnSelectCardSet(int sn)
	{
		cardSetID = sn;
		selectedCardSet.Init(sn);
		selectedCardSet.UpdateView();
	}
	
	public void EnableBtnCardSet(bool isActive)
	{
		btnCardSet.isEnabled = isActive;
	}
	
	public bool BtnCardSetClicked { get { return !btnCardSet.isEnabled; } }

	
	public void InitSelection()
	{
		int _cardSetId = 0;
		int _leaderCardId = 0;
		// Restores the choices saved by MemoryData once, then sets fameState back to FameMain so
		// the next call uses the player's current leader card and card set.
		if (FameMain.fameState == FameMain.FameState.FameRequest) {
			_cardSetId = FameMain.fameStateData.cardSetId;
			_leaderCardId = FameMain.fameStateData.leaderCardId;
			
			string requestModeType = string.Empty;
			if (FameMain.fameStateData.requestMode == 0) { requestModeType = "Type_1"; }
			else if (FameMain.fameStateData.requestMode == 1) { requestModeType = "Type_2"; }
			if (!string.IsNullOrEmpty(requestModeType)) {
				// Turns on each mode toggle in the group whose object name contains Type_1 for
				// mode 0 or Type_2 for mode 1; any other saved mode leaves the toggles as they
				// are.
				foreach (UIToggle toggle in UIToggle.list) {
					if (toggle != null && toggle.group == GroupButton_Type && toggle.gameObject.name.Contains(requestModeType)) {
						toggle.value = true;
					}
				}
			}
			FameMain.fameState = FameMain.FameState.FameMain;
		} else {
			_cardSetId = PlayerData.CardSet;
			_leaderCardId = PlayerData.Xcard;
		}
		
		int sn = 0;
		CardSet cardSet = CardSetMgr.Instance.GetItemBySn(_cardSetId);
		// A missing or empty card set falls back to sn 0, shown as no selection; for example, a
		// saved id that no longer finds a set gives 0.
		if (_cardSetId == 0 || cardSet == null || cardSet.IsEmpty()) {
			sn = 0;
		} else {
			sn = cardSet.Sn;
		}
		if (CardSetMgr.Instance.IsLoaded) { OnSelectCardSet(sn); }
		if (LeaderCardMgr.Instance.IsLoaded) { OnSelectLeaderCard(_leaderCardId); }
		
	}
		
	// get the requestMode, from UIToggle
	private int GetRequestMode()
	{
		// Returns 0 for a toggle named with Type_1, 1 for Type_2, and -1 when no toggle in the
		// group is on or the name matches neither.
		int requestMode = -1;
		UIToggle toggle = UIToggle.GetActiveToggle(GroupButton_Type);
		if (toggle != null && toggle.value) {
			string typeName = toggle.gameObject.name;
			if (typeName.Contains("Type_1")) {
				requestMode = 0;		
			} else if (typeName.Contains("Type_2")) {
				requestMode = 1;
			}
		}
		
		return requestMode;
	}
}
