/*
 * Shows a slide-in list of the player's friends, lets the player tick several of them and sends a
 * room invite to each ticked friend. Opening sets panel depths, plays the position tween forward,
 * fills the grid from FriendInfoMgr and asks the server for the friend list again. UpdateView
 * sorts the cached friends with SortFriendInfo and reuses, adds or destroys grid rows to match
 * their count. The invite button collects ticked rows through RaceFriendItem.GetCheck and sends
 * one request per pid. After a send, it blocks further sends for 30 seconds. The background
 * collider is on only while the panel is fully open.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaceFriendInvitePanel : MonoBehaviour
{
    private TweenPosition tweenPosition;
    private GameObject objWidgetBG;
    private GameObject objBG;
    private UIScrollView scrollView;
    private UIGrid mGrid;
    private UIButton btnInvite;
    private GameObject prefab;

    public int state = 0;//0 关闭状态 1 打开中 2 打开 3 关闭中

    /// <summary>
    /// Starts at -30 so the first invite always passes the 30-second check: at Time.time 0, 0 &lt;
    /// -30 + 30 is false.
    /// </summary>
    float time = -30;

    void Awake()
    {
        tweenPosition = transform.GetComponent<TweenPosition>();
        objWidgetBG = transform.Find("WidgetBackground").gameObject;
        objBG = transform.Find("MainContainer/Background").gameObject;
        scrollView = transform.Find("MainContainer/ScrollView").GetComponent<UIScrollView>();
        mGrid = scrollView.transform.Find("Grid").GetComponent<UIGrid>();
        btnInvite = transform.Find("MainContainer/BtnInvite").GetComponent<UIButton>();
        prefab = Resources.Load<GameObject>("Prefabs/UI/Race/Race_Friend_Item");

        UIEventListener.Get(btnInvite.gameObject).onClick = OnClickBtnInvite;
        UIEventListener.Get(objWidgetBG).onClick = OnClickWidgetBG;
        UIEventListener.Get(objBG).onClick = OnClickWidgetBG;
        // The background stays unclickable until the open tween finishes, so a stray tap during
        // the slide-in can't close the panel.
        objWidgetBG.collider2D.enabled = false;
        state = 0;
    }

    public void UpdateView()
    {
        //排序 在线且不战斗 空闲 不在线
        List<FriendInfo> friendInfoList = new List<FriendInfo>();
        foreach (FriendInfo friendInfo in FriendInfoMgr.Instance.Data.Values)
        {
            friendInfoList.Add(friendInfo);
        }
        // Orders online friends first, then friends not in battle, then lower Pid; see
        // SortFriendInfo.
        friendInfoList.Sort(SortFriendInfo);

        int dataCount = friendInfoList.Count;
        List<Transform> childNodeList = mGrid.GetChildList();
        int preChildCount = childNodeList.Count;
        int getId = 0;

        // Existing rows are reused by index and new rows are only created past the old count.
        // Example: 3 rows and 5 friends reuse rows 0–2 and add 2 new ones. Each row is refreshed
        // with its friend's Pid.
        for (int i = 0; i < dataCount; i++)
        {
            Transform child = null;
            if (getId < preChildCount)
            {
                child = childNodeList[getId];
            }
            if (child == null)
            {
                child = NGUITools.AddChild(mGrid.gameObject, prefab).transform;
            }
            RaceFriendItem item = child.GetComponent<RaceFriendItem>();
            item.UpdateView(friendInfoList[i].Pid);
            getId++;
        }
        // Removes leftover rows from the end. Example: 5 old rows and 2 friends destroy rows 4, 3
        // and 2. When rows were added, getId is at least preChildCount and the loop doesn't run.
        for (int i = preChildCount; i > getId; i--)
        {
            Transform child = childNodeList[i - 1];
            NGUITools.Destroy(child.gameObject);
        }
        scrollView.ResetPosition();
        mGrid.repositionNow = true;
    }

    private void OnClickBtnInvite(GameObject go)
    {
        // A 30-second cooldown runs from the last successful send; clicks inside it only show a
        // hint.
        if (Time.time < time + 30)
        {
            HintContainer.Create(Localization.Get("Label_491"));
            return;
        }
        List<int> pidList = GetCheckList();
        if (pidList.Count <= 0)
        {
            HintContainer.Create(Localization.Get("Label_492"));
            return;
        }
        // Without a wait room nothing is sent and the cooldown is not restarted.
        RaceWaitPanel panel = RaceWaitPanel.GetInstance;
        if (panel == null)
        {
            return;
        }
        foreach (int pid in pidList)
        {
            // One invite per ticked friend, each tagged with the wait panel's Field.
            Server.Send(NetProtocol.Server.roomInviteFriend(pid, panel.Field));
        }
        // The cooldown only starts after at least one invite has gone out.
        time = Time.time;
        ClosePanel();
    }

    private List<int> GetCheckList()
    {
        List<int> pidList = new List<int>();

        // Collects the RaceFriendItem under the grid. GetComponentsInChildren without arguments
        // skips inactive rows.
        RaceFriendItem[] itemList = mGrid.transform.GetComponentsInChildren<RaceFriendItem>();

        foreach (RaceFriendItem item in itemList)
        {
            int check = item.GetCheck();
            // GetCheck returns -1 for unticked rows, so only positive pids are kept.
            if (check > 0)
            {
                pidList.Add(check);
            }
        }
        return pidList;
    }

    private void OnClickWidgetBG(GameObject go)
    {
        ClosePanel();
    }
    public void OpenPanel()
    {
        state = 1;
        RaceWaitPanel panel = RaceWaitPanel.GetInstance;
        //单人的时候no panel
        if (panel != null)
        {
            // The panel sits one depth above the wait panel and its scroll view two above, so both
            // draw on top of it.
            int pDepth = panel.GetComponent<UIPanel>().depth;
            GetComponent<UIPanel>().depth = pDepth + 1;
            scrollView.transform.GetComponent<UIPanel>().depth = pDepth + 2;
        }
        else
        {
            GetComponent<UIPanel>().depth = 11;
            scrollView.transform.GetComponent<UIPanel>().depth = 12;
        }

        // The background collider is enabled only when the forward tween completes.
        tweenPosition.AddOnFinished(OpenPanelCallBack);
        tweenPosition.PlayForward();
        // The list is drawn at once from the cached friend data, and a fresh friend list is then
        // requested from the server.
        UpdateView();
        Server.Send(NetProtocol.Server.loadFriend());
    }
    private void OpenPanelCallBack()
    {
        objWidgetBG.collider2D.enabled = true;
    }
    public void ClosePanel()
    {
        objWidgetBG.collider2D.enabled = false;
        state = 0;
        // Removes the open callback before reversing, so the closing tween's finish doesn't
        // re-enable the background collider.
        tweenPosition.RemoveOnFinished(new EventDelegate(OpenPanelCallBack));
        tweenPosition.PlayReverse();
    }

    /// <summary>
    /// Builds a weighted score for each side: 1 for a higher Pid, 2 for being in battle and 4 for
    /// the other side being online, then returns left minus right. A negative result puts x first.
    /// Example: x online and idle with Pid 5, y online in battle with Pid 3. Left is 1 + 4 = 5 and
    /// right is 2 + 4 = 6, so the result is -1 and x comes first.
    /// </summary>
    private int SortFriendInfo(FriendInfo x, FriendInfo y)
    {
        int lNumber = 0;
        int rNumber = 0;
        int baseWeight = 1;

        if (x.Pid < y.Pid) rNumber += baseWeight;
        else if (x.Pid > y.Pid) lNumber += baseWeight;
        
        baseWeight *= 2;
        
        if (x.IsBattle) lNumber += baseWeight;
        if (y.IsBattle) rNumber += baseWeight;
        
        baseWeight *= 2;
        
        if (x.IsOnline) rNumber += baseWeight;
        if (y.IsOnline) lNumber += baseWeight;
        
        return lNumber - rNumber;
    }
}
