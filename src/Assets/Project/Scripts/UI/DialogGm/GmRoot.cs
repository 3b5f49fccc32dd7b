/*
 * Makes sure the UI has a top-left UIAnchor for the GM console, and opens the console when Return
 * is released.
 */
using UnityEngine;

public class GmRoot : MonoBehaviour
{ 
    private void Awake()
    {
        UIAnchor[] uiAnchors = GetComponentsInChildren<UIAnchor>();

        GmConsole.CanCreate = true;

        bool find = false;
        foreach (UIAnchor a in uiAnchors)
        {
            if (a.side == UIAnchor.Side.TopLeft)
            {
                find = true;
                break;
            }
        }

        if (!find)
        {
            GameObject root;
            if (uiAnchors != null && uiAnchors.Length > 0)
            {
                // The new anchor goes under the parent of the first existing anchor, or under this
                // object when there are none.
                root = uiAnchors[0].transform.parent.gameObject;
            }
            else
            {
                root = this.gameObject;
            }

            UIAnchor anchor = NGUITools.AddChild<UIAnchor>(root);
            anchor.side = UIAnchor.Side.TopLeft;
            anchor.gameObject.name = "AnchorTopLeft";
        }
    }
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
        if (Input.GetKeyUp(KeyCode.Return))
		{
            GmConsole gm = GameObject.FindObjectOfType<GmConsole>();
            if (gm == null)
            {
                if (GmConsole.CanCreate)
                {
                    GmConsole.Create();
                }
                else
                {
                    // With no console and CanCreate false, a press only re-arms it, so the console
                    // opens on a later press.
                    GmConsole.CanCreate = true;
                }
            }
		}
    }
}
