/*
 * Lists the league rooms that matter to the local player: those they signed into, those they
 * sponsor, and those the room manager has marked. The list is sorted with LeagueMain.OnSortingRoom
 * and handed to the UIShortcutContainerOwnLeagueRoom on the same object. Instance reuses a live
 * container, and Hide plus Update close it once with a scale-down and a sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeagueOwnContainer : MonoBehaviour {
    #region 变量
    public AudioClip openSound;
    public AudioClip closeSound;

    private UIShortcutContainerOwnLeagueRoom mShortcutContainer;

    protected bool invalid = false;
    protected bool destroyed = false;
    #endregion

    #region 静态
    public static LeagueOwnContainer Instance {
        get {
            LeagueOwnContainer instance = FindObjectOfType<LeagueOwnContainer>();
            // A container that has already started closing is replaced, not revived, because its
            // close is under way.
            if (instance == null || instance.destroyed) {
                instance = Create();
            }
            else {
                instance.invalid = false;
            }
            return instance;
        }
    }

    private static LeagueOwnContainer Create() {
        UIRoot root = NGUIHelper.GetTopRoot();
        GameObject resource = Resources.Load<GameObject>("Prefabs/UI/League/League_Own_Container");
        GameObject go = NGUITools.AddChild(root.gameObject, resource);

        return go.GetComponent<LeagueOwnContainer>();
    }
    #endregion

    #region 事件

    public virtual void Hide() {
        invalid = true;
    }

    void Awake() {
        mShortcutContainer = GetComponent<UIShortcutContainerOwnLeagueRoom>();
    }

    public void UpdateView() {
        int pid = PlayerData.Pid;
        LeagueRoomMgr roomMgr = LeagueRoomMgr.Instance;
        List<int> roomlist = new List<int>();
        foreach (var item in LeagueRoomMgr.Instance.Data.Values) {
            if (item.IsSignInByPid(pid) || item.IsSponsor(pid) || roomMgr.IsMarked(item.id)) {
                roomlist.Add(item.id);
            }
        }
        roomlist.Sort(LeagueMain.OnSortingRoom);

        // The shortcut container's update is a coroutine run on this MonoBehaviour, so it stops if
        // this object is destroyed.
        StartCoroutine(mShortcutContainer.UpdateView(roomlist));
    }

    /// <summary>
    /// Refreshes a single room's entry without rebuilding the list.
    /// </summary>
    public void UpdateView(LeagueRoom room) {
        mShortcutContainer.UpdateView(room);
    }

    void Start() {
        NGUITools.PlaySound(openSound);
    }

    void Update() {
        if (invalid && !destroyed) {
            PopupScale.ScaleDownAndDestory(transform.FindChild("MainContainer").gameObject, gameObject);
            NGUITools.PlaySound(closeSound);
            destroyed = true;
        }
    }
    #endregion
}
