/*
 * Draws one row of the contest ranking list for a single player id, reading RankContestMgr through
 * GetItemByPid rather than the new list. Awake looks up the child widgets and hooks the portrait
 * click, and Init records the pid. ProcUpdateView draws either the ranked entry or, for the local
 * player without an entry, the player's own data with a NoRank label. A bound row whose entry
 * disappears reports itself invalid and is destroyed through its container.
 */
using UnityEngine;

public class UIShortcutRankListInfo : UIShortcut
{
    int mPid;
    public int Mark { get; set; }
    UILabel labelRank;
    UISprite spritePhoto;
    UILabel labelName;
    UILabel labelContestLevel;
    UILabel labelWinRate;
    UILabel labelNoRank;
    UISprite bgSprite;

    public UIShortcutRankListInfo()
    {
    }

    /// <summary>
    /// Returns the first row with this pid found in any registered UIShortcutContainerRankList, or
    /// null when none holds it.
    /// </summary>
    public static UIShortcutRankListInfo GetItemByPid(int pid)
    {
        foreach (UIShortcutContainer container in UIShortcut.containerList)
        {
            if (container is UIShortcutContainerRankList)
            {
                UIShortcutRankListInfo rankListInfo = ((UIShortcutContainerRankList)container).GetShortcutByPid(pid);
                if (rankListInfo != null)
                {
                    return rankListInfo;
                }
            }
        }
        return null;
    }

    public int Pid
    {
        get
        {
            return mPid;
        }
    }

    public void Init(int pid)
    {
        mPid = pid;
    }

    void Start()
    {

    }

    void Update()
    {

    }

    public override bool IsValid()
    {
        RankInfo rankInfo = RankContestMgr.Instance.GetItemByPid(mPid);
        // Rows without a container stay valid; bound rows stay valid only while GetItemByPid still
        // finds their pid.
        return mContainer == null || rankInfo != null;
    }

    public override void ProcInvalid()
    {
        if (mContainer != null)
        {
            // Removal is left to the owning container, and an unbound row is left alone.
            mContainer.DestroyShortcut(this);
        }
    }

    public override void ProcUpdateView()
    {
        // If there is no entry and the pid is not the local player's, nothing below runs and the
        // widgets keep their earlier values.
        RankInfo rankInfo = RankContestMgr.Instance.GetItemByPid(mPid);
        if (rankInfo != null)
        {
            // The local player's row gets item_frame8 and every other row gets item_frame7. The
            // UIButton normal sprite is kept equal so the button's normal state shows the same
            // frame.
            if (PlayerData.Pid != mPid)
            {
                bgSprite.spriteName = "item_frame7";
                UIButton button = transform.GetComponent<UIButton>();
                if (button != null)
                {
                    button.normalSprite = "item_frame7";
                }
            }
            else
            {
                bgSprite.spriteName = "item_frame8";
                UIButton button = transform.GetComponent<UIButton>();
                if (button != null)
                {
                    button.normalSprite = "item_frame8";
                }
            }
            labelRank.gameObject.SetActive(true);
            labelRank.text = rankInfo.Rank.ToString();
            // Ranks 1 to 3 get the icon and a label y of -7; rank 4 and lower hide the icon and
            // use y -3.
            labelRank.transform.Find("Icon").GetComponent<UISprite>().enabled = rankInfo.Rank <= 3;
            labelNoRank.gameObject.SetActive(false);

            Vector3 vec = labelRank.transform.localPosition;
            vec.y = rankInfo.Rank > 3 ? -3 : -7;
            labelRank.transform.localPosition = vec;
            spritePhoto.spriteName = rankInfo.PhotoPath;
            UIButton buttonPhoto = spritePhoto.GetComponent<UIButton>();
            if (buttonPhoto != null)
            {
                buttonPhoto.normalSprite = spritePhoto.spriteName;
            }
            labelName.text = rankInfo.Name;
            labelContestLevel.text = rankInfo.ContestTitle;
            // Example: a win rate of 0.5 formats as "50.0%".
            labelWinRate.text = string.Format("{0:F1}%", rankInfo.ContestWinRate * 100);
        }
        else if (PlayerData.Pid == mPid)
        {
            labelRank.gameObject.SetActive(false);
            labelNoRank.gameObject.SetActive(true);

            Vector3 vec = labelRank.transform.localPosition;
            // The rank label is hidden here, but its y is still reset to the value used for ranks
            // above 3.
            vec.y = -3;
            labelRank.transform.localPosition = vec;
            spritePhoto.spriteName = PlayerData.PhotoPath;
            UIButton buttonPhoto = spritePhoto.GetComponent<UIButton>();
            if (buttonPhoto != null)
            {
                buttonPhoto.normalSprite = spritePhoto.spriteName;
            }
            labelName.text = PlayerData.Name;
            labelContestLevel.text = PlayerData.ContestTitle;
            labelWinRate.text = string.Format("{0:F1}%", PlayerData.ContestWinRate * 100);
        }
    }

    void Awake()
    {
        // All seven child names must be present, or Find returns null and GetComponent throws.
        labelRank = transform.Find("Rank").GetComponent<UILabel>();
        spritePhoto = transform.Find("Portrait").GetComponent<UISprite>();
        labelName = transform.Find("Name").GetComponent<UILabel>();
        labelContestLevel = transform.Find("ContestLevel").GetComponent<UILabel>();
        labelWinRate = transform.Find("Win").GetComponent<UILabel>();
        labelNoRank = transform.Find("NoRank").GetComponent<UILabel>();
        bgSprite = transform.Find("Background").GetComponent<UISprite>();

        UIEventListener.Get(spritePhoto.gameObject).onClick = OnClickPortrait;
    }

    void OnClickPortrait(GameObject go)
    {
        Server.Send(NetProtocol.Server.queryOtherInfo(mPid));
    }
}
