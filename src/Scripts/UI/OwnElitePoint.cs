/*
 * Shows elite points in a child label, or a caller-supplied amount once SetMoeny has run, and
 * animates the label when marked dirty. Start and OnEnable snap it to PlayerData.ElitePoint.
 * SetIcon swaps the icon sprite. OnClickItems is attached to the child colliders but does nothing.
 */
using UnityEngine;

public class OwnElitePoint : MonoBehaviour
{
	UILabel labelNumber;
	
	bool updateNow;

	private UISprite icon;

	private bool isCoin;

	private int money;
	private int destMoney;

	void Awake()
	{
		labelNumber = transform.FindChild("Number").GetComponent<UILabel>();
		icon = transform.FindChild("Icon").GetComponent<UISprite>();

		foreach(BoxCollider2D a in GetComponentsInChildren<BoxCollider2D>())
		{
			UIEventListener.Get(a.gameObject).onClick = OnClickItems;
		}
	}

	public void SetIcon(string name)
	{
		icon.spriteName = name;
	}

	/// <summary>
	/// Shows m at once and stores m plus m2 as the target, so 100 and 50 give 150; isCoin then
	/// moves later counts away from ElitePoint.
	/// </summary>
	public void SetMoeny(int m,int m2)
	{
		money = m;
		labelNumber.text = string.Empty + money;

		destMoney = m2 + money;

		isCoin = true;
	}
	
	bool mStarted;
	void Start()
	{
		labelNumber.text = PlayerData.ElitePoint.ToString();
		
		UILabelCounter c = labelNumber.GetComponent<UILabelCounter>();
		if (c != null)
		{
			c.fromNum = PlayerData.ElitePoint;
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
		if(updateNow)
		{
			UpdateView();
		}
	}
	
	
	void UpdateView()
	{
		try
		{
			if(string.IsNullOrEmpty(labelNumber.text))
			{
				labelNumber.text = "0";
			}
			if(!isCoin)
			{
				UILabelCounter.Begin(labelNumber, 0.5f, PlayerData.ElitePoint);
			}
			else if(updateNow)
			{
				UILabelCounter.Begin(labelNumber, 0.5f, destMoney);
			}
			else
			{
				UILabelCounter.Begin(labelNumber, 0.5f, money);
			}


		}
		finally
		{
			updateNow = false;
		}
	}
	
	public void OnClickItems(GameObject go)
	{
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
