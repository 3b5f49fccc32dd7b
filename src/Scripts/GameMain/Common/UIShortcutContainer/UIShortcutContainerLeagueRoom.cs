/*
 * A grid of league room rows, each a UIShortcutLeagueRoom built from the League_Room prefab. The
 * UpdateView(list) coroutine binds rows to room serials, reusing existing children before adding
 * new ones, while the room overload refreshes one row when its data changes. Clicking a row whose
 * room has left sign-up records it in loadSn and requests its data and players. When that room's
 * update arrives, the league map opens for it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FootBallAppGame;

public class UIShortcutContainerLeagueRoom : UIShortcutContainer
{
    public delegate void OnUpdateView();

    /// <summary>
    /// Called after every grid reposition.
    /// </summary>
    public OnUpdateView onUpdateView;

    protected GameObject prefab;

    /// <summary>
    /// Serial of the room whose load was requested by a click; 0 while none is pending.
    /// </summary>
    protected int loadSn;

    void OnReposition()
    {
        if (onUpdateView != null)
        {
            onUpdateView();
        }
    }

    protected override void Init()
    {
        prefab = Resources.Load("Prefabs/UI/League/League_Room") as GameObject;
        mGrid.onReposition = OnReposition;
    }

    void Start()
    {

    }

    void Update()
    {

    }

    public override void OnClickShortcut(UIShortcut shortcut)
    {
        UIShortcutLeagueRoom lrs = (UIShortcutLeagueRoom)shortcut;
        int i = lrs.Sn;

        LeagueRoom leagueroom = LeagueRoomMgr.Instance.GetRoomBySn(i);
        if (leagueroom == null)
        {
            return;
        }
        // Rooms still taking sign-ups cannot be opened; only a hint appears.
        if (leagueroom.CanSignin())
        {
            HintContainer.Create(GameConfig.Prop.GetText(11714));
            return;
        }

        List<int> mlist = leagueroom.PidList;
        List<int> filterList = new List<int>();
        // Player ids are deduplicated and ids of 0 or below are dropped; if none remain, nothing
        // is requested.
        foreach (int iface in mlist)
        {
            if (iface > 0 && !filterList.Contains(iface))
            {
                filterList.Add(iface);
            }
        }
        if (filterList.Count > 0)
        {
            loadSn = i;
            Server.Send(NetProtocol.Server.roomLoadBySn(i));
            Server.Send(NetProtocol.Server.queryPlayersInfo(filterList));
        }
    }

    /// <summary>
    /// 有数据更新的时候的函数
    /// </summary>
    /// <param name="room"></param>
    public void UpdateView(LeagueRoom room)
    {
        foreach (UIShortcut shortcut in mShortcutList)
        {
            UIShortcutLeagueRoom shorcutLeagueRoom = (UIShortcutLeagueRoom)shortcut;
            if (shorcutLeagueRoom.Sn == room.id)
            {
                shorcutLeagueRoom.UpdateView();
                if (this.loadSn == room.id)
                {
                    // A quota below the maximum means at least one member. State 0 shows the same
                    // hint as a room still in sign-up, and any other state opens the map. loadSn
                    // is cleared in every case, so one click opens the map at most once.
                    if (room.Quota() < LeagueRoom.MaxMemberCount)
                    {
                        if (room.state != 0)
                        {
                            LeagueMapContainer container = LeagueMapContainer.Instance;
                            container.Init(room.id);
                        }
                        else
                        {
                            HintContainer.Create(GameConfig.Prop.GetText(11714));
                        }
                    }
                    this.loadSn = 0;
                }
                break;
            }
        }
    }
    /// <summary>
    /// 重写的初始化
    /// </summary>
    /// <param name="list"></param>
    public virtual IEnumerator UpdateView(List<int> list)
    {
        LeagueRoomMgr manager = LeagueRoomMgr.Instance;
        List<Transform> childList = mGrid.GetChildList();
        int oldCount = childList.Count;
        int newCount = 0;

        // Rows are matched to serials by position. Example: with 5 rows and 3 serials, rows 0–2
        // are reused and rows 4 and 3 are destroyed; with 5 rows and 7 serials, all 5 are reused
        // and 2 are created.
        foreach (int lrs in list)
        {
            LeagueRoom room = manager.GetRoomBySn(lrs);

            if (newCount < oldCount)
            {
                Transform child = childList[newCount];
                UIShortcutLeagueRoom shortcut = child.GetComponent<UIShortcutLeagueRoom>();
                shortcut.Init(room.id);
                shortcut.UpdateView();
            }
            else
            {

                GameObject go = NGUITools.AddChild(mGrid.gameObject, prefab);
                UIShortcutLeagueRoom shortcut = go.GetComponent<UIShortcutLeagueRoom>();

                Vector3 pos = go.transform.localPosition;
                // New rows are offset by cellHeight times their index so they start near their
                // place before the grid repositions.
                pos.y -= newCount * mGrid.cellHeight;

                go.transform.localPosition = pos;
                shortcut.Init(room.id);
                AddShortcut(shortcut);
                // Yields after each new row, so creation is spread over frames. Reused rows
                // refresh immediately, while new ones get only Init and AddShortcut here.
                yield return go;
            }
            newCount++;
        }
        // Surplus children are destroyed from the last one backwards.
        for (int i = oldCount; i > newCount; --i)
        {
            NGUITools.Destroy(childList[i - 1].gameObject);
        }
        mGrid.repositionNow = true;
    }
}
