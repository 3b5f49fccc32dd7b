/*
 * Runs a two-state switch drawn with an on label, an off label and a thumb, all found as named
 * children in Awake. Init sets the state without firing onToggle. Each frame, Update reads GInput
 * and remembers where a touch began. When a tap or slide ends, the state flips if the gesture
 * began on the matching label, and onToggle then reports the new state.
 */
using UnityEngine;

public class MusicToggle : MonoBehaviour
{
	public delegate void OnToggle(bool on);

	public OnToggle onToggle;

	public bool mOn = true;

	UILabel mLabelOn;
	UILabel mLabelOff;
	UISprite mThumb;

	Color colorDark   = new Color32(73 ,52 ,20 ,255);
	Color colorLight  = new Color32(238,238,224,255);

	Vector2 mInitialTouchPos = Vector2.zero;




	void Awake()
	{
		mLabelOn = transform.FindChild("LabelOn").GetComponent<UILabel>();
		mLabelOff = transform.FindChild("LabelOff").GetComponent<UILabel>();
		mThumb = transform.FindChild("Thumb").GetComponent<UISprite>();
	}

	public void Init(bool on)
	{
		mOn = on;
		updateView();
	}

	bool toggle()
	{
		mOn = !mOn;
		updateView();
		if (onToggle != null)
		{
			onToggle(mOn);
		}

		return mOn;
	}

	void updateView()
	{
		if (mOn)
		{
			mLabelOn.color = colorDark;
			mLabelOff.color = colorLight;
			
			// On turns the thumb half a turn; off restores its identity rotation.
			mThumb.transform.rotation = Quaternion.Euler(0, 0, 180);
		}
		else
		{
			mLabelOn.color = colorLight;
			mLabelOff.color = colorDark;

			mThumb.transform.rotation = Quaternion.identity;
		}
	}
	

	void Update()
	{
		Vector2 touchPos;
		if (GInput.Instance.GetTouchBegin(out touchPos))
		{
			mInitialTouchPos = touchPos;
		}
		

		// The start point mInitialTouchPos, not the end point, decides which label was hit, so a
		// slide is judged by where it began.
		if (GInput.Instance.GetClickTouch() || GInput.Instance.GetSlideVerticleEnd() || GInput.Instance.GetSlideHorizontalEnd())
		{
			if (mOn)
			{
				// While on, a right slide from the on label or a tap on the off label switches it;
				// the else branch mirrors this with a tap on on or a left slide from off.
				if (NGUIHelper.PosOnWidget(mLabelOn.gameObject, mInitialTouchPos) && GInput.Instance.GetSlideRightEnd())
				{
					toggle();
				}

				if (NGUIHelper.PosOnWidget(mLabelOff.gameObject, mInitialTouchPos) && GInput.Instance.GetClickTouch())
				{
					toggle();
				}
			}
			else
			{
				if (NGUIHelper.PosOnWidget(mLabelOn.gameObject, mInitialTouchPos) && GInput.Instance.GetClickTouch())
				{
					toggle();
				}

				if (NGUIHelper.PosOnWidget(mLabelOff.gameObject, mInitialTouchPos) && GInput.Instance.GetSlideLeftEnd())
				{
					toggle();
				}
			}
		}
		
	}
}
