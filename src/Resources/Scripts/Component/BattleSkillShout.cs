/*
 * Plays a skill shout: portrait and background tween in, the title's characters pop up one by one,
 * stay for showTime, pop down in reverse, and then the tweens reverse. The chain runs UpdateView →
 * PlayForward → portrait tween finished → ShowTitle → PopupTitle(true) → HideTitle →
 * PopupTitle(false) → PlayReverse → background tween finished → Hide. On the way out the tween
 * delays are swapped between portrait and background. IsFinished stays false from UpdateView until
 * Hide runs.
 */
using UnityEngine;
using System.Collections;

public class BattleSkillShout : MonoBehaviour {
    public int labelDepth = 5;
    public float labelDelay = 0.1f;
    public float showTime = 0.5f;

    private UIGrid titleGrid;
	private UISprite spriteBg;
	private UITexture texPortrait;
	private GameObject prefabLabel;
	private float defaultDelay;
	private UIBasicSprite.Flip defaultFlip;

	private bool finished = true;
	public bool IsFinished
	{
		get { return finished; }
	}

	void Awake()
	{
		titleGrid = transform.Find("TitleGrid").GetComponent<UIGrid>();
		spriteBg = transform.Find("Background").GetComponent<UISprite>();
		texPortrait = transform.Find("Portrait").GetComponent<UITexture>();
        // The portrait tween's original delay; HideTitle moves it onto the background tween for
        // the exit and Hide puts it back.
        defaultDelay = texPortrait.GetComponent<UITweener>().delay;
        defaultFlip = texPortrait.flip;
		prefabLabel = Resources.Load<GameObject>("Prefabs/UI/Battle/Battle_Skill_Shout_Label_Popup");
    }

    // Use this for initialization
    void Start() {
		BattleSkillShoutContainer container = GetComponentInParent<BattleSkillShoutContainer>();
		// Outside a shout container the mask gets the portrait's texture here; inside one,
		// UpdateView supplies it.
		if (container == null)
		{
			UITextureMasked script = texPortrait.GetComponent<UITextureMasked>();
			script.SetMainTexture(texPortrait.mainTexture);
		}
    }
    
	public void UpdateView(string portraitPath, Rect rect, bool flip, string title)
	{
		Texture texture = GApplication.LoadResourceTexture(portraitPath);
		UITextureMasked mask = texPortrait.GetComponent<UITextureMasked>();

		// Stops running pop coroutines and clears tween callbacks so a restarted shout does not
		// carry on an earlier sequence's HideTitle or Hide.
		StopAllCoroutines();

		foreach ( UITweener tween in GetComponentsInChildren<UITweener>() )
		{
			tween.onFinished.Clear();
		}
		
		// refresh portrait
		if (flip)
		{
            // Flipping toggles the default horizontal flip; a default of any other value leaves
            // the portrait flip as it already was, while the mask is always flipped horizontally.
            switch (defaultFlip)
            {
                case UIBasicSprite.Flip.Nothing:
                    texPortrait.flip = UIBasicSprite.Flip.Horizontally;
                    break;

                case UIBasicSprite.Flip.Horizontally:
                    texPortrait.flip = UIBasicSprite.Flip.Nothing;
                    break;
                default: break;
            }
			mask.flip = UIBasicSprite.Flip.Horizontally;
		}
		else
		{
			texPortrait.flip = defaultFlip;
			mask.flip = UIBasicSprite.Flip.Nothing;
		}
		
		texPortrait.mainTexture = texture;
		texPortrait.uvRect = rect;
		mask.SetMainTexture(texture);

        // refresh title

        int index = 0;
        // Reuses existing label children for the first characters, instantiates more as needed,
        // and destroys the extras; a 3-character title over 5 children destroys indices 4 and 3.
        int max = titleGrid.transform.childCount;

        foreach (char c in title)
        {
            GameObject ob = null;
            if (index < max)
            {
                ob = titleGrid.transform.GetChild(index).gameObject;
				PopupScale popup = ob.GetComponent<PopupScale>();
				// Resets the pop animation so a reused label pops up again.
				popup.setScaleAnimArgsToPopup();
            }
            else
            {
                ob = NGUITools.AddChild(titleGrid.gameObject, prefabLabel);
            }

            UILabel label = ob.GetComponent<UILabel>();
            label.text = c.ToString();
            label.depth = labelDepth;
            // Kept hidden until PopupTitle activates it.
            ob.SetActive(false);
            ++index;
        }

        for (int i = max - 1; i >= index; --i)
        {
            Transform child = titleGrid.transform.GetChild(i);
            NGUITools.Destroy(child.gameObject);
        }

        titleGrid.repositionNow = true;


		finished = false;
		PlayForward();
	}
	
	IEnumerator PopupTitle(bool show)
	{
		if (show)
		{
			int childCount = titleGrid.transform.childCount;
			for (int i = 0; i < childCount; ++i)
			{
				Transform child = titleGrid.transform.GetChild(i);
				PopupScale.SetActive(child.gameObject, true);
				// One character appears every labelDelay seconds, so an n-character title is fully
				// shown after n * labelDelay, then held for showTime.
				yield return new WaitForSeconds(labelDelay);
			}
			
			yield return new WaitForSeconds(showTime);
			
			HideTitle();
		}
		else
		{
			int childCount = titleGrid.transform.childCount;
			// Pops down from the last character to the first, each destroying itself.
			for (int i = childCount - 1; i >= 0; --i)
			{
				Transform child = titleGrid.transform.GetChild(i);
				PopupScale.ScaleDownAndDestory(child.gameObject, child.gameObject);
				yield return new WaitForSeconds(labelDelay);
			}
			
			PlayReverse();
		}
	}
	
	void PlayForward()
	{
		foreach ( UITweener tween in GetComponentsInChildren<UITweener>() )
		{
			tween.PlayForward();
			// Only the portrait tween gets the one-shot callback, so the title starts after the
			// portrait has finished entering.
			if (texPortrait.Equals(tween.GetComponent<UITexture>()))
			{
				EventDelegate callback = new EventDelegate(ShowTitle);
				callback.oneShot = true;
				tween.SetOnFinished(callback);
			}
		}
	}
	
	void ShowTitle()
	{
		StartCoroutine(PopupTitle(true));
	}
	
	void HideTitle()
	{
		// Exit timing: the portrait reverses at once while the background waits defaultDelay, and
		// Hide fires when the background finishes.
		texPortrait.GetComponent<UITweener>().delay = 0;
		EventDelegate callback = new EventDelegate(Hide);
		callback.oneShot = true;
		spriteBg.GetComponent<UITweener>().delay = defaultDelay;
		spriteBg.GetComponent<UITweener>().SetOnFinished(callback);
		StartCoroutine(PopupTitle(false));
	}
	
	void PlayReverse()
	{
		foreach ( UITweener tween in GetComponentsInChildren<UITweener>() )
		{
			tween.PlayReverse();
		}
	}
	
	void Hide()
	{
		foreach (Transform child in titleGrid.GetChildList())
		{
			NGUITools.Destroy(child.gameObject);
		}
		
		texPortrait.GetComponent<UITweener>().delay = defaultDelay;
		spriteBg.GetComponent<UITweener>().delay = 0;
		
		// Ends the sequence; IsFinished reports true again.
		finished = true;
	}
}
