/*
 * Shows a shop of cards bought with black diamonds, listing every goods-rank config entry by
 * ascending id across pages of nine. BuyGoods asks for confirmation through ExpendCardBox and
 * sends buyGoods with shopType. ResetData handles the result: it shows a hint and starts
 * OnBuyCardResult, which flies the bought card from its grid slot to the card-set button under a
 * mask. The card-set button disables itself until EnterCardSet runs, either at once when opened
 * cards are loaded or after getAllOpenedCards is sent. Instance, Hide and Update use the same
 * create, flag and scale-down pattern as the other popups.
 */
using NetProtocol;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BlackCardGoodsContainer : MonoBehaviour
{
	public const int shopType = 3;
	public AudioClip openSound;
	public AudioClip closeSound;
	public float rewardInterval	= 0.8f;
	
	protected bool	invalid;
	protected bool	destroyed;
	
	private UIShortcutContainerBlackCardGoodsPage mShortcutContainer;
	private UIButton btnCardSet;
	/// <summary>
	/// Goods ids in display order. OnBuyCardResult turns an id's position here into a page and
	/// slot, so this list must match what the shortcut container was given.
	/// </summary>
	private List<int> data;
	
	/// <summary>
	/// True from a card-set click until EnterCardSet re-enables the button.
	/// </summary>
	public bool BtnCardSetClicked
	{
		get
		{
			return !btnCardSet.isEnabled;
		}
	}
	
	public static BlackCardGoodsContainer Instance
	{
		get
		{
			BlackCardGoodsContainer _container = GameObject.FindObjectOfType<BlackCardGoodsContainer>();
			
			if (_container == null || _container.destroyed)
			{
				_container = BlackCardGoodsContainer.Create();
			}
			else
			{
				_container.invalid = false;
			}

			return _container;
		}
	}
	
	private static BlackCardGoodsContainer Create()
	{
		UIRoot root = NGUIHelper.GetTopRoot();
		GameObject prefab = Resources.Load<GameObject>(@"Prefabs/UI/Shop/Black_Card_Goods_Container");
		GameObject obj = NGUITools.AddChild(root.gameObject, prefab);
		
		return obj.GetComponent<BlackCardGoodsContainer>();
	}
	
	public void Hide()
	{
		invalid	= true;
	}
	
	void Awake()
	{
		mShortcutContainer = GetComponent<UIShortcutContainerBlackCardGoodsPage>();
		btnCardSet = transform.Find("MainContainer/ButtonCardSet").GetComponent<UIButton>();
		UIEventListener.Get(btnCardSet.gameObject).onClick = onButtonCardSetClick;
	}
	
	void Start ()
	{
		NGUITools.PlaySound(openSound);
	}
	
	void Update()
	{
		if (invalid && !destroyed)
		{
			PopupScale.ScaleDownAndDestory(base.transform.FindChild("MainContainer").gameObject, base.gameObject);
			NGUITools.PlaySound(closeSound);
			
			destroyed = true;
		}
	}
	
	public void UpdateView()
	{
		// The list is rebuilt on each call. The config's enumeration order does not matter,
		// because the list is sorted afterwards.
		data = new List<int>();
		GameConfig.PropGoodsRank dicts = GameConfig.Prop.propGoodsRank;
		foreach (DictionaryEntry c in dicts)
		{
			GameConfig.GoodsRankData cfg = c.Value as GameConfig.GoodsRankData;
			data.Add(cfg.Id);
		}
		data.Sort(SortGoodsRank);
		mShortcutContainer.UpdateView(data);
	}
	
	public void ResetData(int type, int goodsId)
	{
		// Results for other shop types and unknown goods ids are ignored.
		if(type != shopType)return;
		
		GameConfig.GoodsRankData cfg = GameConfig.Prop.propGoodsRank.Get(goodsId);
		if(cfg==null)
		{
			return;
		}
		
		GameConfig.CardData cfgCard = GameConfig.Prop.propCard.Get(cfg.Card.Id);
		HintContainer.Create(GameConfig.Prop.GetText(10604,new object[]{cfg.BlackDiamond, cfgCard.ColoredName}));
		
		StartCoroutine(OnBuyCardResult(cfg));
	}
	
	
	
	IEnumerator OnBuyCardResult(GameConfig.GoodsRankData config)
	{
		UIWindowManager mgr = GameObject.FindObjectOfType<UIWindowManager >();
		mgr.ShowMask();
		
		btnCardSet.gameObject.SetActive(true);
		
		// Nine goods per page: position 20 maps to page 2, slot 2.
		int idx = data.IndexOf(config.Id);
		int pageCount = idx/9;
		idx %= 9;
		UIShortcutBlackCardGoodsPage sh = mShortcutContainer.GetShortcutByIndex(pageCount) as UIShortcutBlackCardGoodsPage;
		Transform trans = sh.Grid.GetChild(idx);
		if (trans != null)
		{
			CardSmall cardSmallAdded = trans.GetComponentInChildren<CardSmall>();
			int num = config.Card.Num;
			UIFlyTo flyTo = NGUITools.AddMissingComponent<UIFlyTo>(cardSmallAdded.gameObject);
			flyTo.FlyTo(cardSmallAdded.gameObject, btnCardSet.gameObject, num, 1);
			// Waits rewardInterval seconds so the fly animation plays before the mask is removed.
			yield return new WaitForSeconds(rewardInterval);
		}
		mgr.HideMask();
	}
	
	private void onButtonCardSetClick(GameObject button)
	{
		// Disabling blocks repeat clicks while the opened-card list may still be requested.
		btnCardSet.isEnabled = false;
		if (OpenedCardMgr.Instance.IsLoaded)
		{
			EnterCardSet();
		}
		else
		{
			Server.Send(NetProtocol.Server.getAllOpenedCards());
		}
	}
	
	/// <summary>
	/// Re-enables the button, closes this popup and loads the CardSet scene. The click handler
	/// calls it directly when opened cards are already loaded.
	/// </summary>
	public void EnterCardSet()
	{
		btnCardSet.isEnabled = true;
		Hide();
		UIWindowManager.LoadScene("CardSet", null);
	}
	
	public void BuyGoods(int goodsId)
	{
		GameConfig.GoodsRankData cfg = GameConfig.Prop.propGoodsRank.Get(goodsId);
		int msgIdx = 8;
		int candyId = cfg.Card.Id;
		int costNum = cfg.BlackDiamond;
		GameConfig.CardData cfgCard = GameConfig.Prop.propCard.Get(candyId);
		// The confirm callback checks the balance again when it is pressed, so a shortage shows a
		// hint instead of sending the request.
		ExpendCardBox box = ExpendCardBox.Create(GameConfig.Prop.GetText(10603,new object[]{costNum, cfgCard.ColoredName}), msgIdx, costNum, (()=>
		{
			if(PlayerData.BlackDiamond<costNum)
			{
				HintContainer.Create(GameConfig.Prop.GetText(10602));
				return;
			}
			Server.Send(NetProtocol.Server.buyGoods(shopType, goodsId));
		}),null, null, null);
		
		box.InitData(candyId);
	}
	
	/// <summary>
	/// Returns 1, -1 or 0 when id0 is greater than, less than or equal to id1, which orders ids
	/// ascending; for example, (7, 3) gives 1.
	/// </summary>
	private static int SortGoodsRank(int id0, int id1)
	{
		int w1 = 0;
		int w2 = 0;
		int seed = 1;
		if (id0 > id1)
		{
			w1 += seed;
		}
		else if (id0 < id1)
		{
			w2 += seed;
		}
		return w1 - w2;
	}
}
