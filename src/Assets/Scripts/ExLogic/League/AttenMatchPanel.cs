/*
 * Popup for joining a league room. Create(func, roomID) finds or builds the panel, stores the
 * callback and fills the labels from the room in LeagueRoomMgr. Begin checks the entry fee against
 * the player's coins and, when the room has a password, compares it with the entered code. It then
 * calls the callback with the code and closes the panel.
 */
using UnityEngine;
using GalaxyUtility;

public class AttenMatchPanel : MonoBehaviour 
{
	public delegate void CallBack(string psw);
	
	public UILabel title;
	public UILabel matchReward;
	public UILabel matchTime;
	public UILabel attenMoney;
	public UILabel matchCodeText;
	public UILabel matchName;
	public GameObject btnBegin;
	public CallBack onCommit;
	

	private int i_roomID;
	public int RoomSn{ get{return i_roomID;} }

	public static AttenMatchPanel Instance
	{
		get
		{
			AttenMatchPanel container = FindObjectOfType(typeof(AttenMatchPanel)) as AttenMatchPanel;
			if (container == null)
			{
				container = Create();
			}
			return container;
		}
	}
	
	private static AttenMatchPanel Create()
	{
		UIRoot rootUI = NGUIHelper.GetTopRoot();
		
		GameObject pref = Resources.Load<GameObject>("Prefabs/UI/League/Attend_Match_Panel");
		GameObject container = NGUITools.AddChild(rootUI.gameObject, pref);
		
		// Attaches this script if the prefab lacks it. Awake runs during instantiation, before
		// Create(func, roomID) assigns onCommit, so the reset in Awake does not discard the
		// callback.
		return container.AddMissingComponent<AttenMatchPanel>();
	}
	
	public static void Create(CallBack func, int roomID)
	{
		AttenMatchPanel.Instance.onCommit = func;
		AttenMatchPanel.Instance.UpdateView(roomID);
	}

	public void Hide()
	{
		Transform transMain = transform.FindChild("MainContainer");
		PopupScale.ScaleDownAndDestory(transMain.gameObject, gameObject);
	}
	
	void Awake()
	{
		onCommit = null;
		UIEventListener.Get(btnBegin).onClick = OnClickBegin;
	}

	void UpdateView(int msn)
	{
		i_roomID = msn;
		LeagueRoom ro = LeagueRoomMgr.Instance.GetRoomBySn(msn);
		matchReward.text = ro.reward.ToString();
		// Only the hour of the start time is shown.
		matchTime.text = SysUtility.TimeStampToDateTime(ro.start).Hour.ToString();
		attenMoney.text = ro.pay.ToString();
		// The code field is cleared on every refresh, so an earlier entry is not reused.
		matchCodeText.text = string.Empty;
		matchName.text = ro.title;
		title.text = GameConfig.Prop.GetText(GameConfig.Text.TEXT_11508, ro.name);
	}

	public void OnClickBegin(GameObject go)
	{
		// The fee is parsed back from the label, which holds ro.pay as text.
		if(int.Parse(attenMoney.text) > PlayerData.Coin)
		{
			HintContainer.Create(GameConfig.Prop.GetText(GameConfig.Text.TEXT_11704));
			return;
		}
		LeagueRoom ro = LeagueRoomMgr.Instance.GetRoomBySn(i_roomID);
		// A null password means the room is open. Any non-null value, including an empty one, must
		// equal the entered code exactly.
		if (ro.pasw != null)
		{
			if (matchCodeText.text != ro.pasw)
			{ 
				HintContainer.Create(GameConfig.Prop.GetText(GameConfig.Text.TEXT_11703));
				return;
			}
		}

		if (onCommit != null)
		{
			onCommit(matchCodeText.text);
		}
		// The panel closes after the callback has run.
		Hide ();
	}
}
