/*
 * Shows one player resource as an icon with an animated count, and opens the one-click card
 * selection when any child collider is clicked. SetView sets the icon and the starting number.
 * Start, and OnEnable after the first Start, mark the view dirty. The next Update then runs
 * UpdateView once, which clears the flag and starts a counter toward the PlayerData value that
 * matches the icon's sprite name. SetDirty and UpdateAfterSeconds let other code ask for another
 * refresh, either now or after a delay.
 */
using UnityEngine;

/********************************************
 * 元神
 ********************************************/
public class OwnSoul : MonoBehaviour
{
    private UILabel labelNumber = null;
	private bool updateNow = false;
    /// <summary>
    /// The number given to SetView. A value of 0 makes Start show PlayerData.Soul on the label
    /// instead.
    /// </summary>
    public int playerdate=0;
    public string iconname;
    private bool mStarted = false;
    private UISprite selfUISprite;

	private void Awake()
    {
        if (labelNumber == null)
        {
            this.labelNumber = this.transform.FindChild("Number").GetComponent<UILabel>();
        }

        // 给子对象添加点击事件侦听
        foreach (BoxCollider2D col in GetComponentsInChildren<BoxCollider2D>())
        {
            UIEventListener.Get(col.gameObject).onClick = OnClickItems;
        }
    }

    public void SetView(int number, string name)
    {
        // The children are looked up again here, so SetView works even when it is called before
        // Awake has filled the fields.
        labelNumber = this.transform.FindChild("Number").GetComponent<UILabel>();
        selfUISprite = this.transform.FindChild("Icon").GetComponent<UISprite>();
        playerdate = number;
        iconname = name;
        labelNumber.text = playerdate + "";         
        selfUISprite.spriteName = name;

        UILabelCounter counter = labelNumber.GetComponent<UILabelCounter>();
        if (counter != null) counter.fromNum = number;
    }

    private void Start()
    {
        updateNow = true;

        if (playerdate == 0)
            labelNumber.text = PlayerData.Soul.ToString();

        UILabelCounter counter = labelNumber.GetComponent<UILabelCounter>();
        if (counter != null) counter.fromNum = PlayerData.Soul;
        mStarted = true;
    }

    /// <summary>
    /// Re-enabling after the first Start repeats Start, which marks the view dirty so the count
    /// refreshes from PlayerData.
    /// </summary>
    void OnEnable()
    {
        if (mStarted)
        {
            Start();
        }
    }

	private void Update()
	{
		// The flag makes UpdateView run only once per request, on the first Update after the
		// request.
		if (updateNow)
		{
			UpdateView();
		}
	}

	private void UpdateView()
	{
		updateNow = false;

		// An empty label is shown as 0 before the counter starts.
		if (string.IsNullOrEmpty(labelNumber.text))
            labelNumber.text = "0";


        // The sprite name chooses which PlayerData value to count to; for example,
        // "icom_piece_shu" uses MakeCardChipList[1]. A name matches at most one branch, and a name
        // not listed starts no counter. Without an icon, when SetView was never called, the count
        // goes to Soul.
        if (selfUISprite != null)
        {
            if (selfUISprite.spriteName == "icon_black_diamond")
            {
                UILabelCounter.Begin(labelNumber, 0.5f, PlayerData.BlackDiamond);
            }
            if (selfUISprite.spriteName == "icon_Ingot")
            {
                UILabelCounter.Begin(labelNumber, 0.5f, PlayerData.Ingot);
            }
            if (selfUISprite.spriteName == "icon_fragment")
            {
                UILabelCounter.Begin(labelNumber, 0.5f, PlayerData.Fragment);
            }
            if (selfUISprite.spriteName == "icon_Iron")
            {
                UILabelCounter.Begin(labelNumber, 0.5f, PlayerData.Iron);
            }
            if (selfUISprite.spriteName == "icon_coin")
            {
                UILabelCounter.Begin(labelNumber, 0.5f, PlayerData.Coin);
            }
            if (selfUISprite.spriteName == "icom_piece_wei")
            {
                UILabelCounter.Begin(labelNumber, 0.5f, PlayerData.MakeCardChipList[0]);
            }
            if (selfUISprite.spriteName == "icom_piece_shu")
            {
                UILabelCounter.Begin(labelNumber, 0.5f, PlayerData.MakeCardChipList[1]);
            }
            if (selfUISprite.spriteName == "icom_piece_wu")
            {
                UILabelCounter.Begin(labelNumber, 0.5f, PlayerData.MakeCardChipList[2]);
            }
            if (selfUISprite.spriteName == "icom_piece_qun")
            {
                UILabelCounter.Begin(labelNumber, 0.5f, PlayerData.MakeCardChipList[3]);
            }
            if (selfUISprite.spriteName == "icon_soul")
            {
                UILabelCounter.Begin(labelNumber, 0.5f, PlayerData.Soul);
            }
        }
        else
        {
            UILabelCounter.Begin(labelNumber, 0.5f, PlayerData.Soul);
        }
		
	}

    /***************************************
	 * 点击一键选择
	***************************************/
    public void OnClickItems(GameObject go)
    {
        // While the bootcamp check blocks this id, the click does nothing.
        if (BootcampMgr.Instance.CheckBlockById(10036, true))
            return;

        CardOneClickSelectContainer.Open();
    }

    public void SetDirty()
    {
        updateNow = true;
    }

    public void UpdateAfterSeconds(float seconds)
    {
        // The refresh runs through Invoke, so it takes effect on the first Update after the delay.
        Invoke("SetDirty", seconds);
    }
}
