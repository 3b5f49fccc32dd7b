/*
 * Shows the player's coin count in a child label and animates it toward PlayerData.Coin when
 * marked dirty. Start, rerun by OnEnable after the first start, snaps the label and any
 * UILabelCounter start value. SetDirty, directly or delayed through Invoke, flags the next Update
 * for a half-second count. Clicking a child collider refreshes AchieveCoinContainer.
 */
using UnityEngine;

public class OwnCoin : MonoBehaviour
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
		labelNumber.text = PlayerData.Coin.ToString();

		UILabelCounter c = labelNumber.GetComponent<UILabelCounter>();

		if (c != null)
		{
			c.fromNum = PlayerData.Coin;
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
		updateNow = false;

		if(string.IsNullOrEmpty(labelNumber.text))
		{
			labelNumber.text = "0";
		}
		UILabelCounter.Begin(labelNumber, 0.5f, PlayerData.Coin);
	}
	
	public void OnClickItems(GameObject go)
	{
		//start AchieveCoin Bootcamp
		if (BootcampMgr.Instance.CheckBlockById(10012))
		{
			return;
		}


		AchieveCoinContainer achieveCoinContainer = AchieveCoinContainer.Instance;

		achieveCoinContainer.UpdateView ();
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
