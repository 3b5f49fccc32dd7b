/*
 * Drives the matchmaking wait screen. Each frame it shows either a countdown to the static
 * waitStartCountDownTime in server time, for private rooms, or the time elapsed since the static
 * waitStartTime, for other modes. The quit button shows the loading indicator and sends a cancel
 * message chosen by MainContainer.pvpMatchingMode. QuitMatch ends the loading indicator, plays the
 * close animation and clears MainContainer's matching flag and room number. SetMode stores the
 * mode and picks the title and wait texts for it.
 */
using UnityEngine;
using System;

public class MatchWaitContainer : MonoBehaviour {
    private GameObject mLabelTime;
    private UILabel labelTitle;
    private UILabel labelWait;

    private int matchMode;
    public bool isShowing = false;
    void Awake()
    {
        mLabelTime = transform.FindChild("WaitTime/LabelTime").gameObject;
        labelTitle = transform.Find("LabelTitle").GetComponent<UILabel>();
        labelWait = transform.Find("WaitTime/LabelTitle").GetComponent<UILabel>();

		// GameObject.Find searches the whole scene by name, so the button need not be a child of
		// this object.
		UIEventListener.Get(GameObject.Find("ButtonQuitMatch")).onClick = onButtonQuitMatchClick;  
        UpdateText();
    }

    void Update()
    {
        // The branch follows this component's matchMode, which SetMode sets. The quit button reads
        // MainContainer.pvpMatchingMode instead.
        if (matchMode == Protocol.PVPMatchModePrivate) //开始倒计时
        {
            updateCountDownTime();
        }
        else //计时
        {
            updateWaitTime();
        }
    }
    
    void updateWaitTime()
    {
       
        // Wall-clock time from DateTime.Now, not server time, so this timer counts up from the
        // static start value.
        TimeSpan time = DateTime.Now - MatchWaitContainer.waitStartTime;
        mLabelTime.GetComponent<TimeLabel>().Seconds = (float)time.TotalSeconds;
    }

    void updateCountDownTime()
    {
        // Remaining seconds, as the server timestamp target minus the current server time.
        // TimeLabel clamps negative values to zero.
        mLabelTime.GetComponent<TimeLabel>().Seconds = MatchWaitContainer.waitStartCountDownTime - GApplication.ServerTime;
    }

    /// <summary>
    /// Both start values are static, so they are shared by every instance and must be set before
    /// the panel shows a mode.
    /// </summary>
    static public int waitStartCountDownTime = 0;
    static public DateTime waitStartTime = DateTime.Now;
    void onButtonQuitMatchClick(GameObject button)
    {
        // The loading indicator started here is ended in QuitMatch.
        Loading.Begin(0.4f);
        switch (MainContainer.pvpMatchingMode)
        {
            case Protocol.PVPMatchModeFriend:
                {
                  
                    Server.Send(NetProtocol.Server.cancelFriendMatch());
                }
                break;
            case Protocol.PVPMatchModePrivate:
                {
                    
                    // A private room is left by cancelling ready on the stored room number, not by
                    // a matchmaking cancel.
                    Server.Send(NetProtocol.Server.roomCancelReady(MainContainer.readyRoomSn));
                }
                break;
            default:
                {
                
                    Server.Send(NetProtocol.Server.nomatch());
                }
                break;
        }
    }

    public void QuitMatch()
    {
        Loading.End();
        GetComponentInChildren<TipTextPlayer>().Stop();

        // Besides closing the panel's animation, this resets the shared matching state so a new
        // match can be started.
        MainContainer mainUI = UnityEngine.Object.FindObjectOfType<MainContainer>();
        mainUI.PlayQuitMatchPanelAnim();
		MainContainer.pvpMatching = false;
        MainContainer.readyRoomSn = 0;
        isShowing = false;
    }

    public void SetMode(int mode)
    {
        matchMode = mode;
        UpdateText();
    }

    public void UpdateText()
    {
        switch (matchMode)
        {
            // Random and graded matches share the same title and wait text.
            case Protocol.PVPMatchModeRandom: //世界匹赛
            case Protocol.PVPMatchModeGraded://积分匹赛
                {
                    if (labelTitle)
                        labelTitle.text = GameConfig.Prop.GetText(11503);
                    if (labelWait)
                        labelWait.text = GameConfig.Prop.GetText(11504);
                }
                break;
            case Protocol.PVPMatchModeFriend: //好友对战
                {
                    if (labelTitle)
                        labelTitle.text = GameConfig.Prop.GetText(11104);
                    if (labelWait)
                        labelWait.text = GameConfig.Prop.GetText(11504);
                }
                break;
            case Protocol.PVPMatchModePrivate://私有房间
                {
                    if (labelTitle)
                        labelTitle.text = GameConfig.Prop.GetText(11501);
                    if (labelWait)
                        labelWait.text = GameConfig.Prop.GetText(11502);
                }
                break;
        }
    }
}
