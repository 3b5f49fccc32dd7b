/*
 * Shows a single reconnect prompt: its commit button asks the server to reconnect and its cancel
 * button closes it. Create reuses a live instance, or else instantiates the prefab under the top
 * UI root. A static timestamp of the last attempt survives between prompts, so a reopened prompt
 * disables the commit button and counts down the rest of a five-second wait. Hide only sets a
 * flag; on the next frame Update plays the close animation and sound, once.
 */
using System;
using UnityEngine;

public class NetReconnectConfirm : MonoBehaviour
{
	private const float WaitTime = 5f;

	/// <summary>
	/// Time.time of the last commit press, shared by all instances; it stays zero until the first
	/// press.
	/// </summary>
	private static float lastTryTime;

	private float countDown;

	public AudioClip openSound;

	public AudioClip closeSound;

	private bool invalid;

	/// <summary>
	/// Set once the close animation has started; Create treats such an instance as gone and builds
	/// a new one.
	/// </summary>
	private bool destroyed;

	private UIButton commitButton;

	private UILabel tryLabel;

	private string commitString;

	public static NetReconnectConfirm Create()
	{
		NetReconnectConfirm netReconnectConfirm = UnityEngine.Object.FindObjectOfType<NetReconnectConfirm>();
		if (netReconnectConfirm != null && !netReconnectConfirm.destroyed)
		{
			// Clearing the flag cancels a pending Hide that Update has not yet acted on.
			netReconnectConfirm.invalid = false;
			return netReconnectConfirm;
		}
		UIRoot topRoot = NGUIHelper.GetTopRoot();
		GameObject original = Resources.Load<GameObject>("Prefabs/UI/MsgBox/Net_Reconnect");
		GameObject obj = NGUITools.AddChild(topRoot.gameObject, original);
		obj.transform.localScale = Vector3.one;
		return obj.GetComponent<NetReconnectConfirm>();
	}

	public void Hide()
	{
		this.invalid = true;
	}

	private void OnPopupScale()
	{
	}

	protected virtual void Awake()
	{
		Transform transform = base.transform.Find("MainContainer");
		UILabel component = transform.Find("Message").GetComponent<UILabel>();
		component.text = GameConfig.Prop.GetText(21015, new object[0]);
		this.commitButton = transform.Find("BtnCommit").GetComponent<UIButton>();
		this.tryLabel = transform.Find("BtnCommit/Label").GetComponent<UILabel>();
		PopupScale component2 = transform.GetComponent<PopupScale>();
		component2.onPopup = new ScaleAnim.OnAnimFinished(this.OnPopupScale);
		UIEventListener.Get(transform.Find("BtnCommit").gameObject).onClick = new UIEventListener.VoidDelegate(this.BtnCommitClick);
		UIEventListener.Get(transform.Find("BtnCancel").gameObject).onClick = new UIEventListener.VoidDelegate(this.BtnCancelClick);
	}

	private void Start()
	{
		NGUITools.PlaySound(this.openSound);
		if (NetReconnectConfirm.lastTryTime > 0f)
		{
			// Example: commit pressed at time 10 and the prompt reopened at 12 gives countDown 3
			// and a disabled button.
			float num = Time.time - NetReconnectConfirm.lastTryTime;
			if (num < 5f)
			{
				this.countDown = 5f - num;
				this.commitButton.isEnabled = false;
			}
		}
		this.commitString = Localization.Get("Label_176");
	}

	private void Update()
	{
		if (this.invalid && !this.destroyed)
		{
			PopupScale.ScaleDownAndDestory(base.transform.FindChild("MainContainer").gameObject, base.gameObject);
			NGUITools.PlaySound(this.closeSound);
			this.destroyed = true;
		}
		// countDown keeps falling below zero; UpdateView only checks whether it is still positive
		// after truncation.
		this.countDown -= Time.deltaTime;
		this.UpdateView();
	}

	private void BtnCancelClick(GameObject go)
	{
		this.Hide();
	}

	private void BtnCommitClick(GameObject go)
	{
		Server.Instance.Reconnect();
		NetReconnectConfirm.lastTryTime = Time.time;
		this.Hide();
	}

	private void UpdateView()
	{
		// Truncation shows 2.7 as 2, and below 1 the label reverts and the button is enabled;
		// countDown starts at zero, so a prompt with no recent attempt is enabled on its first
		// frame.
		int num = (int)this.countDown;
		if (num > 0)
		{
			this.tryLabel.text = GameConfig.Prop.GetText(21016, new object[]
			{
				num
			});
		}
		else
		{
			this.tryLabel.text = this.commitString;
			this.commitButton.isEnabled = true;
		}
	}
}
