/*
 * Lets the player pick a league reward amount from a grid and returns the matching propLeague id.
 * Awake fills the grid once from propLeague: each used child's label shows one Outcome value, and
 * its first child is wired to OnClickReward. Create(func) stores the callback after that. A click
 * parses the label back to an amount, maps it to an id, passes the id to onCommit and closes the
 * panel.
 */
using UnityEngine;

public class SelectMoneyRewardPanel : MonoBehaviour {
    public UIGrid mGrid;

    public CallBack onCommit;
    public delegate void CallBack(int moneyID);

    private int selectMoney;

    #region 静态
    public static SelectMoneyRewardPanel Instance {
        get {
            SelectMoneyRewardPanel instance = FindObjectOfType<SelectMoneyRewardPanel>();
            if (instance == null) {
                instance = Create();
            }
            return instance;
        }
    }

    private static SelectMoneyRewardPanel Create() {
        UIRoot root = NGUIHelper.GetTopRoot();
        GameObject resource = Resources.Load<GameObject>("Prefabs/UI/League/Select_Money_Panel");
        GameObject go = NGUITools.AddChild(root.gameObject, resource);
        return NGUITools.AddMissingComponent<SelectMoneyRewardPanel>(go);
    }

    public static void Create(CallBack func) {
        SelectMoneyRewardPanel panel = Instance;
        panel.onCommit = func;
    }
    #endregion

    public void Hide() {
        Transform t = transform.FindChild("MainContainer");
        PopupScale.ScaleDownAndDestory(t.gameObject, gameObject);
    }

    #region 事件
    void Awake() {
        selectMoney = -1;
        onCommit = null;

        UpdateView();
    }
    #endregion

    public void UpdateView() {
        //先获取prop
        int[] options = new int[GameConfig.Prop.propLeague.Count];
        for (int i = 0; i < options.Length; i++) {
            options[i] = GameConfig.Prop.propLeague.Get(i + 1).Outcome;
        }

        int count = 0;
        foreach (Transform child in mGrid.GetChildList()) {
            // Grid children beyond the number of options are hidden; if there are fewer children
            // than options, the extra options are not shown.
            if (count >= options.Length) {
                NGUITools.SetActive(child.gameObject, false);
            }
            else {
                UIEventListener.Get(child.GetChild(0).gameObject).onClick = OnClickReward;
                UILabel uiLabel = child.GetComponent<UILabel>();
                if (uiLabel) {
                    uiLabel.text = options[count].ToString();
                }
                count++;
            }
        }
        // Asks the grid to lay itself out again now that some children may be hidden.
        mGrid.repositionNow = true;
    }

    #region 回调
    public void OnClickReward(GameObject go) {
        //确定退出联赛
        UILabel uiLabel = go.transform.parent.GetComponent<UILabel>();
        if (uiLabel) {
            selectMoney = int.Parse(uiLabel.text);
        }
        if (onCommit != null && selectMoney != -1) {
            //这里需要把对应的金额转换成等级
            GameConfig.PropLeague propLeague = GameConfig.Prop.propLeague;
            int id = -1;
            // Reverse lookup returns the first id whose Outcome matches: duplicate amounts map to
            // the lowest id, and no match passes -1.
            for (int i = 0; i < propLeague.Count; i++) {
                if (propLeague.Get(i + 1).Outcome == selectMoney) {
                    id = i + 1;
                    break;
                }
            }
            onCommit.Invoke(id);
        }
        // Closes whether or not a reward was chosen.
        Hide();
    }
    #endregion
}
