/*
 * Opens the GM console. Instance finds the live console or instantiates its prefab. Create places
 * it under the first top-left UIAnchor found and gives it input focus.
 */
using UnityEngine;

public class GmConsole : MonoBehaviour {
	public static GmConsole Instance
    {
        get
        {
            GmConsole gm = GameObject.FindObjectOfType<GmConsole>();
            if (gm == null)
            {
                string path = "Prefabs/UI/Gm_Console";
				Object prefab = Resources.Load(path);
			    GameObject obj = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
                gm = obj.GetComponent<GmConsole>();
            }
            return gm;
        }
    }

    /// <summary>
    /// Gates GmRoot's Return key; when it is false, a press only sets it back to true.
    /// </summary>
    public static bool CanCreate { get; set; }

    public static void Create()
    {
        GmConsole gm = GmConsole.Instance;
        UIAnchor[] uiAnchors = GameObject.FindObjectsOfType<UIAnchor>();
        foreach (UIAnchor a in uiAnchors)
        {
            if (a.side == UIAnchor.Side.TopLeft)
            {
                gm.gameObject.transform.parent = a.transform;
                gm.gameObject.transform.localPosition = Vector3.zero;
                gm.gameObject.transform.localScale = a.transform.localScale;
                UICamera.selectedObject = gm.gameObject;
                // Without a top-left anchor the console stays where it was instantiated,
                // unfocused, and CanCreate keeps its value.
                CanCreate = false;
                break;
            }
        }
    }
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
