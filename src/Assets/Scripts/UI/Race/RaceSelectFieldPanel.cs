/*
 * Shows the race field choices as a pop-up under the top NGUI root, and keeps one static reference
 * to it. Instance finds an existing panel or builds one from the prefab. UpdateView fills fields 1
 * to 4 from the race config, shows only the fields whose coin range holds the player's coins, and
 * wires every grid child's click to OnBtnFieldClick. A click reads the field id back out of the
 * object's name, checks the entry fee and the range again, and hands the id to RaceSetupPanel.
 */
using UnityEngine;

public class RaceSelectFieldPanel : MonoBehaviour {
    public AudioClip openSound;
    public AudioClip closeSound;

    private UIGrid mGrid;

    private static RaceSelectFieldPanel instance = null;

    /// <summary>
    /// Returns null while the panel exists but is inactive in the hierarchy, so callers treat a
    /// hidden panel as absent; unlike Instance it never creates one.
    /// </summary>
    public static RaceSelectFieldPanel GetInstance {
        get {
            if (instance != null && !instance.gameObject.activeInHierarchy)
                return null;
            return instance;
        }
    }
    /// <summary>
    /// Runs FindObjectOfType on every read and overwrites the cached reference; the prefab is built
    /// only when no panel is in the scene.
    /// </summary>
    public static RaceSelectFieldPanel Instance {
        get {
            instance = FindObjectOfType<RaceSelectFieldPanel>();
            if (instance == null) {
                instance = Create();
            }
            return instance;
        }
    }

    /// <summary>
    /// AddMissingComponent puts this script on the new root object whether or not the prefab
    /// already carries it.
    /// </summary>
    private static RaceSelectFieldPanel Create() {
        UIRoot topRoot = NGUIHelper.GetTopRoot();
        GameObject asset = Resources.Load<GameObject>("Prefabs/UI/Race/Race_Select_Field_Panel");
        GameObject go = NGUITools.AddChild(topRoot.gameObject, asset);
        return NGUITools.AddMissingComponent<RaceSelectFieldPanel>(go);
    }

    /// <summary>
    /// The static reference is cleared at once, so GetInstance returns null even while the
    /// scale-down is still playing.
    /// </summary>
    public void Hide() {
        var mainContainer = transform.FindChild("MainContainer");
        PopupScale.ScaleDownAndDestory(mainContainer.gameObject, gameObject);
        NGUITools.PlaySound(closeSound);
        instance = null;
    }

    void Start() {
        NGUITools.PlaySound(openSound);
    }

    void Awake() {
        // UpdateView and GetFieldById both depend on this cached grid, so the path must match the
        // prefab.
        mGrid = transform.Find("MainContainer/ScrollView/Grid").GetComponent<UIGrid>();
    }

    public void UpdateView() {
        // UIGrid里面排序的Name是按字符串来排序，两位以上的数字会拍到1之前
        for (int i = 1; i <= 4; i++) {
            UpdateOneField(i);
        }

        // Click handlers are bound on every grid child, hidden ones included.
        foreach (Transform tran in mGrid.GetChildList()) {
            UIEventListener.Get(tran.gameObject).onClick = OnBtnFieldClick;
        }
    }

    private void UpdateOneField(int id) {
        GameConfig.RaceData rd = GameConfig.Prop.propRoom2.Get(id);
        if (rd == null) {
            return;
        }

        Transform tran = GetFieldById(id);
        if (tran != null) {
            // The range is half-open: with Range {1000, 5000}, 4999 coins shows the field and 5000
            // hides it.
            if (PlayerData.Coin >= rd.Range[0] && PlayerData.Coin < rd.Range[1]) {
                if (!tran.gameObject.activeSelf) {
                    tran.gameObject.SetActive(true);
                }
                // Setting both the sprite and the button's normalSprite keeps the scene image when
                // the button goes back to its normal state.
                tran.Find("bg").GetComponent<UISprite>().spriteName = rd.TexScene;
                tran.GetComponent<UIButton>().normalSprite = rd.TexScene;

                tran.Find("Title").GetComponent<UILabel>().text = rd.Name;
                tran.Find("Reward/num").GetComponent<UILabel>().text = rd.Entry.ToString();
            } else {
                if (tran.gameObject.activeSelf) {
                    tran.gameObject.SetActive(false);
                }
            }
        }
    }

    private void OnBtnFieldClick(GameObject go) {
        // Child names follow the "Field_<id>" form that GetFieldById builds, so the id is the part
        // after the underscore.
        string[] parms = go.name.Split('_');
        int id = int.Parse(parms[1]);
        GameConfig.RaceData rd = GameConfig.Prop.propRoom2.Get(id);

        // The fee check comes before the range check, so a player who cannot pay sees text 10008
        // even when also outside the range.
        if (rd.Entry > PlayerData.Coin) {
            HintContainer.Create(GameConfig.Prop.GetText(10008));
            return;
        }

        if (PlayerData.Coin >= rd.Range[0] && PlayerData.Coin < rd.Range[1]) {
            RaceSetupPanel.Instance.Init(id);
        } else {
            HintContainer.Create(Localization.Get("Label_445"));
            return;
        }
    }

    private Transform GetFieldById(int id) {
        return mGrid.transform.Find("Field_" + id);
    }
}
