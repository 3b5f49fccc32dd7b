/*
 * Runs the treasure-draw result popup: it buys one or five draws and shows each reward flying out
 * of a box. Instance reuses a live popup or creates one under the top UI root. The caller then
 * calls Init with the mode and count. When the popup's scale-in finishes, OnPopup shows the input
 * mask and sends buyLottery for that mode. Each GetReward call fills the next slot, and once every
 * slot is filled the OnGetReward coroutine opens the box, animates the rewards into their slots
 * and hides the mask again. Hide only sets a flag, and Update then runs the close animation once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ProfitterTreasureResult : MonoBehaviour {

    public AudioClip openSound;
    public AudioClip closeSound;

    protected bool invalid;
    protected bool destroyed;

    private int mIndex;
    private int mMode;
    private Transform trans;
    private Dictionary<int, Transform> dict = new Dictionary<int, Transform>();
    private GameObject prefab;

    private UISprite spriteBox;

    /// <summary>
    /// If a popup still exists and is not closing, it is reused and any pending Hide is cancelled
    /// by clearing invalid.
    /// </summary>
    public static ProfitterTreasureResult Instance
    {
        get
        {
            ProfitterTreasureResult component = GameObject.FindObjectOfType<ProfitterTreasureResult>();
            if (component == null || component.destroyed)
            {
                component = ProfitterTreasureResult.Create();
            }
            else
            {
                component.invalid = false;
            }

            return component;
        }
    }

    private static ProfitterTreasureResult Create()
    {
        UIRoot root = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Profitter/Profitter_Treasure_Result");
        GameObject go = NGUITools.AddChild(root.gameObject, prefab);
        go.transform.localScale = UnityEngine.Vector3.one;
        return go.GetComponent<ProfitterTreasureResult>();
    }

    public void Hide()
    {
        invalid = true;
    }

    /// <summary>
    /// Slot groups are keyed by draw count. Only counts 1 and 5 have a group.
    /// </summary>
    private void Awake()
    {
        Transform one = transform.Find("MainContainer/One");
        Transform five = transform.Find("MainContainer/Five");
        dict.Add(1, one);
        dict.Add(5, five);

        prefab = Resources.Load<GameObject>("Prefabs/UI/Profitter/Profitter_Treasure");

        spriteBox = transform.Find("MainContainer/Profitter_Treasure_Box/Icon").GetComponent<UISprite>();

        PopupScale popup = transform.Find("MainContainer").GetComponent<PopupScale>();
        // The purchase request is sent only after the popup animation finishes, so Init must have
        // set mMode before that.
        popup.onPopup = OnPopup;
    }

    void OnPopup()
    {
        UIWindowManager manager = GameObject.FindObjectOfType<UIWindowManager>();
        manager.ShowMask();

        Server.Send(NetProtocol.Server.buyLottery(mMode));
    }

    private void Start()
    {
        NGUITools.PlaySound(openSound);
    }

    private void Update()
    {
        // The destroyed flag makes the close animation and sound run only once, and it makes
        // Instance build a new popup instead of returning this one.
        if ((invalid == true) && (destroyed == false))
        {
            PopupScale.ScaleDownAndDestory(transform.FindChild("MainContainer").gameObject, gameObject);
            NGUITools.PlaySound(closeSound);

            destroyed = true;
        }
    }

    /// <summary>
    /// Turns on only the group whose key equals count. For any count other than 1 or 5, every group
    /// is hidden and trans keeps its earlier value.
    /// </summary>
    public void Init(int mode, int count)
    {
        foreach (KeyValuePair<int, Transform> pair in dict)
        {
            pair.Value.gameObject.SetActive(pair.Key == count);
            if (pair.Key == count)
            {
                trans = pair.Value;
            }
        }

        mMode = mode;
        mIndex = 0;
    }

    /// <summary>
    /// Each call places a reward in the next slot and keeps that slot hidden until the reveal.
    /// Calls after every slot is filled are ignored. For a five-draw, the fifth call starts the
    /// reveal.
    /// </summary>
    public void GetReward(int type, int value)
    {
        int max = trans.childCount;
        if (max <= mIndex)
        {
            return;
        }

        Transform p = trans.GetChild(mIndex);
        GameObject go = NGUITools.AddChild(p.gameObject, prefab);
        ProfitterTreasure treasure = go.AddMissingComponent<ProfitterTreasure>();
        treasure.Init(type, value);
        p.gameObject.SetActive(false);

        mIndex++;
        if (max == mIndex)
        {
            StartCoroutine(OnGetReward());
        }
    }

    IEnumerator OnGetReward()
    {
        spriteBox.spriteName = "icon_treasure_open";

        yield return new WaitForSeconds(0.5f);

        Transform source = transform.Find("MainContainer/Profitter_Treasure_Box");

        // Each reward starts at the box, turned 180 degrees, and tweens into its slot in 0.2 s,
        // with its frame shown once when the tween ends. With 0.5 s between rewards, a five-draw
        // keeps the mask for about 0.5 + 5 × 0.5 = 3 s.
        foreach (Transform target in trans)
        {
            target.gameObject.SetActive(true);

            ProfitterTreasure node = target.GetComponentInChildren<ProfitterTreasure>();
            node.transform.position = source.transform.position;
            node.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));

            TweenTransform tt = TweenTransform.Begin(node.gameObject, .2f, target);
            EventDelegate ed = new EventDelegate(node.ShowFrame);
            ed.oneShot = true;
            tt.AddOnFinished(ed);

            yield return new WaitForSeconds(0.5f);
        }

        UIWindowManager manager = GameObject.FindObjectOfType<UIWindowManager>();
        manager.HideMask();
    }
}
