/*
 * Runs the recruit window. It lists reward entries from AchievementMgr, lets the player enter a
 * recruiter code or open the share popup, and closes itself with a scale-down animation. Instance
 * finds the live window or builds one from a prefab under the top UI root. Hide only raises the
 * invalid flag, which Update turns into a single close. Outside callers reach an entry through its
 * child name "Reward_<id>", so UpdateView must have built the grid first.
 */
using UnityEngine;
using System.Collections.Generic;

public class RecruitMain : MonoBehaviour
{
	#region Editor
	public UIButton btnFriend;
	public UIButton btnRecruit;
	public UIGrid mGrid;

	public AudioClip openSound;						// 打开界面时的音效
	public AudioClip closeSound;					// 关闭界面时的音效

	public AudioClip audioCoinExplode;
	public AudioClip audioCoinGain;
	public AudioClip audioIngotExplode;
	public AudioClip audioIngotGain;
	#endregion

	#region Protected
	protected bool invalid;							// 无效状态,进入这个状态后,界面将在数秒内自行关闭
	protected bool destroyed;						// 已销毁状态
	#endregion

	#region Field
	private int recruitId;
	#endregion

	#region Property
	/// <summary>
	/// A window that is already closing (destroyed set) is not reused; a new one is built from the
	/// prefab instead.
	/// </summary>
	public static RecruitMain Instance
	{
		get
		{
			RecruitMain obj = FindObjectOfType(typeof(RecruitMain)) as RecruitMain;
			if (obj == null || obj.destroyed)
			{
				obj = Create();
			}
			else
			{
				// Clearing the flag cancels a Hide that Update has not acted on yet.
				obj.invalid = false;
			}
			return obj;
		}
	}
	#endregion

	#region Private
	private GameObject rewardPrefab;

	private static RecruitMain Create()
	{
		UIRoot topRoot = NGUIHelper.GetTopRoot();
		GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Recruit/Recruit_Main");
		GameObject go = NGUITools.AddChild(topRoot.gameObject, prefab);
		return go.GetComponent<RecruitMain>();
	}
	#endregion

	#region Function
	/// <summary>
	/// Finds the entry by the name UpdateView gave it. If the window, the entry or its RecruitItem
	/// is missing, nothing happens, and no window is created.
	/// </summary>
	public static void GetRecruitReward(int achiId)
	{
		RecruitMain obj = FindObjectOfType<RecruitMain>();
		if (obj != null)
		{
			Transform trans = obj.mGrid.transform.Find("Reward_" + achiId);
			if (trans != null)
			{
				RecruitItem item = trans.GetComponent<RecruitItem>();
				if (item != null)
				{
					item.GetReward();
				}
			}
		}
	}

	/// <summary>
	/// Uses the same lookup as GetRecruitReward, but refreshes the entry's display instead.
	/// </summary>
	public static void UpdateRecruitReward(int achiId)
	{
		RecruitMain obj = FindObjectOfType<RecruitMain>();
		if (obj != null)
		{
			Transform trans = obj.mGrid.transform.Find("Reward_" + achiId);
			if (trans != null)
			{
				RecruitItem item = trans.GetComponent<RecruitItem>();
				if (item != null)
				{
					item.UpdateView(achiId);
				}
			}
		}
	}

	public void Hide()
	{
		invalid = true;
	}
	#endregion

	#region Interface
	void Awake()
	{
		rewardPrefab = Resources.Load<GameObject>("Prefabs/UI/Recruit/Recruit_Item");

		UIEventListener.Get(btnFriend.gameObject).onClick = OnButtonFriendClick;
		UIEventListener.Get(btnRecruit.gameObject).onClick = OnButtonRecruitClick;
	}

	void Start()
	{
		NGUITools.PlaySound(openSound);
	}

	void Update()
	{
		// Setting destroyed makes this run once, so the close sound and animation are not
		// repeated.
		if (invalid && !destroyed)
		{
			PopupScale.ScaleDownAndDestory(transform.FindChild("MainContainer").gameObject, gameObject);
			NGUITools.PlaySound(closeSound);
			destroyed = true;
		}
	}

	public void UpdateView()
	{
		List<int> recruitList = AchievementMgr.Instance.GetRecruitItemList();

		// Each call adds one child per id; for example, ids 3 and 7 give children Reward_3 and
		// Reward_7.
		foreach (int achiID in recruitList)
		{
			GameObject go = NGUITools.AddChild(mGrid.gameObject, rewardPrefab);
			go.name = "Reward_" + achiID;
			RecruitItem item = go.GetComponent<RecruitItem>();
			if (item != null)
			{
				item.UpdateView(achiID);
			}
		}

		mGrid.repositionNow = true;
	}
	#endregion

	#region Message
	private void OnButtonFriendClick(GameObject go)
	{
		// Reading Instance is what opens the share popup, or keeps an open one alive.
		RecruitShare share = RecruitShare.Instance;
	}

	private void OnClickRecruitCommit()
	{
		
	}

	private void OnButtonRecruitClick(GameObject go)
	{
		// An input box is offered only while Recruiter is 0; otherwise a hint text is shown.
		if ( PlayerData.Recruiter == 0 )
		{
			InputBox.Create(GameConfig.Prop.GetText(14201), OnClickRecruitCommit);
		}
		else
		{
			HintContainer.Create(GameConfig.Prop.GetText(14202));
		}
		
	}

	private void OnClickRecruitCommit(string str)
	{
		if(string.IsNullOrEmpty(str))
		{
			HintContainer.Create(GameConfig.Prop.GetText(14203));
			return;
		}
		
		// Codes longer than 6 characters are rejected before anything is sent; for example,
		// "abcdefg" is refused. The same 6 is passed into the hint text.
		if(str.Length > 6)
		{
			HintContainer.Create(GameConfig.Prop.GetText(14204, 6));
			return;
		}

		Server.Send(global::NetProtocol.Server.recruit(str));
	}
	
	/// <summary>
	/// Asks for confirmation, showing name; recruitConfirm is sent with bid only when the player
	/// confirms.
	/// </summary>
	public void OnRecruitConfirm(int bid, string name)
	{
		ConfirmBox.Create(GameConfig.Prop.GetText(14207, name), 
			delegate() { Server.Send(global::NetProtocol.Server.recruitConfirm(bid)); }, null);
	}

	#endregion
}
