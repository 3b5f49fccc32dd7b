/*
 * Shows one entry in the race history list, for either the player's own race (type 0) or another
 * player's race (any other type). UpdateView reads the room from RaceRoomMgr and its mode from the
 * room config. It sets background, title, ID, start time and result or state marks. It also picks
 * the click action: claim a pending reward or open the race map. Opening the map initialises
 * RaceMapContainer and asks the server for the info of the players in the room.
 */
using UnityEngine;
using GalaxyUtility;

public class RaceLog : MonoBehaviour
{
    private UILabel labelRaceTitle;
    private UILabel labelRaceTime;
    private UILabel labelRaceID;
    private UISprite spriteRaceBG;
    private UISprite spriteWinMark;
    private UISprite spriteStateMark;
    private UILabel labelRewardMark;
    private UISprite spriteRewardFrame;
    private UIButton btnRaceLog;

    /// <summary>
    /// Serial number used to look the room up again on each refresh or click.
    /// </summary>
    int raceSn;
    int logType;

    void Awake()
    {
        labelRaceTitle = transform.Find("Title").GetComponent<UILabel>();
        labelRaceTime = transform.Find("time").GetComponent<UILabel>();
        labelRaceID = transform.Find("ID/IDNum").GetComponent<UILabel>();
        spriteRaceBG = transform.Find("bg").GetComponent<UISprite>();
        spriteWinMark = transform.Find("WinMark").GetComponent<UISprite>();
        spriteStateMark = transform.Find("StateMark").GetComponent<UISprite>();
        labelRewardMark = transform.Find("RewardMark").GetComponent<UILabel>();
        spriteRewardFrame = transform.Find("RewardFrame").GetComponent<UISprite>();
        btnRaceLog = transform.GetComponent<UIButton>();
    }

    /// <summary>
    /// 初始化 注意第二个参数目前只有 0 和 1 有意义
    /// </summary>
    public void Init(int sn, int type)
    {
        // Both fields are set before the refresh because UpdateView and the click handlers read
        // them.
        raceSn = sn;
        logType = type;
        UpdateView();
    }

    public void UpdateView()
    {
        //根据是自己的比赛还是好友的比赛 
        if (logType == 0)
        {
            //是自己的
            RaceRoom room = RaceRoomMgr.Instance.GetSelfRoomBySn(raceSn);
            // If the room or its mode is missing, the row keeps whatever it showed before.
            if (room != null)
            {
                GameConfig.RaceData mode = GameConfig.Prop.propRoom2.Get(room.mode);;
                if (mode != null)
                {
                    spriteRaceBG.spriteName = mode.TexScene;
                    btnRaceLog.normalSprite = mode.TexScene;
                    labelRaceTitle.text = string.Format(Localization.Get("Label_400"), mode.Name);
                    labelRaceID.text = room.id.ToString();
                    labelRaceTime.text = GetTimeStringBtTimeStamp(room.start);
                    // A room with reward data is treated as finished; without it the race is shown
                    // as in progress.
                    if (room.reward != null)
                    {
                        spriteStateMark.gameObject.SetActive(false);
                        spriteWinMark.gameObject.SetActive(true);
                        int[] rewardData = room.GetRewardData();
                        string winMarkSpriteName = string.Empty;
                        // rewardData[0] picks one of four result marks for values 0–3. Any other
                        // value leaves the sprite name empty.
                        if (rewardData[0] == 0) { winMarkSpriteName = "race_mark_lose"; }
                        else if (rewardData[0] == 1) { winMarkSpriteName = "race_mark_onewin"; }
                        else if (rewardData[0] == 2) { winMarkSpriteName = "race_mark_twowin"; }
                        else if (rewardData[0] == 3) { winMarkSpriteName = "race_mark_topwin"; }
                        spriteWinMark.spriteName = winMarkSpriteName;
                        // A positive rewardData[2] means a reward is waiting. The reward mark and
                        // frame are shown and a click claims it instead of opening the map.
                        if (rewardData[2] > 0)
                        {
                            labelRewardMark.gameObject.SetActive(true);
                            spriteRewardFrame.gameObject.SetActive(true);
                            // onClick is assigned, not added, so each refresh replaces the
                            // previous handler.
                            UIEventListener.Get(btnRaceLog.gameObject).onClick = BtnClickGetReward;
                        }
                        else
                        {
                            labelRewardMark.gameObject.SetActive(false);
                            spriteRewardFrame.gameObject.SetActive(false);
                            UIEventListener.Get(btnRaceLog.gameObject).onClick = BtnClickView;
                        }
                        
                    }
                    else
                    {
                        spriteStateMark.gameObject.SetActive(true);
                        spriteStateMark.spriteName = "race_mark_ing";
                        labelRewardMark.gameObject.SetActive(false);
                        spriteWinMark.gameObject.SetActive(false);
                        spriteRewardFrame.gameObject.SetActive(false);
                        UIEventListener.Get(btnRaceLog.gameObject).onClick = BtnClickView;
                    }
                }
            }
        }
        else
        {
            #region
            //是好友的
            spriteWinMark.gameObject.SetActive(false);
            labelRewardMark.gameObject.SetActive(false);
            spriteRewardFrame.gameObject.SetActive(false);
            UIEventListener.Get(btnRaceLog.gameObject).onClick = BtnClickView;
            RaceRoom room = RaceRoomMgr.Instance.GetOtherRoomBySn(raceSn);
            if (room != null)
            {
                GameConfig.RaceData mode = GameConfig.Prop.propRoom2.Get(room.mode); ;
                if (mode != null)
                {
                    spriteRaceBG.spriteName = mode.TexScene;
                    btnRaceLog.normalSprite = mode.TexScene;
                    labelRaceTitle.text = string.Format(Localization.Get("Label_400"), mode.Name);
                    // State 1 shows the in-progress mark; any other state shows the finished mark.
                    spriteStateMark.spriteName = room.state == 1 ? "race_mark_ing" : "race_mark_finish";
                    labelRaceID.text = room.id.ToString();
                    labelRaceTime.text = GetTimeStringBtTimeStamp(room.start);
                }
            }
            #endregion
        }


    }

    private void BtnClickGetReward(GameObject go)
    {
        RaceLogShowMyPanel panel = RaceLogShowMyPanel.GetInstance;
        // isGetRewarding on the log panel blocks a second claim while one is pending. Nothing is
        // sent if that panel is absent.
        if (panel != null && !panel.isGetRewarding)
        {
            panel.isGetRewarding = true;
            Server.Send(NetProtocol.Server.getRoomReward2(raceSn));
        }

    }

    private void BtnClickView(GameObject go)
    {
        RaceRoom room = null;
        if (logType == 0)
        {
            room = RaceRoomMgr.Instance.GetSelfRoomBySn(raceSn);
        }
        else
        {
            room = RaceRoomMgr.Instance.GetOtherRoomBySn(raceSn);
        }
        if (room == null)
        {
            return;
        }
        RaceMapContainer instance = RaceMapContainer.GetInstance;
        // The map is opened only when no RaceMapContainer exists yet, so repeated clicks don't
        // initialise it twice.
        if (instance == null)
        {
            // Source passed to the map: 1 for the player's own race, 2 for another player's race.
            int from = 1;
            if(logType == 1)
            {
            	from = 2;
            }
            RaceMapContainer.Instance.Init(room.id,from);
            System.Collections.Generic.List<int> photoList = room.PidList;
            System.Collections.Generic.List<int> usefulPhotoList = new System.Collections.Generic.List<int>();//避免pidlist中自己有重复
            foreach (int pid in photoList)
            {
                // Drops non-positive and repeated pids before the query. Example: [5, 5, 0, 7]
                // becomes [5, 7].
                if (pid > 0 && !usefulPhotoList.Contains(pid)) usefulPhotoList.Add(pid);
            }
            Server.Send(NetProtocol.Server.queryPlayersInfo(usefulPhotoList));
        }
    }

    public string GetTimeStringBtTimeStamp(int timeStamp)
    {
        string resStr = string.Empty;
        System.DateTime convertedTime = GalaxyUtility.SysUtility.TimeStampToDateTime(timeStamp);
        // Month and day go into the localized Label_448 pattern. Hour and minute are padded to two
        // digits, so 9:05 becomes "09:05".
        string dateString = string.Format(Localization.Get("Label_448"),convertedTime.Month,convertedTime.Day);
        resStr = string.Format("{0} {1:00}:{2:00}", dateString, convertedTime.Hour, convertedTime.Minute);
        return resStr;
    }
}
