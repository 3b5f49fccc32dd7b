/*
 * Shows the wait screen for a race room: a running wait clock, a player count out of 8, rotating
 * tips, and quit, invite and yell buttons. OpenPanel sets panelState to 1, starts the timers
 * through UpdateView and plays an intro, after which the state becomes 2 and quitting is allowed.
 * BeginRequestUpdate polls the room every 30 seconds while the state is 1 or 2, and
 * OnRequestUpdate refreshes the count. ClosePanel stops the timers and animates out, returning the
 * state to 0 after a second. ShowMarkAndClose shows 8/8, plays the mark and a camera shake,
 * closes, hides the setup screens, stores the joining data and requests info on the joined
 * players.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RaceWaitPanel : MonoBehaviour {

    // panelState: 0 closed (sign-up possible on the race setup), 1 opening, 2 open and waiting.
    public static class PanelState { public const int PSRequest = 0; public const int RaceSetup = 0; public const int Less = 1; public const int Start = 2; }

    /// <summary>
    /// Assigned in Start rather than Awake, so GetInstance returns null until this component has
    /// run Start.
    /// </summary>
    private static RaceWaitPanel instance = null;

    /// <summary>
    /// Text ids passed to GetText by TipsShow, which steps through them in order, one every 20
    /// seconds.
    /// </summary>
    private int[] tipsArr = new int[]{19101,19102,19103,19104,19105,19106,19107,19108,19109,19110,};

    private UILabel labelNum;
    private TimeLabel timeLabel;
    private UIButton btnQuit;

    private Transform mainContainer;
    private GameObject objShowMark;      //叹号
    private UILabel labelTip;

    // 邀请按钮
    private GameObject btnInvite;
    // 呐喊按钮
    private GameObject btnYell;
    /// <summary>
    /// Server time captured by UpdateView; TimeCounter subtracts it from the current server time to
    /// get the seconds waited.
    /// </summary>
    private int count;
    /// <summary>
    /// Read by RequestUpdate and OnClickBtnQuit; ClosePanel sets it to 3 while the close animation
    /// plays, and CloseAnima sets it back to 0.
    /// </summary>
    public int panelState = 0;
    private int rId;  //房间id
    /// <summary>
    /// Index of the next tip in tipsArr, wrapped back to 0 after the tenth.
    /// </summary>
    private int tipsCount = 0;
    private int fieldId;      //场地ID
    /// <summary>
    /// Copied from RaceSetupPanel.Field in OpenPanel and sent with the yell request.
    /// </summary>
    public int Field
    {
        get
        {
            return fieldId;
        }
        set
        {
            fieldId = value;
        }
    }
    public static RaceWaitPanel GetInstance
    {
        get
        {
            return RaceWaitPanel.instance;
        }
    }

    public void EnableBrnQuit(bool isActive)
    {
        btnQuit.isEnabled = isActive;

    }
    void Awake()
	{
        mainContainer = transform.Find("MainContainer");
        objShowMark = mainContainer.Find("Mark").gameObject;
        labelNum = mainContainer.Find("PeppleNum").GetComponent<UILabel>();
        timeLabel = mainContainer.Find("WaitTime/LabelTime").GetComponent<TimeLabel>();
        btnQuit = mainContainer.Find("ButtonQuit").GetComponent<UIButton>();
        labelTip = mainContainer.Find("TipText/Label").GetComponent<UILabel>();

        btnInvite = mainContainer.Find("BtnInvite").gameObject;
        btnYell = mainContainer.Find("BtnYell").gameObject;
        

        // Quit stays disabled until OpenAnima finishes and sets the state to 2.
        EnableBrnQuit(false);

        UIEventListener.Get(btnQuit.gameObject).onClick = OnClickBtnQuit;
        UIEventListener.Get(btnInvite).onClick = OnClickBtnInvite;
        UIEventListener.Get(btnYell).onClick = OnClickBtnYell;
	}

	void Start () {
        instance = this;
	}

    /// <summary>
    /// Restarts the wait clock from the current server time and fills the player count; the
    /// IsInvoking checks keep a second call from stacking extra repeating timers.
    /// </summary>
    public void UpdateView()
    {
        count = GApplication.ServerTime;    
        timeLabel.Seconds = 0f;
        if(!IsInvoking("TimeCounter")){
            InvokeRepeating("TimeCounter", 0, 1f);
        }
        if (!IsInvoking("TipsShow"))
        {
            InvokeRepeating("TipsShow", 0, 20f);
        }
        // With no joining data the count shows the player alone as 1/8; otherwise it is the number
        // of pids, e.g. 3 pids gives 3/8.
        if(RaceRoomMgr.Instance.joiningData == null)
        {
            labelNum.text = "1/8";
        }else{
            labelNum.text = RaceRoomMgr.Instance.joiningData.pids.Length + "/8";
        }
    }

    void OnClickBtnQuit(GameObject go)
    {
        // Quit only works once the intro has finished; disabling the button before sending blocks
        // a second cancel request for the same room.
        if (panelState != 2)
            return;
        EnableBrnQuit(false);
        Server.Send(NetProtocol.Server.roomCancel2(rId));
    }
    void OnClickBtnInvite(GameObject go)
    {
        RaceFriendInvitePanel panel = FindObjectOfType<RaceFriendInvitePanel>();
        if (panel != null)
        {
            // Toggles the invite panel: state 0 opens it, any other state closes it.
            if (panel.state == 0)
                panel.OpenPanel();
            else
                panel.ClosePanel();
        }
    }

    void OnClickBtnYell(GameObject go)
    {
        // Asks for confirmation of a 20 ingot cost; the balance is checked only after confirming,
        // and a hint is shown instead of sending when it is below 20.
        ExpendBox.Create(GameConfig.Prop.GetText(11797, 20), 1, 20, delegate()
        {
            if (PlayerData.Ingot < 20)
            {
                HintContainer.Create(GameConfig.Prop.GetText(10009));
            }
            else
            {
                Server.Send(NetProtocol.Server.roomYell(fieldId));
            }
        }, null, null, null);
    }

    public void BeginRequestUpdate(int roomId)
    {
        // Stores the room id, polls once right away, then every 30 seconds starting 30 seconds
        // later; the guard keeps repeated calls from adding more repeats.
        rId = roomId;
        RequestUpdate();
        if (!IsInvoking("RequestUpdate"))
        {
            InvokeRepeating("RequestUpdate", 30, 30);
        }
    }

    public void RequestUpdate()
    {
        // Polls only while opening or open, so a leftover repeat sends nothing once the state has
        // left 1 and 2.
        if(panelState == 1 || panelState == 2)
            Server.Send(NetProtocol.Server.roomLoadBySn2(rId));
    }

    /// <summary>
    /// Uses the same count rule as UpdateView, from whatever joining data RaceRoomMgr now holds.
    /// </summary>
    public void OnRequestUpdate()
    {
        if (RaceRoomMgr.Instance.joiningData != null)
        {
            labelNum.text = RaceRoomMgr.Instance.joiningData.pids.Length + "/8";
        }
        else
        {
            labelNum.text = "1/8";
        }
    }

    void TimeCounter()
    {
        // Elapsed wait, e.g. count 1000 and server time 1065 gives 65 seconds.
        timeLabel.Seconds = GApplication.ServerTime - count;
    }

    void TipsShow()
    {
        labelTip.text = GameConfig.Prop.GetText(tipsArr[tipsCount]);
        tipsCount++;
        // Wraps after index 9, the last of the ten tips.
        if (tipsCount >= 10)
        {
            tipsCount = 0;
        }
    }

    //-------open panel -------//
    public void OpenPanel()
    {
        panelState = 1;
        RaceSetupPanel racePanel = RaceSetupPanel.GetInstance;
        if (racePanel != null)
        {
            fieldId = racePanel.Field;
            // Draws just above the setup panel, or at depth 10 when there is none.
            GetComponent<UIPanel>().depth = racePanel.GetComponent<UIPanel>().depth + 1;
        }
        else
        {
            GetComponent<UIPanel>().depth = 10;
        }
        UpdateView();
        StartCoroutine("OpenAnima");
    }

    private IEnumerator OpenAnima()
    {
        NGUIHelper.SetAlpha(transform.gameObject, 1);     
        StaticAnimation.AddPoundPanelAnimation(mainContainer.gameObject, 1.6f, 0.2f, new EventDelegate(OpenCallBack));
        // Only after this 2 second wait does the state become 2 and quit become usable.
        yield return new WaitForSeconds(2f);
        panelState = 2;
        EnableBrnQuit(true);
    }

    void OpenCallBack()
    {
        // Removes any TweenScale left on the container once the intro animation calls back.
        TweenScale tween = mainContainer.GetComponent<TweenScale>();
        if (tween != null)
            Destroy(tween);
    }

    //-------close panel -------//
    public void ClosePanel()
    {
        RaceFriendInvitePanel panel = FindObjectOfType<RaceFriendInvitePanel>();
        if (panel != null)
        {
            // Closes the invite panel only if it is open (state 1).
            if(panel.state == 1)
                panel.ClosePanel();
        }
        CharacterInfoPanel info = FindObjectOfType<CharacterInfoPanel>();
        if (info != null)
            info.Hide();
        panelState = 3;
        // Stopping the intro keeps it from later setting the state to 2 and re-enabling quit while
        // the panel is closing.
        StopCoroutine("OpenAnima");
        if (IsInvoking("TimeCounter"))
        {
            CancelInvoke("TimeCounter");
        }
        if (IsInvoking("RequestUpdate"))
        {
            CancelInvoke("RequestUpdate");
        }
        if (IsInvoking("TimeCounter"))
        {
            CancelInvoke("TimeCounter");
        }
        StartCoroutine("CloseAnima");
    }

    private IEnumerator CloseAnima()
    {
        StaticAnimation.AddClosePanelAnimation(mainContainer.gameObject, CloseCallBack);
        yield return new WaitForSeconds(1f);
        // After the 1 second close, state 0 is set and the setup panel's button is enabled again.
        panelState = 0;
        RaceSetupPanel racePanel = RaceSetupPanel.GetInstance;
        if (racePanel != null)
            racePanel.EnableBtnAtten(true);
    }

    private void CloseCallBack()
    {
        ScaleAnim scale = mainContainer.GetComponent<ScaleAnim>();
        if (scale != null)
            Destroy(scale);
        // Once the close animation ends the panel is made fully transparent and dropped to depth
        // 2.
        NGUIHelper.SetAlpha(transform.gameObject, 0);
        GetComponent<UIPanel>().depth = 2;
    }

    public void ShowMarkAndClose()
    {
        // Stops the clock and room polling before the mark sequence begins.
        if (IsInvoking("TimeCounter"))
        {
            CancelInvoke("TimeCounter");
        }
        if (IsInvoking("RequestUpdate"))
        {
            CancelInvoke("RequestUpdate");
        }
        if (IsInvoking("TimeCounter"))
        {
            CancelInvoke("TimeCounter");
        }
        StartCoroutine("ShowMarkAnima");
    }

    private IEnumerator ShowMarkAnima()
    {
        // Forces the count to full regardless of the last polled data.
        labelNum.text = "8/8";
        StaticAnimation.AddPoundPanelAnimation(objShowMark, 3f, 0.25f, new EventDelegate(ShowMarkAnimaCallBack));
        yield return new WaitForSeconds(0.1f);
        shakeCamera();
        yield return new WaitForSeconds(0.8f);
        objShowMark.SetActive(false);
        // ClosePanel runs after the mark has shown for 0.9 seconds; the setup and field screens
        // are hidden 0.8 seconds after that.
        ClosePanel();
        yield return new WaitForSeconds(0.8f);
        //********  关闭首界面以及场地选择界面  ***********//
        RaceSetupPanel raceSetupPanel = RaceSetupPanel.GetInstance;
        if (raceSetupPanel != null)
            raceSetupPanel.Hide();

        RaceSelectFieldPanel raceSelectPanel = RaceSelectFieldPanel.GetInstance;
        if (raceSelectPanel != null)
            raceSelectPanel.Hide();
        //*******  储存joiningData   ********//
        RaceRoomMgr.Instance.MemoryJoiningData();
        // The map container is only set up when no instance exists, using the joined room's id.
        RaceMapContainer RaceMapContainer = RaceMapContainer.GetInstance;
        if(RaceMapContainer == null)
        {
            RaceMapContainer.Instance.Init(RaceRoomMgr.Instance.joiningData.id, 0);
        }
        //*******  请求用户信息  ********//
        var pidList = RaceRoomMgr.Instance.joiningData.PidList;
        // Keeps each positive pid once, e.g. 5, 0, 5, 7 becomes 5, 7, so empty slots and repeats
        // are not queried.
        List<int> keyList = new List<int>();
        foreach (var item in pidList)
        {
            if(item > 0 && !keyList.Contains(item))
                keyList.Add(item);
        }
        Server.Send(NetProtocol.Server.queryPlayersInfo(keyList));
    }

    //震动
    private void shakeCamera()
    {
        float groggyTime = 0.4f;
        float times = 1.2f;
        float speed1 = 50;
        // Adds ScreenShake to the main camera if missing; the isshakeCamera check leaves a shake
        // already running untouched.
        ScreenShake shake = NGUITools.AddMissingComponent<ScreenShake>(Camera.main.gameObject);
        shake._cameraType = ScreenShake.MyCameraType.CAMERA2D;
        if (!shake.isshakeCamera)
        {
            shake.Init(groggyTime, 50, 10, times);
            shake._speed = speed1;
            shake.isshakeCamera = true;
        }
    }

    private void ShowMarkAnimaCallBack()
    {
        TweenScale tween = objShowMark.GetComponent<TweenScale>();
        if (tween != null)
            Destroy(tween);
    }

}
