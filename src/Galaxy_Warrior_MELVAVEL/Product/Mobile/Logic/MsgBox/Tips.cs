/*
 * A tooltip popup shared through one static instance and placed beside a given widget.
 * Create(widget, text, title) resets the instance, fills in the title and text, positions it with
 * AdjustPos and shows it through PopupScale. Hide and Clear only deactivate it, so the same object
 * is reused.
 */
using System;
using UnityEngine;

public class Tips : MonoBehaviour
{
	protected UIWidget mParent;

	protected UILabel labelText;

	protected UISprite spriteBg;

	protected bool isHiding;

	protected UILabel labelTitle;

	private static Tips instance = null;

	private static Tips Instance
	{
		get
		{
			if (Tips.instance == null)
			{
				Tips.instance = Tips.Create();
			}
			// Each access deactivates the instance and cancels its pending Invoke calls, resetting
			// it before reuse.
			Tips.instance.gameObject.SetActive(false);
			Tips.instance.CancelInvoke();
			return Tips.instance.GetComponent<Tips>();
		}
	}

	public static void Clear()
	{
		Tips tips = UnityEngine.Object.FindObjectOfType<Tips>();
		if (tips != null)
		{
			tips.Hide();
		}
	}

	private static Tips Create()
	{
		UIRoot topRoot = NGUIHelper.GetTopRoot();
		GameObject original = Resources.Load<GameObject>("Prefabs/UI/MsgBox/Tips");
		GameObject obj = NGUITools.AddChild(topRoot.gameObject, original);
		obj.transform.localScale = Vector3.one;
		return obj.GetComponent<Tips>();
	}

	public static Tips Create(UIWidget widget, string text, string title)
	{
		Tips instance = Tips.Instance;
		instance.mParent = widget;
		instance.UpdateTitle(title);
		instance.UpdateText(text);
		PopupScale.SetActive(instance.gameObject, true);
		return instance;
	}

	public virtual void Hide()
	{
		PopupScale.SetActive(base.gameObject, false);
	}

	protected virtual void Awake()
	{
		this.spriteBg = base.transform.FindChild("MainContainer").GetComponent<UISprite>();
		this.labelTitle = base.transform.FindChild("MainContainer/Title").GetComponent<UILabel>();
		this.labelText = base.transform.FindChild("MainContainer/Message").GetComponent<UILabel>();
	}

	protected void UpdateTitle(string title)
	{
		this.labelTitle.text = title;
	}

	protected void UpdateText(string text)
	{
		this.labelText.text = text;
		this.spriteBg.Update();
		this.AdjustPos();
	}

	protected virtual void AdjustPos()
	{
		UIRoot componentInParent = base.GetComponentInParent<UIRoot>();
		Vector2 screenSpaceCenter = NGUIHelper.GetScreenSpaceCenter(this.mParent);
		// Widget and screen coordinates are scaled by pixelSizeAdjustment into the root's units
		// before they are compared.
		screenSpaceCenter.x *= componentInParent.pixelSizeAdjustment;
		screenSpaceCenter.y *= componentInParent.pixelSizeAdjustment;
		float num = (float)Screen.width * componentInParent.pixelSizeAdjustment;
		float num2 = (float)Screen.height * componentInParent.pixelSizeAdjustment;
		float num3 = num * 0.5f;
		int width = this.spriteBg.width;
		int height = this.spriteBg.height;
		this.spriteBg.transform.position = NGUIHelper.GetWorldCenter(this.mParent);
		Vector3 localPosition = this.spriteBg.transform.localPosition;
		// The tooltip shifts toward the middle of the screen: with width 1280 and adjustment 1 the
		// split is 640, so a widget centered at x 300 puts the tooltip half its width to the
		// right.
		if (screenSpaceCenter.x < num3)
		{
			localPosition.x += (float)width * 0.5f;
		}
		else
		{
			localPosition.x -= (float)width * 0.5f;
		}
		// It is raised by its full height only when that still fits below the top of the screen.
		if (screenSpaceCenter.y + (float)height < num2)
		{
			localPosition.y += (float)height;
		}
		this.spriteBg.transform.localPosition = localPosition;
	}
}
