/*
 * Shows a share popup with the player's code and a configured text, each copyable through
 * PlatformBinding.CopyToSystem, and closes when Commit is pressed. It follows the same lifecycle
 * as RecruitMain: Instance reuses a live popup or builds one from a prefab, Hide raises invalid,
 * and Update closes the popup once.
 */
using UnityEngine;

public class RecruitShare : MonoBehaviour
{
	#region Editor
	public AudioClip openSound;						// 打开界面时的音效
	public AudioClip closeSound;					// 关闭界面时的音效
	#endregion

	#region Protected
	protected bool invalid;							// 无效状态,进入这个状态后,界面将在数秒内自行关闭
	protected bool destroyed;						// 已销毁状态
	#endregion

	#region Property
	public static RecruitShare Instance
	{
		get
		{
			RecruitShare obj = FindObjectOfType(typeof(RecruitShare)) as RecruitShare;
			if (obj == null || obj.destroyed)
			{
				obj = Create();
			}
			else
			{
				obj.invalid = false;
			}
			return obj;
		}
	}
	#endregion
	
	#region Private
	private static RecruitShare Create()
	{
		UIRoot topRoot = NGUIHelper.GetTopRoot();
		GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Recruit/Recruit_Share");
		GameObject go = NGUITools.AddChild(topRoot.gameObject, prefab);
		go.transform.localScale = Vector3.one;
		return go.GetComponent<RecruitShare>();
	}
	#endregion

	#region Function
	public void Hide()
	{
		invalid = true;
	}
	#endregion

	#region Interface
	void Awake()
	{
		Transform trans = transform.Find("MainContainer");
		// The three button nodes must exist under MainContainer with exactly these names.
		UIEventListener.Get(trans.Find("BtnCopyCode").gameObject).onClick = onButtonCopyCodeClick;
		UIEventListener.Get(trans.Find("BtnCopyUrl").gameObject).onClick = onButtonCopyUrlClick;
		UIEventListener.Get(trans.Find("BtnCommit").gameObject).onClick = onButtonCommitClick;
	}
	
	void Start()
	{
		NGUITools.PlaySound(openSound);
		// "x6" writes Pid as lowercase hex padded to six digits; for example, 255 gives "0000ff".
		// The copy button formats it the same way.
		transform.Find("MainContainer/Code").GetComponent<UILabel>().text = PlayerData.Pid.ToString("x6");
		transform.Find("MainContainer/Url").GetComponent<UILabel>().text = GameConfig.Prop.GetText(21501);
	}
	
	void Update()
	{
		if (invalid && !destroyed)
		{
			// Runs once: destroyed blocks repeats and makes Instance build a new popup.
			PopupScale.ScaleDownAndDestory(transform.FindChild("MainContainer").gameObject, gameObject);
			NGUITools.PlaySound(closeSound);
			destroyed = true;
		}
	}
	#endregion

	#region Messages

	private void onButtonCopyCodeClick(GameObject go)
	{
		PlatformBinding.CopyToSystem(PlayerData.Pid.ToString("x6"));
		HintContainer.Create(GameConfig.Prop.GetText(21502));
	}

	private void onButtonCopyUrlClick(GameObject go)
	{
		PlatformBinding.CopyToSystem(GameConfig.Prop.GetText(21501));
		HintContainer.Create(GameConfig.Prop.GetText(21502));
	}

	private void onButtonCommitClick(GameObject go)
	{
		// Commit only closes the popup.
		Hide();
	}

	#endregion

}
