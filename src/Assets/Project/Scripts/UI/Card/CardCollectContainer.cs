/*
 * Shows a popup with per-color card collection progress for a player id. Instance reuses the live
 * container or builds one from a prefab. Init stores the id and optional counts, and UpdateView
 * fills one ProgressJewel per grid child. It recounts from OpenedCardMgr first when the id is the
 * local player's. Hide only raises the invalid flag, and Update later runs the scale-down, close
 * sound and destruction once, so fetching through Instance before then keeps the popup open.
 */
using UnityEngine;

public class CardCollectContainer : MonoBehaviour 
{
    private UIGrid mProgressGrid;

    public AudioClip openSound;
    public AudioClip closeSound;

    protected bool invalid;
    protected bool destroyed;
    private int mPid;
    /// <summary>
    /// Nine per-color counts indexed by a card's Args.Color; UpdateView reads slots from 2 upward.
    /// </summary>
    private int[] mColorCollector = new int[9];

    public static CardCollectContainer Instance
    {
        get
        {
            CardCollectContainer cardCollectContainer = GameObject.FindObjectOfType<CardCollectContainer>();
            if (cardCollectContainer == null || cardCollectContainer.destroyed)
            {
                cardCollectContainer = Create();
            }
            else
            {
                // Clearing invalid here cancels a Hide that Update has not yet acted on.
                cardCollectContainer.invalid = false;
            }
			return cardCollectContainer;
        }
    }

    private static CardCollectContainer Create()
    {
        UIRoot root = NGUIHelper.GetTopRoot();
        GameObject containerPrefab = Resources.Load<GameObject>("Prefabs/UI/Card/Card_Collect_Container");
        GameObject container = NGUITools.AddChild(root.gameObject, containerPrefab);
        return container.GetComponent<CardCollectContainer>();
    }

    public bool IsActive
    {
        get { return mPid == PlayerData.Pid; }
    }
    void Awake()
    {
        mProgressGrid = transform.FindChild("MainContainer/Grid").GetComponent<UIGrid>();
    }

    void Start()
    {
        NGUITools.PlaySound(openSound);
    }

	private void ResetData()
	{
        // Zeroes the current array in place, then sums each shown card into its color slot.
        for (int i = 0; i < mColorCollector.Length; i++)
        {
            mColorCollector[i] = 0;
        }

		OpenedCardMgr openedCardMgr = OpenedCardMgr.Instance;
        foreach (var pair in openedCardMgr.Data)
        {
            OpenedCard card = pair.Value;
            GameConfig.CardData cardProp = card.Config;
            if (!cardProp.IsHide() && cardProp.ShowColor())
            {
                // Each card adds at most its configured Count: Count 2 with Num 3 adds 2, Num 1
                // adds 1.
                mColorCollector[cardProp.Args.Color] += Mathf.Min(cardProp.Count, card.Num);
            }
        }
	}
	
	public void Init(int pid, int[] colorCollect = null)
	{
        mPid = pid;
        mColorCollector = colorCollect ?? new int[9];
	}

    public void UpdateView()
    {
        if (IsActive)
        {
            ResetData();
        }
        // Grid child k reads slot k+2, so the grid can hold at most seven children for the nine
        // slots.
        int i = 2;
        int[] ColorCollect = GameConfig.PropCard.ColorCollector;
        System.Collections.Generic.List<Transform> children = mProgressGrid.GetChildList();
        foreach (Transform child in children)
        {
            int own = mColorCollector[i];
            int total = ColorCollect[i];
            ProgressJewel collectProgress = child.GetComponent<ProgressJewel>();
            UILabelCounter counter = collectProgress.GetComponentInChildren<UILabelCounter>();
            // Escaped braces leave a {0} placeholder for the counter: total 12 gives "{0}/12".
            counter.strFormat = string.Format("{{0}}/{0}",total);
            collectProgress.SetPoint(own, total);
            i++;
        }
    }

    public void Hide()
    {
        invalid = true;
    }

    void Update()
    {
        if (invalid && !destroyed)
        {
            PopupScale.ScaleDownAndDestory(transform.FindChild("MainContainer").gameObject, gameObject);
            NGUITools.PlaySound(closeSound);
            destroyed = true;
        }
    }
}
