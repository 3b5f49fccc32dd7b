/*
 * Shows a battle log popup that lists one item for each text line. The static Instance reuses a
 * live container or creates one from a prefab under the top UI root, and on reuse it clears any
 * pending close request. Hide only raises the invalid flag. The next Update starts the close
 * animation, plays the close sound and sets destroyed, so this happens once, and Instance creates
 * a fresh container from then on.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 战报日志
/// </summary>
public class BattleLogContainer : MonoBehaviour
{

    public AudioClip openSound;
    public AudioClip closeSound;

    protected bool destroyed = false;//是否销毁
    /// <summary>
    /// Set by Hide and cleared by Instance; Update acts on it.
    /// </summary>
    protected bool invalid = false;
    GameObject prefabItem;
    UITable uiTable;

    private void Awake()
    {
        prefabItem = Resources.Load<GameObject>("Prefabs/UI/MsgBox/Battle_Log_Item");

        Transform pos = transform.Find("MainContainer/LagPosition/Tab");
        uiTable = pos.Find("SubPanel/Table").GetComponent<UITable>();
    }

	void Start () {
        NGUITools.PlaySound(openSound);
	}
	
	// Update is called once per frame
	void Update () {
        // destroyed prevents a second close while the animation is still running.
        if (invalid && !destroyed)
        {
            PopupScale.ScaleDownAndDestory(transform.FindChild("MainContainer").gameObject, gameObject);
            NGUITools.PlaySound(closeSound);
            destroyed = true;
        }
	}

    /// <summary>
    /// 更新 战报.
    /// </summary>
    /// <param name="list"></param>
    public void UpdateView(List<string> list)
    {
        // Each call appends rows; existing rows are not removed here.
        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = NGUITools.AddChild(uiTable.gameObject, prefabItem);
            UILabel label = go.GetComponentInChildren<UILabel>();
            string overStr = null;
            // UILabel.Wrap fits the text into the label height, puts the part that fits into
            // overStr and returns false when some text was cut.
            bool bWraped = label.Wrap(list[i], out overStr, label.height);
            if (!bWraped)
            {
                // For cut text, the last fitting character is swapped for an ellipsis; for
                // example, a fitting part "Fleet lost" becomes "Fleet los...".
                overStr = overStr.Substring(0, (overStr.Length - 1));
                overStr = overStr + "...";
            }
            label.text = overStr;
        }
    }

    public static BattleLogContainer Instance
    {
        get
        {
            BattleLogContainer go = GameObject.FindObjectOfType<BattleLogContainer>();
            // A container that is already closing counts as absent, so a new one is created
            // instead of reviving it.
            if (go == null || go.destroyed)
            {
                go = Create();
            }
            else
            {
                // Cancels a Hide that Update has not handled yet.
                go.invalid = false;
            }
            return go;
        }
    }

    private static BattleLogContainer Create()
    {
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/MsgBox/Battle_Log_Container");
        UIRoot root = NGUIHelper.GetTopRoot();

        GameObject go = NGUITools.AddChild(root.gameObject, prefab);
        return go.GetComponent<BattleLogContainer>();
    }

    public void Hide()
    {
        invalid = true;
    }
}
