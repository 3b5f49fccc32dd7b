/*
 * Shows a queued sequence of dialog lines one at a time, placing each speaker bubble on a child
 * grid chosen by the line's configured position. Callers get the panel through Instance and queue
 * ids with Init or AddDlgId. The first line appears when the blurred background reports it is
 * ready, and NextDialog moves to the next one. One DialogItem is reused while consecutive lines
 * share a position and is replaced when the position changes. Past the last id the panel destroys
 * itself and raises onDialogFinished.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogContainer : MonoBehaviour{
    public delegate void OnDialogFinished();

    // ----- properties
    public static DialogContainer Instance
    {
        get
        {
            // Reuses a DialogContainer already in the scene; a new one is built from the prefab
            // under the top UI root only when none exists.
            DialogContainer instance = GameObject.FindObjectOfType<DialogContainer>();
            if (instance == null)
            {
                instance = Create ();
            }
            return instance;
        }
    }
	// ----- private 
	Dictionary<int, UIGrid> anchors=new Dictionary<int, UIGrid>();
    List<int> mDlgIdList = new List<int>();
    // ----- prefabs
    private GameObject prefabLeft;
    private GameObject prefabRight;
    private int mIndex;

    public OnDialogFinished onDialogFinished;
    // ----- mono 
    static DialogContainer Create()
    {
        UIRoot root = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Dialog/Dialog_Container");
        GameObject container = NGUITools.AddChild(root.gameObject, prefab);
        container.transform.localScale = Vector3.one;

        return container.GetComponent<DialogContainer>();
    }

    void Awake()
    {
        prefabLeft = Resources.Load<GameObject>("Prefabs/UI/Dialog/Dialog_Left");
        prefabRight = Resources.Load<GameObject>("Prefabs/UI/Dialog/Dialog_Right");
        UIGrid[] list = GetComponentsInChildren<UIGrid>();
        foreach (UIGrid grid in list)
        {
            // Anchors are keyed by each child grid's pivot as an int. Two grids with the same
            // pivot make Add throw, and every Position in the dialog config must match one of
            // these keys or the lookup in UpdateView throws.
            anchors.Add((int)grid.pivot, grid);
        }

        GetComponent<UIBluredBackground>().onBluredBgFetched = onBluredBgFetched;

        mIndex = 0;
    }

    public void Init(List<int> dlgIdList)
    {
        foreach(int dlgId in dlgIdList)
        {
            mDlgIdList.Add(dlgId);
        }
    }

    public void AddDlgId(int dlgId)
    {
        mDlgIdList.Add(dlgId);
    }

    void onBluredBgFetched()
    {
        UpdateView();
    }

    public void NextDialog()
    {
        mIndex++;
        UpdateView();
    }

    public int GetCurrentSide()
    {
        DialogItem dlgItem = FindObjectOfType<DialogItem>();
        if (dlgItem != null)
        {
            UIGrid grid = NGUITools.FindInParents<UIGrid>(dlgItem.transform);
            // The side is the pivot of the grid holding the existing bubble; with no bubble,
            // Center is returned.
            return (int)grid.pivot;
        }
        else
        {
            return (int)UIWidget.Pivot.Center;
        }
    }

    Transform InstanceNode(GameObject prefab, UIGrid grid)
    {
        GameObject item = Instantiate(prefab, grid.transform.position, Quaternion.identity) as GameObject;
        item.transform.parent = grid.transform;
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = Vector3.zero;
        NGUITools.AddMissingComponent<DialogItem>(item);

        return item.transform;
    }

    void UpdateView() 
    {
        // destroy finally
        if (mIndex >= mDlgIdList.Count)
        {
            // Running past the last queued id ends the sequence: the panel is destroyed before the
            // finish callback fires, and an empty queue ends it on the first update.
            NGUITools.Destroy(gameObject);
            if (onDialogFinished != null) onDialogFinished();
            return;
        }
        int dlgId = mDlgIdList[mIndex];
        // parse dialogue config
        GameConfig.DialogData data = GameConfig.Prop.propDialog.Get(dlgId);
        int pos = data.Position;
        // get old dialog item
        DialogItem dlgItem = FindObjectOfType<DialogItem>();
        // if not the same , reset the dialog item
        int currentSide = GetCurrentSide();
        if (currentSide != pos )
        {
            if (dlgItem != null)
            {
                NGUITools.Destroy (dlgItem.gameObject);
            }
            UIGrid grid = anchors[pos];
            // Pivot values divisible by 3 (0, 3, 6) get the left-hand prefab and all others the
            // right-hand one; e.g. Position 5 puts a right prefab on the grid whose pivot is 5.
            Transform dlgNode = pos % 3 == 0 ? InstanceNode(prefabLeft, grid) : InstanceNode(prefabRight, grid);
            dlgItem = dlgNode.GetComponent<DialogItem>();
        }
        dlgItem.UpdateView(data.Name, data.Comment, data.Art, data.NeedFlip () );
    }
}
