using UnityEngine;

public class DialogItem : MonoBehaviour {
    // ----- private components
    UILabel labelName;
    UILabel labelContent;
    UITexture texPortrait;
    UIBasicSprite.Flip srcFlip;

    // Use this for initialization
    void Awake()
    {
        labelName = transform.FindChild("Name").GetComponent<UILabel>();
        labelContent = transform.FindChild("Content").GetComponent<UILabel>();
        texPortrait = transform.FindChild("Portrait").GetComponent<UITexture>();
        // The prefab's own flip is kept so that dialogs without flip can restore it. A requested
        // flip toggles relative to it: Nothing becomes Horizontally, and anything else becomes
        // Nothing.
        srcFlip = texPortrait.flip;
        // add event
        UIEventListener.Get(gameObject).onClick = OnClickBackground;
    }

    // make public api to set dialog info
    public void UpdateView(string name, string content, string portraitPath, bool flip)
    {
        // An empty name or portrait falls back to the player's own, which lets dialogs stand for
        // the player.
        if (string.IsNullOrEmpty(name))
        {
            name = PlayerData.Name;
        }
        if (string.IsNullOrEmpty(portraitPath))
        {
            portraitPath = PlayerData.ArtPath;
        }

        // update label
        labelName.text = name;

        // update hero's portrait
        texPortrait.mainTexture = Resources.Load<Texture>(portraitPath) ;
        // set mask
        UITextureMasked texMask = texPortrait.GetComponent < UITextureMasked>();
        // add flip
        if (flip)
        {
            if (srcFlip == UIBasicSprite.Flip.Nothing)
            {
                // flip by self
                texPortrait.flip = UIBasicSprite.Flip.Horizontally;
                
            }
            else
            {
                // never flip
                texPortrait.flip = UIBasicSprite.Flip.Nothing;
            }
        }
        else
        {
            // originate state
            texPortrait.flip = srcFlip;
        }
        
        // calculate mask
        string maskPath = portraitPath.Replace("Hero", "Mask");
        // The mask path is the portrait path with every "Hero" replaced by "Mask", e.g.
        // "UI/Hero/a" gives "UI/Mask/a".
        Texture maskTexture = Resources.Load<Texture>(maskPath);
        texMask.SetTexture(texPortrait.mainTexture, maskTexture);

        labelContent.text = ColorSkillComment(content);
    }

    string ColorSkillComment(string comment)
    {
        // Text marked with '$' and text marked with '<' get different colours. '$' is handled
        // first.
        string ret = GalaxyUtility.StrUtility.ColorString(comment, '$', "[CC66FF]");
        ret = GalaxyUtility.StrUtility.ColorString(ret, '<', "[3399FF]");
        return ret;
    }

	void OnClickBackground(GameObject go) {
        // dialog container next dialog
        DialogContainer container = NGUITools.FindInParents<DialogContainer>(transform);
        container.NextDialog();
	}
}
