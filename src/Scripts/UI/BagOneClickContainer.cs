/*
 * Shows the popup opened by the bag panel's one-click open. It has a grid of progress jewels
 * filled from a per-color count array, plus a button that moves on to one-click card selection.
 * Instance reuses a container already in the scene, or instantiates the prefab under the UIRoot.
 * Callers then pass counts through InitData, and Start draws them. Hiding the popup re-enables the
 * one-click button on any OwnBagPanel in the scene.
 */
using UnityEngine;

//点击一键开包按钮的UI
public class BagOneClickContainer : MonoBehaviour
{
    private UIGrid mGrid;
    private int[] data;
    private int maxNum;
    private Transform transMain;
    private UIButton btnOpera;
    /// <summary>
    /// True after the operate button has been clicked, since the click disables it.
    /// </summary>
    public bool BtnOperaClicked { get {return !btnOpera.isEnabled; } }
  
    /// <summary>
    /// Unity runs Awake inside Instantiate but Start only later, so InitData called right after
    /// this getter supplies data before UpdateView first reads it.
    /// </summary>
    public static BagOneClickContainer Instance
    {
        get
        {
            BagOneClickContainer instance = (BagOneClickContainer)FindObjectOfType(typeof(BagOneClickContainer));
            if (instance == null)
            {
                instance = Create();
            }
            return instance;
        }
    }

    private static BagOneClickContainer Create()
    {
        var prefab = Resources.Load("Prefabs/UI/Bag/Bag_One_Click_Container");
        GameObject instance = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
        instance.transform.parent = Object.FindObjectOfType<UIRoot>().transform;
        instance.transform.localScale = Vector3.one;
        return instance.GetComponent<BagOneClickContainer>();
    }

    /// <summary>
    /// Scales the popup down before it is destroyed, then lets the bag panel's one-click button be
    /// used again.
    /// </summary>
    public void Hide()
    {
        PopupScale.ScaleDownAndDestory(this.GetComponentInChildren<PopupScale>().gameObject, gameObject);
        OwnBagPanel ownBag = Object.FindObjectOfType<OwnBagPanel>();
        if (ownBag != null)
        {
            ownBag.EnableOneClickButton(true);
        }
    }

    /// <summary>
    /// Does the same re-enable as Hide, but the popup goes away through the blurred-background
    /// delayed destroy after 0.1 s.
    /// </summary>
    public void DestoryBluredBgDelay()
    {
        UIBluredBackground.DestoryBluredBgDelayed(gameObject, 0.1f);
        OwnBagPanel ownBag = Object.FindObjectOfType<OwnBagPanel>();
        if (ownBag != null)
        {
            ownBag.EnableOneClickButton(true);
        }
    }

	void OnClickDecomposeButton(GameObject go)
	{
		if (BootcampMgr.Instance.CheckBlockById( 10036))
		{
			return;
		}
        //这里需要判断卡牌数据是否都已经读取到本地（可以一键分解的卡牌数据），如果没有读取到，需要通知服务器。如果已经读取到则直接跳转页面。 
        btnOpera.isEnabled = false;
        // The button stays disabled on both paths; when the opened-card data is not loaded, only a
        // server request is sent here.
        if (OpenedCardMgr.Instance.IsLoaded)
        {
            CardOneClickSelectContainer.Open();
        }
        else
        {
            Server.Send( NetProtocol.Server.getAllOpenedCards() );
        }
       
	}


    void Awake()
    {
        maxNum = 0;
        transMain = transform.Find("MainContainer");
        mGrid = transMain.Find("AnchorCenter/Grid").GetComponent<UIGrid>();
        btnOpera = transMain.Find("AnchorCenter/BtnOpera").GetComponent<UIButton>();
        UIEventListener.Get(btnOpera.gameObject).onClick = OnClickDecomposeButton;
    }

    void Start()
    {
        UpdateView();
    }

    public void UpdateView(Transform trans = null)
    {
        // maxNum is found once, as the largest count anywhere in data. If every count is 0 it
        // stays 0 and the scan repeats on each call. InitData must have run first.
        if (maxNum == 0)
        {
            foreach (int value in data)
            {
                if (value > maxNum)
                {
                    maxNum = value;
                }
            }
        }

        // Grid child i shows data[i + 2], so the first two entries never get a jewel; e.g. with
        // data {5,1,4,7} child 0 gets 4 out of a maximum of 7.
        if (trans == null)
        {
            mGrid.GetChild(0).GetComponent<ProgressJewel>().SetPoint(data[2], maxNum); 
        }
        else
        {
            int index = mGrid.GetIndex(trans);
            trans.GetComponent<ProgressJewel>().SetPoint(data[index + 2], maxNum);
        }
      
    }

    //初始化颜色数据
    public void InitData(int[] colors)
    {
        data = colors;
    }

    //动画完成
    public void FinishTween()
    {
        // Called when the opening animation ends; it turns off the main container's 2D collider.
        transMain.collider2D.enabled = false;
    }
}
