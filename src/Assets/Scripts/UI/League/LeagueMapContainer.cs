/*
 * Shows a knockout bracket for one league room, picked by the serial passed to Init: player
 * portraits sit in four round containers, with a ready button and a deadline countdown. Instance
 * reuses a container already in the scene or builds one from the prefab under the top UI root.
 * Hide only sets a flag, and Update then plays the scale-down close and the close sound once.
 * Start plays the open sound and runs FreshTime every second to refresh the countdown and the
 * ready button. UpdateView(dict) stores the player info map that UpdateView(), GetPlayerInfoByPid
 * and the portrait drawing read, and portrait clicks come back through OnClickPortrait.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeagueMapContainer : MonoBehaviour {
    #region 变量
    public AudioClip openSound;
    public AudioClip closeSound;

    /// <summary>
    /// Set by Hide and cleared when Instance reuses this object; Update reads it to start closing.
    /// </summary>
    protected bool invalid = false;
    /// <summary>
    /// Keeps the close animation and sound to a single run, since Update keeps being called while
    /// the scale-down plays.
    /// </summary>
    protected bool destroyed = false;

    protected int mRoomSn;
    public int RoomSn { get { return mRoomSn; } }

    private Transform round0;
    private Transform round1;
    private Transform round2;
    private Transform round3;
    private UIButton btnOpera;
    private UILabel labelCountDown;

    /// <summary>
    /// Pid to PlayerInfo map, assigned only by UpdateView(dict); GetPlayerInfoByPid returns null
    /// while it is unset.
    /// </summary>
    private Dictionary<int, PlayerInfo> mDictPlayerInfoList;
    /// <summary>
    /// Makes sure only one reload request goes out per expired deadline; it is reset whenever a
    /// positive remaining time is seen again.
    /// </summary>
    private bool mReloadSent = false;
    #endregion

    #region 静态
    /// <summary>
    /// If the found container has not yet begun closing in Update, clearing invalid cancels a
    /// pending Hide; otherwise a new container is created.
    /// </summary>
    public static LeagueMapContainer Instance {
        get {
            LeagueMapContainer instance = FindObjectOfType<LeagueMapContainer>();
            if (instance == null) {
                instance = Create();
            }
            else {
                instance.invalid = false;
            }
            return instance;
        }
    }

    private static LeagueMapContainer Create() {
        UIRoot root = NGUIHelper.GetTopRoot();
        GameObject resource = Resources.Load<GameObject>("Prefabs/UI/League/League_Map_Container");
        GameObject go = NGUITools.AddChild(root.gameObject, resource);
        
        return go.GetComponent<LeagueMapContainer>();
    }
    #endregion

    public void Hide() {
        invalid = true;
    }

    #region 事件
    /// <summary>
    /// Child paths under MainContainer must exist in the prefab; the ready button's click is routed
    /// to OnClickButtonReady.
    /// </summary>
    void Awake() {
        round0 = transform.Find("MainContainer/Round0");
        round1 = transform.Find("MainContainer/Round1");
        round2 = transform.Find("MainContainer/Round2");
        round3 = transform.Find("MainContainer/Round3");

        btnOpera = transform.Find("MainContainer/BtnOpera").GetComponent<UIButton>();
        UIEventListener.Get(btnOpera.gameObject).onClick = OnClickButtonReady;

        labelCountDown = transform.Find("MainContainer/CountDown").GetComponent<UILabel>();
    }

    /// <summary>
    /// A missing room skips only this tick, while a finished room or a player who is not signed in
    /// stops the repeating call altogether.
    /// </summary>
    private void FreshTime() {
        LeagueRoom room = LeagueRoomMgr.Instance.GetRoomBySn(mRoomSn);
        if (room == null) {
            return;
        }
        if (room.IsOver()) {
            labelCountDown.text = string.Empty;
            CancelInvoke();
            return;
        }

        int pid = PlayerData.Pid;
        // The button shows only when the player is signed in, sign-in is closed, AlwaysWin holds
        // for them and no PvP match is running.
        btnOpera.gameObject.SetActive(room.IsSignInByPid(pid) && !room.CanSignin() && room.AlwaysWin(pid) && !MainContainer.pvpMatching);

        if (!room.IsSignInByPid(pid)) {
            labelCountDown.text = string.Empty;
            CancelInvoke();
            return;
        }

        // 显示准备战斗计时器
        int turn = room.turn + 1;
        // Remaining time is the deadline timestamp converted to a DateTime, minus the current
        // server time.
        DateTime deadLine = GalaxyUtility.SysUtility.TimeStampToDateTime(room.ReadyDeadline);
        TimeSpan ts = deadLine - GApplication.ServerDateTime;
        if (ts.TotalSeconds > 0) {
            // Only the Minutes and Seconds parts are shown, so 1 h 2 min 5 s left displays as
            // 02:05; the turn shows one-based, e.g. room.turn 0 as round one.
            labelCountDown.text = GameConfig.Prop.GetText(11725, GameConfig.Prop.ChineseNumber(turn), string.Format("{0:00}:{1:00}", ts.Minutes, ts.Seconds));
            mReloadSent = false;
        }
        else if (!mReloadSent) {
            mReloadSent = true;
            Server.Send(NetProtocol.Server.roomLoadBySn(mRoomSn));
        }
        else {
            labelCountDown.text = string.Empty;
        }
    }

    void Start() {
        NGUITools.PlaySound(openSound);
        // First tick runs at once, then every second.
        InvokeRepeating("FreshTime", 0, 1);
    }

    void Update() {
        if (invalid && !destroyed) {
            PopupScale.ScaleDownAndDestory(transform.FindChild("MainContainer").gameObject, gameObject);
            NGUITools.PlaySound(closeSound);
            destroyed = true;
        }
    }
    #endregion

    public PlayerInfo GetPlayerInfoByPid(int pid) {
        PlayerInfo info = null;
        if (mDictPlayerInfoList != null) {
            mDictPlayerInfoList.TryGetValue(pid, out info);
        }
        return info;
    }

    public void Init(int roomSn) {
        mRoomSn = roomSn;
    }

    public void UpdateView(Dictionary<int, PlayerInfo> dict) {
        mDictPlayerInfoList = dict;

        UpdateView();
    }

    /// <summary>
    /// Round0 child i shows the player at PidList index i, and a pid with no info entry leaves its
    /// portrait untouched. Rows of turns then map to rounds: indexes 0–3 go to round1, 4–5 to
    /// round2 and 6 onward to round3. The local player's portrait from the latest such slot is
    /// highlighted.
    /// </summary>
    public void UpdateView() {
        LeagueRoom room = LeagueRoomMgr.Instance.GetRoomBySn(mRoomSn);
        if (room == null) {
            return;
        }

        int pid = PlayerData.Pid;

        List<int> pidList = room.PidList;

        // 显示初始
        LeagueMapPortrait highlight = null;
        PlayerInfo info = null;
        for (int index = 0; index < pidList.Count; index++) {
            int value = pidList[index];
            if (mDictPlayerInfoList.TryGetValue(value, out info)) {
                // Round0 needs at least as many children as PidList has entries.
                LeagueMapPortrait portrait = round0.GetChild(index).GetComponent<LeagueMapPortrait>();
                portrait.UpdateView(info.Photo, info.Name);
                if (info.Pid == pid) {
                    highlight = portrait;
                }
            }
        }

        int[][] turns = room.turns;

        // 显示过程
        if (turns != null) {
            for (int index = 0, length = turns.GetLength(0); index < length; index++) {
                // Each turns row is read at index 0 (fight serial), 3 (phase) and 4 (winner pid).
                int fightSn = turns[index][0];
                int phase = turns[index][3];
                int winPid = turns[index][4];

                Transform transRound;
                int times;
                int offset = 0;

                // times is the number of first-round slots a match in this round spans, and offset
                // is the child index within that round.
                if (index < 4) {
                    times = 1;
                    offset = index;
                    transRound = round1;
                }
                else if (index < 6) {
                    times = 2;
                    offset = index - 4;
                    transRound = round2;
                }
                else {
                    times = 4;
                    offset = index - 6;
                    transRound = round3;
                }

                LeagueMapPortrait portrait = transRound.GetChild(offset).GetComponent<LeagueMapPortrait>();
                if (winPid > 0 && mDictPlayerInfoList.TryGetValue(winPid, out info)) {
                    // Offset now holds the winner's starting slot. Slot index divided by times
                    // picks the line: even gives -1 (left), odd gives 1 (right). For slot 5 that
                    // is right in round1 (5), left in round2 (5/2=2) and right in round3 (5/4=1).
                    offset = pidList.IndexOf(winPid);
                    portrait.UpdateView(info.Photo, info.Name, offset / times % 2 == 0 ? -1 : 1);
                    // A positive fight serial becomes negative, which shows the record icon; a
                    // serial of 0 or below hides the icon.
                    portrait.ShowBattleView(fightSn < 0 ? 0 : -fightSn);
                    if (info.Pid == pid) {
                        highlight = portrait;
                    }
                }
                else {
                    // With no winner the slot shows as unknown; it flashes and shows the watch
                    // icon only while phase is positive.
                    portrait.UpdateView(-1);
                    portrait.Flash(phase > 0);
                    portrait.ShowBattleView(phase < 0 ? 0 : phase);
                }
            }
        }

        // The highlight is applied last because each portrait's UpdateView clears its own
        // highlight.
        if (highlight != null) {
            highlight.Highlight(true);
        }
    }

    #region 回调
    /// <summary>
    /// Does nothing during PvP matching, when the room is missing or when the player is not signed
    /// in. With an opponent it opens the prepare panel with OnReady as its commit callback (no
    /// time-up callback) and closes this map; otherwise it shows a hint.
    /// </summary>
    private void OnClickButtonReady(GameObject go) {
        if (MainContainer.pvpMatching) {
            return;
        }

        LeagueRoom room = LeagueRoomMgr.Instance.GetRoomBySn(mRoomSn);
        if (room == null) {
            return;
        }

        int pid = PlayerData.Pid;
        if (!room.IsSignInByPid(pid)) {
            return;
        }

        int oppotent = room.GetOpponent(pid);
        if (oppotent > 0) {
            PrePareMatchPanel.Create(OnReady, mRoomSn, null);
            Hide();
        }
        else {
            HintContainer.Create(GameConfig.Prop.GetText(11715));
        }
    }

    /// <summary>
    /// Room and sign-in are checked again because time passes while the prepare panel is open. The
    /// ready message is sent only for an existing card set whose country the room accepts.
    /// </summary>
    private void OnReady(int cardSetSn, int leaderCardId) {
        LeagueRoom room = LeagueRoomMgr.Instance.GetRoomBySn(mRoomSn);
        if (room == null) {
            return;
        }

        if (!room.IsSignInByPid(PlayerData.Pid)) {
            return;
        }

        CardSet cs = CardSetMgr.Instance.GetItemBySn(cardSetSn);
        if (cs == null || !room.CheckCountry(cs.Country)) {
            HintContainer.Create(GameConfig.Prop.GetText(11729));
            return;
        }

        Server.Send(NetProtocol.Server.roomReady(mRoomSn, cardSetSn, leaderCardId));
    }

    /// <summary>
    /// In round0 the portrait's child index maps to PidList; empty slots and pids of 0 or below are
    /// ignored, the player's own portrait opens the character panel, and other players are queried
    /// from the server.
    /// </summary>
    public void OnClickPortrait(LeagueMapPortrait portrait) {
        LeagueRoom room = LeagueRoomMgr.Instance.GetRoomBySn(mRoomSn);
        if (room == null) {
            return;
        }

        List<int> pidList = room.PidList;

        Transform roundTransform = portrait.transform.parent;
        if (roundTransform.Equals(round0)) {
            int offset = NGUIHelper.GetChildIndex(round0, portrait.transform);
            int pid = 0;
            if (offset < pidList.Count) {
                pid = pidList[offset];
            }

            if (pid > 0) {
                if (pid == PlayerData.Pid) {
                    CharacterInfoPanel panel = CharacterInfoPanel.Instance;
                    panel.UpdateInfo();
                }
                else {
                    Server.Send(NetProtocol.Server.queryOtherInfo(pid));
                }
            }
        }
        else {
            int[][] turns = room.turns;
            if (turns == null) {
                return;
            }

            int length = turns.GetLength(0);
            if (length <= 0) {
                return;
            }

            // Maps child index to a turns row with the same offsets UpdateView uses, e.g. the
            // second child of round3 reads turns[7].
            int offset = NGUIHelper.GetChildIndex(roundTransform, portrait.transform);
            if (roundTransform.Equals(round2)) {
                offset = offset + 4;
            }
            else if (roundTransform.Equals(round3)) {
                offset = offset + 6;
            }

            if (length <= offset) {
                return;
            }

            int fightSn = turns[offset][0];
            int phase = turns[offset][3];
            // Only a positive fight serial offers viewing; phase chooses between two prompt texts,
            // and confirming calls QueryViewBattle.
            if (fightSn > 0) {
                ConfirmBox.Create(GameConfig.Prop.GetText(phase > 0 ? 11782 : 11534), () => { Battle.Instance.QueryViewBattle(fightSn); });
            }
        }
    }
    #endregion
}
