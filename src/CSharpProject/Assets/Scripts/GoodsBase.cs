/*
 * Base for shop tiles: it wires press, click and drag on every BoxCollider2D child to shared
 * handlers, and leaves ShowDetailGoods, OnClickGoods and UpdateView to subclasses. A press on a
 * child inside a GoodsItem schedules ShowDetailGoods after tipsHold seconds, a drag cancels that
 * and clears tips, and a release asks any Tips to hide after stay seconds. Awake needs Title and
 * Recieved children.
 */
using UnityEngine;

public class GoodsBase : MonoBehaviour
{
	protected UILabel labelTitle;
	protected UISprite spriteRecieved;
	
	protected GameObject mObjPressed;
	/// <summary>
	/// Set by subclasses when a long press shows item tips, so that the next click is ignored once.
	/// </summary>
	protected bool mShowTips;
	protected int mGoodsId;
	
	public float tipsHold	= 0.5f;
	public float stay		= 3f;
	
	public int GoodsId
	{
		get
		{
			return mGoodsId;
		}
	}
	
	protected virtual void Awake()
	{
		labelTitle		= transform.FindChild("Title").GetComponent<UILabel>();
		spriteRecieved	= transform.Find("Recieved").GetComponent<UISprite>();
		
		foreach (BoxCollider2D coll in GetComponentsInChildren<BoxCollider2D>())
		{
			UIEventListener.Get(coll.gameObject).onPress	+= OnPressGoods;
			UIEventListener.Get(coll.gameObject).onClick	+= OnClickGoods;
			UIEventListener.Get(coll.gameObject).onDrag		+= OnDragGoods;
		}
	}
	
	private void OnDragGoods(GameObject go, Vector2 delta)
	{
		mObjPressed = null;
		
		// Any nonzero movement cancels the pending detail view.
		if (delta.magnitude > float.Epsilon)
		{
			base.CancelInvoke("ShowDetailGoods");
			Tips.Clear();
		}
	}
	
	private void OnPressGoods(GameObject go, bool isPress)
	{
		mObjPressed = isPress ? go : null;
		
		if (isPress)
		{
			// A press on the tile itself forwards OnPress to whichever item visual is active. A
			// press inside a GoodsItem starts the hold timer instead.
			GoodsBase goods = mObjPressed.GetComponent<GoodsBase>();
			if (goods != null)
			{
				GoodsItem item = mObjPressed.GetComponentInChildren<GoodsItem>();
				if (item == null)
				{
					return;
				}
				
				if (NGUITools.GetActive(item.CardSmall))
				{
					item.CardSmall.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
				}
				else if (NGUITools.GetActive(item.ExtendBag))
				{
					item.ExtendBag.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
				}
			}
			else
			{
				GoodsItem item = mObjPressed.GetComponentInParent<GoodsItem>();
				if (item == null)
				{
					return;
				}
				
				base.Invoke("ShowDetailGoods", tipsHold);
			}
		}
		else
		{
			// On release, a visible Tips is hidden after stay seconds rather than at once.
			Tips tips = GameObject.FindObjectOfType<Tips>();
			if (tips != null)
			{
				tips.Invoke("Hide", stay);
			}
		}
	}
	
	public void HasRecieved()
	{
		// Shows the received stamp and replays its scale tween from the start.
		spriteRecieved.enabled = true;
		TweenScale ts = spriteRecieved.GetComponent<TweenScale>();
		ts.ResetToBeginning();
		ts.PlayForward();
	}
	
	protected virtual void ShowDetailGoods(){}
	public virtual void OnClickGoods(GameObject go){}
	public virtual void UpdateView(int goodsId){}
}
