/*
 * Keeps one shared countdown to the next online gift. SetTime derives minutes and seconds from the
 * gift table entry at PlayerData.OnlineGiftNum minus PlayerData.OnlineGiftDura. Update then ticks
 * it down each frame, but only while isOnlineGift is set and end is false. Start asks the server
 * with getOnlineGiftProp(0).
 */
using NetProtocol;
using UnityEngine;

public class CountDown : MonoBehaviour
{
	public int minute;

	public float second;

	public bool isOnlineGift;

	public bool isfirst;

	public bool link;

	public bool end = true;

	public static CountDown instance = null;

	public static CountDown Instance
	{
		get
		{
			return instance;
		}
	}

	private void Awake()
	{
		instance = this;
		isOnlineGift = false;
		isfirst = true;
	}

	private void Start()
	{
		Server.Send(NetProtocol.Server.getOnlineGiftProp(0));
	}

	/// <summary>
	/// Checks run in order and each match overwrites the last, so Fragment beats Soul, Soul beats
	/// Iron, and so on; with no non-zero field the result is empty.
	/// </summary>
	public string ItemName(GameConfig.OnlineGiftData prop)
	{
		string result = string.Empty;
		if (prop.reward.Coin != 0)
		{
			result = "money_bag";
		}
		if (prop.reward.Ingot != 0)
		{
			result = "ingot_box";
		}
		if (prop.reward.Iron != 0)
		{
			result = "icon_IronBag";
		}
		if (prop.reward.Soul != 0)
		{
			result = "soul_bottle";
		}
		if (prop.reward.Fragment != 0)
		{
			result = "fragment_box";
		}
		return result;
	}

	public void SetTime()
	{
		if (GApplication.onlineGiftData == null)
		{
			return;
		}
		if (PlayerData.OnlineGiftNum == GApplication.onlineGiftData.Length)
		{
			minute = 0;
			second = 0f;
		}
		else if (PlayerData.OnlineGiftNum > GApplication.onlineGiftData.Length)
		{
			// Past the end of the table only end is set; minute and second keep their old values.
			end = true;
		}
		else
		{
			// Example: entry second 300 with 125 elapsed gives 175, so 2 minutes and 55 seconds.
			int num = GApplication.onlineGiftData[PlayerData.OnlineGiftNum].second - PlayerData.OnlineGiftDura;
			minute = num / 60;
			second = num % 60;
			if (minute <= 0 && second <= 0f)
			{
				minute = 0;
				second = 0f;
				end = true;
			}
			else
			{
				end = false;
			}
		}
	}

	private void Update()
	{
		if (!isOnlineGift)
		{
			return;
		}
		if (end)
		{
			return;
		}
		second -= Time.deltaTime;
		if (second <= 0f)
		{
			minute--;
			if (minute < 0)
			{
				minute = 0;
				second = 0f;
				end = true;
			}
			else
			{
				// Borrows a minute: second at -0.02 after the decrement becomes 59.98.
				second = 60f + second;
			}
		}
	}
}
