/*
 * Shows a speech-bubble popup beside a given widget. Create adds the prefab under the top UI root,
 * and Init sets the text and places the background beside the widget with one corner arrow
 * showing. Hide runs the finish callback and sets a flag. The next Update then scales the
 * container down, destroys the object and plays the close sound.
 */
using UnityEngine;

public class BubbleBox : MonoBehaviour {

	public delegate void OnFinish();
	
	public AudioClip openSound;
	public AudioClip closeSound;

	protected bool invalid;
	protected bool destroyed;

	private OnFinish mOnFinish = null;
	private UIWidget mParent = null;
	private UISprite spriteBg;
	private UILabel labelMsg;
	private UISprite[] spriteArrows;

	public static BubbleBox Create()
	{
		UIRoot uiRoot = NGUIHelper.GetTopRoot();
		GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/MsgBox/Bubble_Box");

		GameObject obj = NGUITools.AddChild(uiRoot.gameObject, prefab);

		return obj.GetComponent<BubbleBox>();
	}

	protected void Awake()
	{
		spriteBg = transform.FindChild("MainContainer").GetComponent<UISprite>();
		labelMsg = transform.FindChild("MainContainer/Message").GetComponent<UILabel>();
		string[] spriteArrawNames = new string[] {
			"MainContainer/ArrowTopLeft", 
			"MainContainer/ArrowTopRight",
			"MainContainer/ArrowBottomLeft",
			"MainContainer/ArrowBottomRight",
		};
		spriteArrows = new UISprite[spriteArrawNames.Length];
		for (int i=0; i<spriteArrawNames.Length; i++)
		{
			// The array order matters: AdjustPos picks an arrow by index, with bit 0 meaning right
			// and bit 1 meaning bottom.
			spriteArrows[i] = transform.FindChild(spriteArrawNames[i]).GetComponent<UISprite>();
		}
	}

	protected void Start()
	{
		NGUITools.PlaySound(openSound);
	}

	public void Hide()
	{
		if (mOnFinish != null)
		{
			mOnFinish();
		}

		invalid = true;
	}

	protected void Update()
	{
		// The destroyed flag makes the close animation and sound start only once, even though
		// invalid stays true.
		if (invalid && !destroyed)
		{
			PopupScale.ScaleDownAndDestory(transform.FindChild("MainContainer").gameObject, gameObject);
			NGUITools.PlaySound(closeSound);
			
			destroyed = true;
		}
	}

	public void Init(UIWidget widget, string text, OnFinish onFinish = null)
	{
		this.mParent = widget;
		this.mOnFinish = onFinish;
        
		labelMsg.text = text;
		// Updating the background before reading its size lets placement use its size after the
		// new text is set.
		spriteBg.Update();

		float width = spriteBg.width;
		float height = spriteBg.height;

		AdjustPos(width, height);
	}

	void AdjustPos(float width, float height)
	{
		UIRoot uiRoot = NGUITools.GetRoot(gameObject).GetComponent<UIRoot>();
		Vector2 screenCenter = NGUIHelper.GetScreenSpaceCenter(mParent);
		// Scaling by pixelSizeAdjustment puts the parent centre in the same units as screenWidth
		// and screenHeight.
		screenCenter.x *= uiRoot.pixelSizeAdjustment;
		screenCenter.y *= uiRoot.pixelSizeAdjustment;
		float screenWidth = Screen.width * uiRoot.pixelSizeAdjustment;
		float screenHeight = Screen.height * uiRoot.pixelSizeAdjustment;
		float screenCenterX = screenWidth * 0.5f;

		spriteBg.transform.position = mParent.transform.position;
		Vector3 bgLocalPos = spriteBg.transform.localPosition;
		int arrowIndex = 0;

		foreach (UISprite arraow in spriteArrows)
		{
			arraow.gameObject.SetActive(false);
		}

		// For a 200-wide bubble beside a 100-wide parent, the bubble moves 150 so their edges
		// meet. If the parent is right of centre, index 1 is set.
		if (screenCenter.x > screenCenterX)
		{
			bgLocalPos.x -= (width + mParent.width) * 0.5f;
			arrowIndex += 1;
		}
		else
		{
			bgLocalPos.x += (width + mParent.width) * 0.5f;
		}
		// If the bubble's height still fits above the parent, it is raised by that height. For a
		// parent on the right, that gives index 3, bottom-right.
		if (screenCenter.y + height < screenHeight)
		{
			bgLocalPos.y += height;
			arrowIndex += 2;
		}


		spriteArrows[arrowIndex].gameObject.SetActive(true);
		spriteBg.transform.localPosition = bgLocalPos;
	}
}
