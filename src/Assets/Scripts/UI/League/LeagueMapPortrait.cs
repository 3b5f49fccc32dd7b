/*
 * Handles one bracket slot: a photo sprite that doubles as a button, a name label, left and right
 * connector lines with alpha tweens, a highlight frame and a battle icon created in Awake.
 * LeagueMapContainer drives it through UpdateView, Flash, ShowBattleView and Highlight. Clicks go
 * to the nearest parent LeagueMapContainer.
 */
using UnityEngine;

public class LeagueMapPortrait : MonoBehaviour {
    private UISprite spritePhoto;
    private UILabel labelName;
    private Transform transLineLeft;
    private Transform transLineRight;
    private Transform transHighlight;
    public UIAtlas atlas;
    private UISprite spriteView;

    #region 事件
    void Awake() {
        spritePhoto = GetComponent<UISprite>();
        labelName = transform.Find("Name").GetComponent<UILabel>();
        transLineLeft = transform.Find("LineLeft");
        transLineRight = transform.Find("LineRight");
        transHighlight = transform.Find("Highlight");

        // The battle icon is added at runtime from the atlas field, so atlas must be assigned; it
        // starts hidden at offset (70, 25).
        spriteView = NGUITools.AddSprite(gameObject, atlas, "icon_battle_watch");
        spriteView.name = "ViewBattle";
        spriteView.transform.localPosition = new Vector3(70, 25, 0);
        spriteView.MakePixelPerfect();
        spriteView.enabled = false;

        UIEventListener.Get(gameObject).onClick = OnClickPortrait;
    }

    void Start() {

    }

    void Update() {

    }
    #endregion

    /// <summary>
    /// The button's normal sprite is set to match the photo, so leaving hover or press does not
    /// restore an old image. Direct picks the line: negative for left, positive for right, 0 for
    /// none. A photoId of 0 or below shows Unknown and "???". Each call clears the highlight and
    /// stops both tweens, so callers reapply Highlight or Flash afterwards.
    /// </summary>
    public void UpdateView(int photoId, string name = null, int direct = 0) {
        if (photoId > 0) {
            spritePhoto.spriteName = GameConfig.Prop.propPortrait.Get(photoId).Photo;
            spritePhoto.GetComponent<UIButton>().normalSprite = spritePhoto.spriteName;
            labelName.text = name;

            if (direct == 0) {
                HighlightLeft(false);
                HighlightRight(false);
            }
            else if (direct < 0) {
                HighlightLeft(true);
                HighlightRight(false);
            }
            else {
                HighlightLeft(false);
                HighlightRight(true);
            }
        }
        else {
            spritePhoto.spriteName = "Unknown";
            spritePhoto.GetComponent<UIButton>().normalSprite = spritePhoto.spriteName;
            labelName.text = "???";

            HighlightLeft(false);
            HighlightRight(false);
        }

        Highlight(false);
        TweenLeft(false);
        TweenRight(false);
    }

    /// <summary>
    /// Connector lines are optional and are null-checked, while Highlight needs the Highlight
    /// child.
    /// </summary>
    public void HighlightLeft(bool value) {
        if (transLineLeft != null) {
            transLineLeft.gameObject.SetActive(value);
        }
    }

    public void HighlightRight(bool value) {
        if (transLineRight != null) {
            transLineRight.gameObject.SetActive(value);
        }
    }

    /// <summary>
    /// A line that exists must carry a TweenAlpha component.
    /// </summary>
    public void TweenLeft(bool value) {
        if (transLineLeft != null) {
            transLineLeft.GetComponent<TweenAlpha>().enabled = value;
        }
    }

    public void TweenRight(bool value) {
        if (transLineRight != null) {
            transLineRight.GetComponent<TweenAlpha>().enabled = value;
        }
    }

    public void Highlight(bool value) {
        transHighlight.gameObject.SetActive(value);
    }

    /// <summary>
    /// 0 hides the icon, a positive value shows the watch icon and a negative value shows the
    /// record icon.
    /// </summary>
    public void ShowBattleView(int value) {
        if (value == 0) {
            spriteView.enabled = false;
        }
        else if (value > 0) {
            spriteView.enabled = true;
            spriteView.spriteName = "icon_battle_watch";
        }
        else {
            spriteView.enabled = true;
            spriteView.spriteName = "icon_battle_record";
        }
    }

    /// <summary>
    /// True shows both lines and starts their tweens; false hides them and stops the tweens.
    /// </summary>
    public void Flash(bool value) {
        HighlightLeft(value);
        HighlightRight(value);
        
        TweenLeft(value);
        TweenRight(value);
    }

    #region 回调
    /// <summary>
    /// Expects a LeagueMapContainer on an ancestor object.
    /// </summary>
    void OnClickPortrait(GameObject go) {
        LeagueMapContainer container = GetComponentInParent<LeagueMapContainer>();
        container.OnClickPortrait(this);
    }
    #endregion
}
