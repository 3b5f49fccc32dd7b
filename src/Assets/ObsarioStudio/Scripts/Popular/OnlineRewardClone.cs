/*
 * Popup that shows the gift currently claimable and plays its claim effect. Start reads the gift
 * at PlayerData.OnlineGiftNum and picks the count, fly-in prefab, sounds, icon and counter widget
 * from the reward fields that are non-zero, then fills the labels. OK only sends getOnlineGift to
 * the server. GetReward runs the fly-to effect and then disables the button. Hide makes the next
 * Update close the popup. CountDown.Instance and GApplication.onlineGiftData must exist before
 * Start.
 */
using System.Collections;
using NetProtocol;
using UnityEngine;

public class OnlineRewardClone : MonoBehaviour
{
	public AudioClip openSound;

	public AudioClip closeSound;

	private int number;

	private string rewardName;

	private bool invalid;

	private bool destroyed;

	private int playerdata;

	private string prefabName;

	private string ownIconName;

	private OwnElitePoint ownElitePoint;

	private float rewardInterval = 1f;

	public AudioClip audioCoinExplode;

	public AudioClip audioCoinGain;

	public AudioClip audioIngotExplode;

	public AudioClip audioIngotGain;

	public AudioClip audioSoleExplode;

	public AudioClip audioSoleGain;

	private AudioClip audioExplode;

	private AudioClip audioGain;

	private void Start()
	{
		NGUITools.PlaySound(openSound);
		// Indexed directly, so OnlineGiftNum must be below the table length here.
		GameConfig.OnlineGiftData onlineGiftData = GApplication.onlineGiftData[PlayerData.OnlineGiftNum];
		Debug.Log(onlineGiftData.second);
		rewardName = CountDown.Instance.ItemName(onlineGiftData);
		ownIconName = "icon_coin";
		ownElitePoint = base.transform.Find("MainContainer/AnchorCenter/Own_ElitePoint").GetComponent<OwnElitePoint>();
		// Defaults: the soul sounds and the Own_ElitePoint widget stay in use for kinds that do
		// not replace them (Iron, Soul, Fragment).
		audioExplode = audioSoleExplode;
		audioGain = audioSoleGain;
		// These are separate ifs, so with several non-zero fields the last one in the order Coin,
		// Ingot, Iron, Soul, Fragment sets the count and prefab, the same order ItemName uses.
		if (onlineGiftData.reward.Coin != 0)
		{
			number = onlineGiftData.reward.Coin;
			prefabName = "Prefabs/UI/Battle/BattleResultCoin";
			playerdata = PlayerData.Coin;
			audioExplode = audioCoinExplode;
			audioGain = audioCoinGain;
			ownIconName = "icon_coin";
			// Nudges the number label down for this reward kind.
			base.transform.FindChild("MainContainer/AnchorCenter/Online_Reward/Number").Translate(0f, -0.06f, 0f);
			ownElitePoint = base.transform.Find("MainContainer/AnchorCenter/Own_Coin").GetComponent<OwnElitePoint>();
		}
		if (onlineGiftData.reward.Ingot != 0)
		{
			number = onlineGiftData.reward.Ingot;
			prefabName = "Prefabs/UI/Battle/BattleResultIngot";
			playerdata = PlayerData.Ingot;
			audioExplode = audioIngotExplode;
			audioGain = audioIngotGain;
			ownIconName = "icon_ingot";
			ownElitePoint = base.transform.Find("MainContainer/AnchorCenter/Own_Ingot").GetComponent<OwnElitePoint>();
		}
		if (onlineGiftData.reward.Iron != 0)
		{
			number = onlineGiftData.reward.Iron;
			prefabName = "Prefabs/UI/Battle/BattleResultIron";
			playerdata = PlayerData.Iron;
			ownIconName = "icon_Iron";
		}
		if (onlineGiftData.reward.Soul != 0)
		{
			number = onlineGiftData.reward.Soul;
			prefabName = "Prefabs/UI/Battle/BattleResultSoul";
			playerdata = PlayerData.Soul;
			base.transform.FindChild("MainContainer/AnchorCenter/Online_Reward/Number").Translate(0f, -0.05f, 0f);
			ownIconName = "icon_soul";
		}
		if (onlineGiftData.reward.Fragment != 0)
		{
			number = onlineGiftData.reward.Fragment;
			prefabName = "Prefabs/UI/Battle/BattleResultFragment";
			playerdata = PlayerData.Fragment;
			ownIconName = "icon_fragment";
		}
		base.transform.FindChild("MainContainer/AnchorCenter/Online_Reward/Background").gameObject.GetComponent<UISprite>().spriteName = "ingot_box";
		base.transform.FindChild("MainContainer/AnchorCenter/Online_Reward/Background").gameObject.GetComponent<UISprite>().spriteName = rewardName;
		// Concatenating with an empty string turns the int count into label text.
		base.transform.FindChild("MainContainer/AnchorCenter/Online_Reward/Number").gameObject.GetComponent<UILabel>().text = string.Empty + number;
		base.transform.FindChild("MainContainer/AnchorCenter/Title").gameObject.GetComponent<UILabel>().text = Localization.Get("Label_506");
		UIEventListener uIEventListener = UIEventListener.Get(base.transform.FindChild("MainContainer/AnchorCenter/BtnOK").gameObject);
		uIEventListener.onClick = OnClickOKButton;
	}

	private void Update()
	{
		// invalid comes from Hide; destroyed makes the close animation and sound run only once.
		if (invalid && !destroyed)
		{
			PopupScale.ScaleDownAndDestory(base.transform.FindChild("MainContainer").gameObject, base.gameObject);
			NGUITools.PlaySound(closeSound);
			destroyed = true;
		}
	}

	private void OnClickOKButton(GameObject go)
	{
		// Only a request; the shown reward effect starts when GetReward is called.
		Server.Send(NetProtocol.Server.getOnlineGift());
	}

	public void GetReward()
	{
		StartCoroutine(OnGetReward());
	}

	public void Hide()
	{
		invalid = true;
		NGUITools.MarkParentAsChanged(base.gameObject);
	}

	/// <summary>
	/// The mask covers the screen during the effect. GetRewardElitePoint returns true here, so the
	/// wait is 2 × rewardInterval = 2 seconds before the button is updated.
	/// </summary>
	private IEnumerator OnGetReward()
	{
		UIWindowManager mgr = FindObjectOfType<UIWindowManager>();
		mgr.ShowMask();
		if (GetRewardElitePoint())
		{
			yield return new WaitForSeconds(rewardInterval * 2f);
		}
		mgr.HideMask();
		UpdateButton();
	}

	private void UpdateButton()
	{
		base.transform.FindChild("MainContainer/AnchorCenter/BtnOK").GetComponent<UIButton>().isEnabled = false;
		base.transform.FindChild("MainContainer/AnchorCenter/BtnOK/Label").GetComponent<UILabel>().text = Localization.Get("Label_435");
	}

	private bool GetRewardElitePoint()
	{
		TweenAlpha component = ownElitePoint.GetComponent<TweenAlpha>();
		component.PlayForward();
		ownElitePoint.SetIcon(ownIconName);
		// Passes the player's total captured in Start together with the reward count.
		ownElitePoint.SetMoeny(playerdata, number);
		UISprite component2 = ownElitePoint.transform.FindChild("Icon").GetComponent<UISprite>();
		UIFlyTo.Begin(base.gameObject, component2.gameObject, prefabName, number, audioExplode, audioGain);
		ownElitePoint.UpdateAfterSeconds(0.8f);
		// Marks the coin and ingot counters dirty so they refresh; both objects must exist in the
		// scene.
		OwnCoin ownCoin = FindObjectOfType<OwnCoin>();
		ownCoin.SetDirty();
		OwnIngot ownIngot = FindObjectOfType<OwnIngot>();
		ownIngot.SetDirty();
		return true;
	}
}
