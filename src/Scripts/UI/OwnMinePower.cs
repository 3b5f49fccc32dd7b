/*
 * Shows mine power as a value out of 30. The label is rewritten directly on start, on re-enable
 * and after a dirty flag, with no counter animation. Clicking a child collider starts a purchase
 * of more power, which needs a confirm box and ends in a server request.
 */
using UnityEngine;

public class OwnMinePower : MonoBehaviour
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
		labelNumber.text = PlayerData.MinePower + "/" + 30;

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
		
		labelNumber.text = PlayerData.MinePower + "/" + 30;
	}
	
	public void OnClickItems(GameObject go)
	{
		// Purchase is refused at 20 power or more, before any price lookup.
		if(PlayerData.MinePower >= 20)
		{
			HintContainer.Create(GameConfig.Prop.GetText(11945));
			return;
		}
		
		// The price row is keyed by the purchase number about to be made, so after two buys row 3
		// is read and the texts receive 2; a price of -1 ends purchases.
		int buyTimes = PlayerData.MinePowerBuy + 1;
		int Amout = GameConfig.Prop.propAnyTime.Get(buyTimes).BuyMinePower;

		if(Amout == -1)
		{
			HintContainer.Create(GameConfig.Prop.GetText(11944,buyTimes - 1));
			return;
		}

		// Short of ingots, the player is offered the Recharge scene instead; the server request is
		// sent only after ExpendBox is confirmed.
		if (PlayerData.Ingot < Amout)
		{
			ConfirmBox.Create(GameConfig.Prop.GetText (13301, Amout), delegate() {
				UIWindowManager.LoadScene("Recharge");
			});
			return;
		}


		ExpendBox.Create(GameConfig.Prop.GetText(11943,buyTimes - 1), 1, Amout, delegate() {
			Server.Send(NetProtocol.Server.minePowerBuy());
		});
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
