/*
 * A pre-match popup where the player picks a leader card and a card set, then starts through
 * OnClickBegin. OnClickBegin validates the picks and passes them to onCommit along with the
 * caller's extra arguments. Create(parent, ...) stores the parent statically, finds or builds the
 * box, and sets the callback, country filter and tip. Leader cards, card sets and opened cards are
 * loaded on demand: if a manager is not loaded, the click sends a server request, disables the
 * clicked button and shows loading, and the ...Clicked properties then read that disabled button
 * as pending. Start and OnEnable request the card set list if needed and preselect the player's
 * saved choices.
 */
using System;
using UnityEngine;

public class PrepareBox : MonoBehaviour
{
	/// <summary>
	/// cardSet and leaderCard are the chosen ids; args carries the values given to Create,
	/// unchanged.
	/// </summary>
	public delegate void CallBack(int cardSet, int leaderCard, params int[] args);

	public GameObject btnLeaderCard;

	public GameObject btnCardSet;

	public GameObject btnBegin;

	public PrepareBox.CallBack onCommit;

	private string wrongCountryTip;

	private int leaderCardID;

	private int cardSetID;

	private bool started;

	private int[] mParams;

	public UIShortcutLeaderCardSelect selectedLeaderCard;

	public UIShortcutCardSetSelect selectedCardSet;

	private UIButton btnEnterCardSet;

	private UIButton btnEnterLeaderCard;

	/// <summary>
	/// -1 accepts a card set from any country; any other value must equal the set's Country in
	/// OnClickBegin.
	/// </summary>
	private int mSelectCountry = -1;

	/// <summary>
	/// Kept after each Create, so later boxes built through Instance use the last parent given.
	/// </summary>
	private static GameObject mParent = null;

	public bool BtnCardSetClicked
	{
		get
		{
			return !this.btnCardSet.GetComponent<UIButton>().isEnabled;
		}
	}

	public bool BtnLeaderCardClicked
	{
		get
		{
			return !this.btnLeaderCard.GetComponent<UIButton>().isEnabled;
		}
	}

	public bool IsEnterCardSetClicked
	{
		get
		{
			return !this.btnEnterCardSet.isEnabled;
		}
	}

	public bool IsEnterLeaderCardClicked
	{
		get
		{
			return !this.btnEnterLeaderCard.isEnabled;
		}
	}

	/// <summary>
	/// An existing box is returned without resetting its callback or filter; only Create(parent,
	/// ...) sets them.
	/// </summary>
	public static PrepareBox Instance
	{
		get
		{
			PrepareBox prepareBox = UnityEngine.Object.FindObjectOfType<PrepareBox>();
			if (prepareBox == null)
			{
				prepareBox = PrepareBox.Create();
			}
			return prepareBox;
		}
	}

	private static PrepareBox Create()
	{
		if (PrepareBox.mParent == null)
		{
			PrepareBox.mParent = NGUIHelper.GetTopRoot().gameObject;
		}
		GameObject original = Resources.Load<GameObject>("Prefabs/UI/MsgBox/Prepare_Box");
		GameObject gameObject = NGUITools.AddChild(PrepareBox.mParent, original);
		// AddMissingComponent returns the component the prefab already carries, or adds one.
		return NGUITools.AddMissingComponent<PrepareBox>(gameObject);
	}

	public static void Create(GameObject parent, PrepareBox.CallBack func, int selectCountry, string wrongCountry, params int[] args)
	{
		PrepareBox.mParent = parent;
		PrepareBox instance = PrepareBox.Instance;
		instance.onCommit = func;
		instance.mParams = args;
		instance.mSelectCountry = selectCountry;
		instance.wrongCountryTip = wrongCountry;
	}

	public void Hide()
	{
		Transform transform = base.transform.FindChild("MainContainer");
		PopupScale.ScaleDownAndDestory(transform.gameObject, base.gameObject);
	}

	private void Awake()
	{
		// Clears the selection so a new box has no leader card or card set until InitSelection
		// runs.
		this.onCommit = null;
		this.leaderCardID = 0;
		this.cardSetID = 0;
		UIEventListener.Get(this.btnLeaderCard).onClick = new UIEventListener.VoidDelegate(this.OnClickButtonSelectedLeaderCard);
		UIEventListener.Get(this.btnCardSet).onClick = new UIEventListener.VoidDelegate(this.OnClickButtonSelectedCardSet);
		UIEventListener.Get(this.btnBegin).onClick = new UIEventListener.VoidDelegate(this.OnClickBegin);
		this.btnEnterLeaderCard = base.transform.Find("ButtonLeaderCard").GetComponent<UIButton>();
		UIEventListener.Get(this.btnEnterLeaderCard.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickEnterLeaderCard);
		this.btnEnterCardSet = base.transform.Find("ButtonCardSet").GetComponent<UIButton>();
		UIEventListener.Get(this.btnEnterCardSet.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickEnterCardSet);
	}

	private void Start()
	{
		if (!CardSetMgr.Instance.IsLoaded)
		{
			Server.Send(NetProtocol.Server.getAllCardSetList());
		}
		this.InitSelection();
		this.started = true;
	}

	/// <summary>
	/// Unity calls OnEnable before the first Start, while started is still false; after that, each
	/// re-enable reruns Start to refresh the selection.
	/// </summary>
	private void OnEnable()
	{
		if (this.started)
		{
			this.Start();
		}
	}

	private void OnClickButtonSelectedLeaderCard(GameObject go)
	{
		if (!LeaderCardMgr.Instance.IsLoaded)
		{
			Server.Send(NetProtocol.Server.getXcards());
			go.GetComponent<UIButton>().isEnabled = false;
			Loading.Begin(0.4f, null);
		}
		else
		{
			this.OpenLeaderCardSelectContainer();
		}
	}

	public void OpenLeaderCardSelectContainer()
	{
		// Re-enables the button on the selected leader card shortcut, then shows the list with the
		// current pick marked.
		this.selectedLeaderCard.GetComponent<UIButton>().isEnabled = true;
		LeaderCardSelectContainer instance = LeaderCardSelectContainer.Instance;
		instance.onSelect = new LeaderCardSelectContainer.OnSelect(this.OnSelectLeaderCard);
		instance.UpdateView(this.leaderCardID);
	}

	private void OnSelectLeaderCard(int id)
	{
		this.leaderCardID = id;
		this.selectedLeaderCard.Init(id);
		this.selectedLeaderCard.UpdateView();
	}

	private void OnClickButtonSelectedCardSet(GameObject go)
	{
		if (!CardSetMgr.Instance.IsLoaded)
		{
			Server.Send(NetProtocol.Server.getAllCardSetList());
			go.GetComponent<UIButton>().isEnabled = false;
			Loading.Begin(0.4f, null);
		}
		else
		{
			this.OpenCardSetSelectContainer();
		}
	}

	public void OpenCardSetSelectContainer()
	{
		// Clears the pending state set by OnClickButtonSelectedCardSet; if there are no valid card
		// sets, hint 11102 is shown instead of the list.
		this.btnCardSet.GetComponent<UIButton>().isEnabled = true;
		int validCount = CardSetMgr.Instance.GetValidCount();
		if (validCount == 0)
		{
			HintContainer.Create(GameConfig.Prop.GetText(11102, new object[0]));
			return;
		}
		CardSetSelectContainer instance = CardSetSelectContainer.Instance;
		instance.onSelect = new CardSetSelectContainer.OnSelect(this.OnSelectCardSet);
		instance.UpdateView(this.cardSetID, 0);
	}

	private void OnSelectCardSet(int sn)
	{
		this.cardSetID = sn;
		this.selectedCardSet.Init(sn);
		this.selectedCardSet.UpdateView();
	}

	public void InitSelection()
	{
		// Each manager is checked on its own, so only loaded data is preselected.
		if (CardSetMgr.Instance.IsLoaded)
		{
			this.OnSelectCardSet(PlayerData.CardSet);
		}
		if (LeaderCardMgr.Instance.IsLoaded)
		{
			this.OnSelectLeaderCard(PlayerData.Xcard);
		}
	}

	public void OnClickBegin(GameObject go)
	{
		// Validation order: no leader card returns silently; a missing or empty set, an invalid
		// set and a wrong country each show a hint; an unknown leader card returns silently.
		// onCommit runs only if all checks pass. Example: mSelectCountry 2 with a set of Country 1
		// shows wrongCountryTip.
		if (this.leaderCardID <= 0)
		{
			return;
		}
		CardSet itemBySn = CardSetMgr.Instance.GetItemBySn(this.cardSetID);
		if (itemBySn == null || itemBySn.IsEmpty())
		{
			HintContainer.Create(GameConfig.Prop.GetText(11103, new object[0]));
			return;
		}
		if (!itemBySn.IsValid())
		{
			HintContainer.Create(GameConfig.Prop.GetText(11101, new object[0]));
			return;
		}
		if (this.mSelectCountry != -1 && itemBySn.Country != this.mSelectCountry)
		{
			HintContainer.Create(this.wrongCountryTip);
			return;
		}
		LeaderCard cardById = LeaderCardMgr.Instance.GetCardById(this.leaderCardID);
		if (cardById == null)
		{
			return;
		}
		if (this.onCommit != null)
		{
			this.onCommit(this.cardSetID, this.leaderCardID, this.mParams);
		}
	}

	private void OnClickEnterCardSet(GameObject go)
	{
		// This checks the opened-card manager rather than the card set manager; once that data is
		// present, the CardSet scene loads at once.
		if (!OpenedCardMgr.Instance.IsLoaded)
		{
			this.btnEnterCardSet.isEnabled = false;
			Loading.Begin(0.4f, null);
			Server.Send(NetProtocol.Server.getAllOpenedCards());
		}
		else
		{
			this.EnterCardSet();
		}
	}

	private void OnClickEnterLeaderCard(GameObject go)
	{
		if (!LeaderCardMgr.Instance.IsLoaded)
		{
			this.btnEnterLeaderCard.isEnabled = false;
			Loading.Begin(0.4f, null);
			Server.Send(NetProtocol.Server.getXcards());
		}
		else
		{
			this.EnterLeaderCard();
		}
	}

	public void EnterCardSet()
	{
		UIWindowManager.LoadScene("CardSet", null);
	}

	public void EnterLeaderCard()
	{
		UIWindowManager.LoadScene("LeaderCard", null);
	}
}
