/*
 * Runs the popup where the player writes and sends a barrage message, with optional paid color,
 * size and thickness settings. Opening the panel pauses Battle and stops every running barrage
 * tween, and OnDestroy undoes both. The options checkbox slides the other controls and fades the
 * option area in a fixed order. Every option toggle reprices through UpdatePay. Sending checks the
 * price against PlayerData.Ingot before writing the message through BattleLog.
 */
using UnityEngine;


public class BarrageSetupPanel : MonoBehaviour {
    public AudioClip openSound;
    public AudioClip closeSound;

    private UIToggle toggleCheckBox;
    private TweenPosition tpElseArea;
    private TweenAlpha taCheckArea;
    private UILabel labelPay;
    private UILabel labelFree;

    private UIButton btnSend;
    private UIInput input;

    private static BarrageSetupPanel instance = null;
    /// <summary>
    /// Returns null while the panel is inactive in the hierarchy; otherwise it returns the last
    /// instance found or created, which may itself be null. It never creates one.
    /// </summary>
    public static BarrageSetupPanel GetInstance {
        get {
            if (instance != null && !instance.gameObject.activeInHierarchy)
                return null;
            else
                return instance;
        }
    }
    /// <summary>
    /// Searches the scene on each access and instantiates the prefab under the top UIRoot only when
    /// none exists.
    /// </summary>
    public static BarrageSetupPanel Instance {
        get {
            instance = FindObjectOfType<BarrageSetupPanel>();
            if (instance == null) instance = Create();
            return instance;
        }
    }

    private static BarrageSetupPanel Create() {

        UIRoot ui = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Barrage/Barrage_Setup_Panel");

        GameObject go = NGUITools.AddChild(ui.gameObject, prefab);

        return NGUITools.AddMissingComponent<BarrageSetupPanel>(go);
    }

    public void Hide() {
        Transform mainTransform = transform.FindChild("MainContainer");
        PopupScale.ScaleDownAndDestory(mainTransform.gameObject, gameObject);

        NGUITools.PlaySound(closeSound);
        // Clearing the static reference makes GetInstance return null from now on, while Instance
        // will search or create again.
        instance = null;
    }

    private class BarrageSetupData {
        public int color { get; set; }
        public int size { get; set; }
        public int thick { get; set; }
    }

    void Start() {
        NGUITools.PlaySound(openSound);
        toggleCheckBox.onChange.Clear();
        toggleCheckBox.onChange.Add(new EventDelegate(CheckBoxChange));

        // Each option toggle under CheckArea reprices on change, so the price label tracks the
        // current choice.
        foreach(UIToggle cb in taCheckArea.transform.GetComponentsInChildren<UIToggle>()) {
            cb.onChange.Add(new EventDelegate(UpdatePay));
        }

        // Paused here and released in OnDestroy; the barrage tweens are stopped and restarted in
        // the same way.
        Battle.Instance.Pause = true;
        ShowBarragePanel.Instance.EnableAllBarrage(false);

    }
    
    void Awake() {
        toggleCheckBox = transform.Find("MainContainer/CheckBox/bg").GetComponent<UIToggle>();
        tpElseArea = transform.Find("MainContainer/ElseArea").GetComponent<TweenPosition>();
        taCheckArea = transform.Find("MainContainer/CheckArea").GetComponent<TweenAlpha>();
        labelPay = transform.Find("MainContainer/ElseArea/Pay").GetComponent<UILabel>();
        labelFree = transform.Find("MainContainer/ElseArea/Free").GetComponent<UILabel>();

        input = transform.Find("MainContainer/Input").GetComponent<UIInput>();
        
        btnSend = transform.Find("MainContainer/ElseArea/ButtonSend").GetComponent<UIButton>();
        UIEventListener.Get(btnSend.gameObject).onClick = OnclickBtnSend;
    }


    void OnDestroy() {
        Battle.Instance.Pause = false;
        ShowBarragePanel.Instance.EnableAllBarrage(true);
    }

    public void OnclickBtnSend(GameObject go) {

        // The price is 5 when the player has no free reviews left, plus 15 for each chosen setting
        // with a nonzero index. For example, with no free reviews, color 2, size 1 and thick 0,
        // the price is 5 + 15 + 15 = 35.
        int payPrice = 0;
        if(PlayerData.ReviewCount <= 0) {
            payPrice = 5;
        }

        BarrageSetupData setupData = GetSetupData();

        if(setupData.color > 0) {
            payPrice += 15;
        }
        if(setupData.size > 0) {
            payPrice += 15;
        }
        if(setupData.thick > 0) {
            payPrice += 15;
        }



        // Too little Ingot shows a hint and sends nothing.
        if(PlayerData.Ingot < payPrice) {
            HintContainer.Create(GameConfig.Prop.GetText(10009));
            return;
        }

        // The sent text is the player's name, a colon, and then the typed input.
        string content = string.Format("{0}:{1}", PlayerData.Name, input.value);

        BattleLog.Instance.writeReview(content, setupData.color, setupData.size, setupData.thick);
    }

    public void UpdatePay() {
        // Uses the same price rule as OnclickBtnSend, so the label shows what sending would cost.
        int payPrice = 0;
        if(PlayerData.ReviewCount <= 0) {
            payPrice = 5;
        }

        BarrageSetupData setupData = GetSetupData();

        if(setupData.color > 0) {
            payPrice += 15;
        }
        if(setupData.size > 0) {
            payPrice += 15;
        }
        if(setupData.thick > 0) {
            payPrice += 15;
        }

        // A price of zero means a free send, so the free label shows the remaining ReviewCount
        // instead.
        if(payPrice > 0) {
            labelPay.gameObject.SetActive(true);
            labelPay.text = payPrice.ToString();
            labelFree.gameObject.SetActive(false);
        } else {
            labelPay.gameObject.SetActive(false);
            labelFree.gameObject.SetActive(true);
            labelFree.text = GameConfig.Prop.GetText(13404, PlayerData.ReviewCount);
        }
    }

    public void CheckBoxChange() {
        UpdatePay();
        // When checked, ElseArea slides first and its finish fades CheckArea in. When unchecked,
        // CheckArea fades out first and its finish slides ElseArea back. Clearing onFinished
        // before adding keeps callbacks from piling up over repeated clicks.
        if(toggleCheckBox.value) {
            tpElseArea.onFinished.Clear();
            tpElseArea.onFinished.Add(new EventDelegate(ShowCheckAreaCallBack));
            tpElseArea.PlayForward();
        } else {
            taCheckArea.onFinished.Clear();
            taCheckArea.onFinished.Add(new EventDelegate(HideCheckAreaCallBack));
            taCheckArea.PlayReverse();
        }
    }

    void ShowCheckAreaCallBack() {
        taCheckArea.onFinished.Clear();
        taCheckArea.PlayForward();
    }

    void HideCheckAreaCallBack() {
        tpElseArea.onFinished.Clear();
        tpElseArea.PlayReverse();
    }

    private BarrageSetupData GetSetupData() {
        BarrageSetupData data = new BarrageSetupData();
        data.color = 0;
        data.size = 0;
        data.thick = 0;

        // With the checkbox off, every setting stays 0 and sending costs at most the base price.
        if(toggleCheckBox.value) {
            // Scans every toggle in the scene: group 21 sets color, 22 sets size and 23 sets
            // thick. Each value comes from the Type_N part of the active toggle's name, and Type_1
            // maps to 0, which carries no charge.
            foreach(var item in UIToggle.list) {
                if(item != null && item.group == 21 && item.value) {
                    var name = item.gameObject.name;
                    if(name.Contains("Type_1")) data.color = 0;
                    else if(name.Contains("Type_2")) data.color = 1;
                    else if(name.Contains("Type_3")) data.color = 2;
                    else if(name.Contains("Type_4")) data.color = 3;
                    else if(name.Contains("Type_5")) data.color = 4;
                }
                if(item != null && item.group == 22 && item.value) {

                    var name = item.gameObject.name;
                    if(name.Contains("Type_1")) data.size = 0;
                    else if(name.Contains("Type_2")) data.size = 1;
                }
                if(item != null && item.group == 23 && item.value) {
                    var name = item.gameObject.name;
                    if(name.Contains("Type_1")) data.thick = 0;
                    else if(name.Contains("Type_2")) data.thick = 1;
                }
            }
        }

        return data;
    }

}
