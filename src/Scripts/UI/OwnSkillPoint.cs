/*
 * Shows the player's skill points in a child label, snapping it on start and re-enable and
 * counting to PlayerData.SkillPoint when flagged dirty. A click, unless bootcamp check 10056
 * blocks it, offers a fixed skill point purchase for ingots behind a confirm box.
 */
using UnityEngine;

public class OwnSkillPoint : MonoBehaviour
{
	UILabel labelNumber;
	
	bool updateNow;
	
	void Awake()
	{
		labelNumber = transform.FindChild("Number").GetComponent<UILabel>();
		
		foreach(BoxCollider2D a in GetComponentsInChildren<BoxCollider2D>())
		{
			UIEventListener.Get(a.gameObject).onClick = OnClickItems;
		}
	}

	bool mStarted;
	void Start()
	{
		labelNumber.text = PlayerData.SkillPoint.ToString();
		
		UILabelCounter c = labelNumber.GetComponent<UILabelCounter>();
		if (c != null)
		{
			c.fromNum = PlayerData.SkillPoint;
		}

		mStarted = true;
	}
	
	void OnEnable()
	{
		if (mStarted)
		{
			Start();
		}
	}
	
	void Update()
	{
		if (updateNow)
		{
			UpdateView();
		}
	}
	
	
	void UpdateView()
	{
		updateNow = false;
		
		if(string.IsNullOrEmpty(labelNumber.text))
		{
			labelNumber.text = "0";
		}
		UILabelCounter.Begin(labelNumber, 0.5f, PlayerData.SkillPoint);
	}
	
	public void OnClickItems(GameObject go)
	{
		if (BootcampMgr.Instance.CheckBlockById(10056))
		{
			return;
		}

		// Ten points at 20 ingots each cost 200; PlayerData.CheckIngot must pass before the box
		// appears.
		const int buyCount = 10;

		int price = 20 * buyCount;

		if (!PlayerData.CheckIngot(price))
		{
			return;
		}

		ExpendBox.Create(GameConfig.Prop.GetText(10306,price,buyCount), 1, price, BuySkillPoint);
	}


	void BuySkillPoint()
	{
		// Sends a fixed 10, which must stay equal to buyCount in OnClickItems.
		Server.Send(NetProtocol.Server.buySkillPoint(10));
	}
	
	public UISprite GetIcon()
	{
		return transform.FindChild("Icon").GetComponent<UISprite>();
	}
	
	public void SetDirty()
	{
		updateNow = true;
	}
	public void UpdateAfterSeconds(float seconds)
	{
		Invoke("SetDirty",seconds);
	}
}
