/*
 * Drives the online-gift button: its icon, an mm:ss countdown label, a prompt and a rotating
 * light. It keeps no timer of its own and reads the shared CountDown instance every frame. A click
 * opens the reward popup only while gifts remain and the countdown has ended. CountDown.Instance
 * must exist by Start, and the button hides itself when its link flag is false.
 */
using UnityEngine;

public class OnlineRewards : MonoBehaviour
{
	public UIButton selfButton;

	public UISprite buttonBackGround;

	public UILabel textPrompt;

	public UILabel countDown;

	public Transform mLight;

	private string minute;

	private string second;

	public int level;

	public static OnlineRewards instance = null;

	public static OnlineRewards Instance
	{
		get
		{
			return instance;
		}
	}

	private void Awake()
	{
		instance = this;
		selfButton = GetComponent<UIButton>();
		countDown = base.transform.FindChild("CountDown").gameObject.GetComponent<UILabel>();
		textPrompt = base.transform.FindChild("TextPrompt").gameObject.GetComponent<UILabel>();
		buttonBackGround = GetComponentInChildren<UISprite>();
		mLight = base.transform.FindChild("Light");
	}

	private void Start()
	{
		if (CountDown.Instance.link)
		{
			Ini();
		}
		else
		{
			base.gameObject.SetActive(false);
		}
	}

	public void Ini()
	{
		// level is the table size; PlayerData.OnlineGiftNum is compared with it to tell whether
		// gifts remain.
		level = GApplication.onlineGiftData.Length;
		// isfirst lives on CountDown, so SetTime runs only on the first Ini even if this button is
		// created again.
		if (CountDown.Instance.isfirst)
		{
			CountDown.Instance.SetTime();
			CountDown.Instance.isfirst = false;
		}
		UpdateView();
		UIEventListener uIEventListener = UIEventListener.Get(selfButton.gameObject);
		uIEventListener.onClick = OnClickButtonOnlineRewards;
		if (CountDown.Instance.minute <= 0 && CountDown.Instance.second <= 0f)
		{
			countDown.text = "00:00";
			if (PlayerData.OnlineGiftNum < level)
			{
				mLight.gameObject.SetActive(true);
			}
		}
		if (PlayerData.OnlineGiftNum != level)
		{
			return;
		}
		countDown.text = "00:00";
	}

	private void Update()
	{
		// Returns only when the table is missing and link is also false.
		if (GApplication.onlineGiftData == null && !CountDown.Instance.link)
		{
			return;
		}
		if (CountDown.Instance.isOnlineGift)
		{
			if (PlayerData.OnlineGiftNum >= level)
			{
				textPrompt.text = Localization.Get("Label_504");
				mLight.gameObject.SetActive(false);
				buttonBackGround.color = Color.gray;
				countDown.text = string.Empty;
			}
			else if (CountDown.Instance.minute != 0 || CountDown.Instance.second != 0f)
			{
				string.Format("0", CountDown.Instance.minute);
				// Pads to two digits: minute 3 and second 7.6 give "03:07"; seconds are cut to an
				// int, not rounded.
				if (CountDown.Instance.minute < 10)
				{
					minute = "0" + CountDown.Instance.minute;
				}
				else
				{
					minute = string.Empty + CountDown.Instance.minute;
				}
				if (CountDown.Instance.second < 10f)
				{
					second = "0" + (int)CountDown.Instance.second;
				}
				else
				{
					second = string.Empty + (int)CountDown.Instance.second;
				}
				countDown.text = minute + ":" + second;
				textPrompt.text = Localization.Get("Label_503");
			}
			else
			{
				textPrompt.text = Localization.Get("Label_505");
				mLight.gameObject.SetActive(true);
				countDown.text = "00:00";
				// Spins the light 10 degrees per second about its forward axis while a gift is
				// ready.
				mLight.Rotate(Vector3.forward * 10f * Time.deltaTime);
			}
		}
		else
		{
			base.gameObject.SetActive(false);
		}
	}

	public void UpdateView()
	{
		if (PlayerData.OnlineGiftNum < level)
		{
			GameConfig.OnlineGiftData onlineGiftData = GApplication.onlineGiftData[PlayerData.OnlineGiftNum];
			string text = CountDown.Instance.ItemName(onlineGiftData);
			buttonBackGround.spriteName = text;
			selfButton.normalSprite = text;
			mLight.gameObject.SetActive(false);
		}
		else
		{
			// With every gift taken, the icon of the last entry is shown; the table must not be
			// empty.
			GameConfig.OnlineGiftData onlineGiftData2 = GApplication.onlineGiftData[level - 1];
			string text2 = CountDown.Instance.ItemName(onlineGiftData2);
			buttonBackGround.spriteName = text2;
			selfButton.normalSprite = text2;
		}
	}

	public void CreateBox()
	{
		UIRoot topRoot = NGUIHelper.GetTopRoot();
		GameObject original = Resources.Load<GameObject>("Prefabs/UI/OnlineReward/OnlineReward");
		NGUITools.AddChild(topRoot.gameObject, original);
	}

	private void OnClickButtonOnlineRewards(GameObject go)
	{
		// Checked in order: all gifts taken gives one hint, a running countdown gives another, and
		// only otherwise does the popup open.
		if (PlayerData.OnlineGiftNum >= level)
		{
			HintContainer.Create(GameConfig.Prop.GetText(22302));
		}
		else if (!CountDown.Instance.end)
		{
			HintContainer.Create(GameConfig.Prop.GetText(22301));
		}
		else
		{
			CreateBox();
		}
	}
}
