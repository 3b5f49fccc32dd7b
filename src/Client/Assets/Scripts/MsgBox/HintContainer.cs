using UnityEngine;
using System.Collections.Generic;

// The short messages that float up over every screen and go away by themselves
// (HintContainer.Create(text)); at most maxCount are shown, the older ones moved up.
[SLua.CustomLuaClass]
public class HintContainer : MonoBehaviour
{
    public int maxCount = 3;

    // seconds the older hints take to move up for a new one
    public float moveDuration = 0.2f;

    // seconds a hint stays
    public float showTime = 2.0f;

    // height of one hint
    public float nodeHeight = 60f;

    private List<HintNode> mNodes = new List<HintNode>();

    static HintContainer Instance
    {
        get
        {
            HintContainer instance = FindObjectOfType<HintContainer>();
            if (instance == null)
            {
                UIRoot root = NGUIHelper.GetTopRoot();
                GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/MsgBox/Hint_Container");
                GameObject obj = NGUITools.AddChild(root.gameObject, prefab);
                obj.transform.localScale = Vector3.one;
                instance = NGUITools.AddMissingComponent<HintContainer>(obj);
            }
            return instance;
        }
    }

    public static void Create(string text)
    {
        HintContainer.Instance.AddHint(text);
    }

    public int GetChildCount()
    {
        mNodes.RemoveAll(node => node == null);
        return mNodes.Count;
    }

    private void AddHint(string text)
    {
        mNodes.RemoveAll(node => node == null);

        // the older hints move up by one place
        foreach (HintNode node in mNodes)
        {
            Vector3 pos = node.transform.localPosition;
            pos.y += nodeHeight;
            TweenPosition.Begin(node.gameObject, moveDuration, pos);
        }

        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/MsgBox/Hint_Node");
        GameObject go = NGUITools.AddChild(gameObject, prefab);
        HintNode hint = NGUITools.AddMissingComponent<HintNode>(go);
        hint.Show(text, showTime);
        mNodes.Add(hint);

        while (mNodes.Count > maxCount)
        {
            HintNode oldest = mNodes[0];
            mNodes.RemoveAt(0);
            oldest.Hide();
        }
    }
}
