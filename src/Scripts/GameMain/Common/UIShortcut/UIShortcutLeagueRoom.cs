/*
 * One row in the league room list, bound to a room by the serial number set in Init and looked up
 * in LeagueRoomMgr on every refresh or click. ProcUpdateView fills the title, code, start time,
 * taken slots, cost, reward and sponsor countries. It sets the state sprite and button alphas from
 * whether sign-up is open and whether the local player has joined. IsValid fails once the manager
 * no longer has the room, and ProcInvalid then removes the row from its container. Both buttons
 * share one click handler, which cancels or signs up depending on the player's current state.
 */
using UnityEngine;
using FootBallAppGame;

public class UIShortcutLeagueRoom : UIShortcut
{
    //UI
    private UILabel labelTitle;
    private UILabel labelSponsor;//赞助单位
    private UILabel labelCode;
    private UILabel labelStartTime;
    private UILabel labelQuota;
    private GoodsPrice signUpCost;//报名费
    private UISprite spriteState;
    private UIButton btnSignUp;//报名按钮
    private UIButton btnCancelSignUp;//取消按钮
    private MoneyReward rewardCoin;
    private UISprite spriteBg;//背景

    /// <summary>
    /// Only the serial is stored, not the room, so each read sees the manager's current data.
    /// </summary>
    private int mSn;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void ProcUpdateView()
    {
        LeagueRoomMgr manager = LeagueRoomMgr.Instance;
        LeagueRoom room = manager.GetRoomBySn(mSn);
        if (room == null)
        {
            return;
        }

        int pid = PlayerData.Pid;

        labelTitle.text = room.title;
        labelCode.text = room.id.ToString();
        // The start is a timestamp, shown in 24-hour HH:mm form.
        System.DateTime mT = GalaxyUtility.SysUtility.TimeStampToDateTime(room.start);
        labelStartTime.text = mT.ToString("HH:mm");

        int max = LeagueRoom.MaxMemberCount;
        int quota = room.Quota();
        // Quota is the number of free slots, so the label shows taken over maximum: with a maximum
        // of 16 and 4 free it reads 12/16.
        labelQuota.text = string.Format("{0}/{1}", max - quota, max);

        signUpCost.UpdateView(0, room.pay);
        // Rooms open for sign-up or already finished use one frame; rooms in progress use the
        // other.
        spriteBg.spriteName = (room.CanSignin() || room.IsOver()) ? "item_frame5" : "item_frame6";
        if (room.CanSignin())
        {
            spriteState.enabled = false;
            bool b = room.IsSignInByPid(pid);
            // The buttons are hidden through alpha, not deactivated. While sign-up is open exactly
            // one of them is visible: cancel if the player has already joined, sign up otherwise.
            NGUIHelper.SetAlpha(btnSignUp.gameObject, b ? 0.0f : 1.0f);
            NGUIHelper.SetAlpha(btnCancelSignUp.gameObject, b ? 1.0f : 0.0f);
        }
        else
        {
            spriteState.enabled = true;
            spriteState.spriteName = room.IsOver() ? "title_finished" : "title_fighting";
            NGUIHelper.SetAlpha(btnSignUp.gameObject, 0.0f);
            NGUIHelper.SetAlpha(btnCancelSignUp.gameObject, 0.0f);
        }

        rewardCoin.UpdateView(0, room.reward);
        // A country value of 1111 gives no sponsor text. Otherwise the names of countries 1 to 4
        // that CheckCountry accepts are joined with no separator and passed into text 11521.
        if (room.country == 1111)
        {
            labelSponsor.text = string.Empty;
        }
        else
        {
            string v_substring = string.Empty;
            for (int i = 1; i < 5; i++)
            {
                if (room.CheckCountry(i))
                {
                    v_substring = string.Format("{0}{1}", v_substring, GameConfig.Prop.stringTable.CountryName[i]);
                }
            }

            labelSponsor.text = GameConfig.Prop.GetText(11521, v_substring);
        }
    }

    public override bool IsValid()
    {
        LeagueRoomMgr manager = LeagueRoomMgr.Instance;
        LeagueRoom room = manager.GetRoomBySn(mSn);
        if (room == null)
        {
            return false;
        }
        return true;
    }

    public override void ProcInvalid()
    {
        mContainer.DestroyShortcut(this);
    }

    public int Sn
    {
        get
        {
            return mSn;
        }
    }
    void Awake()
    {
        labelTitle = transform.Find("Title").GetComponent<UILabel>();
        labelSponsor = transform.Find("Sponsor").GetComponent<UILabel>();
        labelCode = transform.Find("Code").GetComponent<UILabel>();
        labelStartTime = transform.Find("StartTime").GetComponent<UILabel>();
        labelQuota = transform.Find("Quota").GetComponent<UILabel>();
        signUpCost = transform.Find("Goods_Price").GetComponent<GoodsPrice>();
        spriteState = transform.Find("State").GetComponent<UISprite>();
        btnSignUp = transform.Find("ButtonSignin").GetComponent<UIButton>();
        btnCancelSignUp = transform.Find("ButtonCancelSignin").GetComponent<UIButton>();
        rewardCoin = transform.Find("Money_Reward").GetComponent<MoneyReward>();
        spriteBg = transform.Find("Background").GetComponent<UISprite>();

        // Both buttons call the same handler, which chooses cancel or sign-up from the player's
        // current sign-in state.
        UIEventListener.Get(btnSignUp.gameObject).onClick = OnClickButtonSignup;
        UIEventListener.Get(btnCancelSignUp.gameObject).onClick = OnClickButtonSignup;
    }

    public void Init(int sn)
    {
        mSn = sn;
    }

    void OnClickButtonSignup(GameObject go)
    {
        LeagueRoomMgr manager = LeagueRoomMgr.Instance;
        LeagueRoom room = manager.GetRoomBySn(mSn);
        if (room == null)
        {
            return;
        }
        int pid = PlayerData.Pid;
        if (room.IsSignInByPid(pid))
        {
            // Cancelling is refused once sign-up has closed; otherwise a confirm box sends
            // roomCancel for this serial.
            if (!room.CanSignin())
            {
                HintContainer.Create(GameConfig.Prop.GetText(11718));
                return;
            }
            //取消报名
            ConfirmBox.Create(GameConfig.Prop.GetText(11509), (() => { Server.Send(NetProtocol.Server.roomCancel(mSn)); }), null, GameConfig.Prop.GetText(11525), GameConfig.Prop.GetText(11526));
        }
        else
        {
            // The checks run in this order: fame sign-in, another room at the same start time,
            // sign-up still open, free slots, enough coins. The first one that fails shows its
            // hint and stops.
            if (FameMgr.Instance.CheckIsSignIn(PlayerData.Pid))
            {
                HintContainer.Create(GameConfig.Prop.GetText(11606));
                return;
            }
            LeagueRoom mRoom = LeagueRoomMgr.Instance.CheckRoomTimeByPid(pid, room.start);
            if (mRoom != null)
            {
                HintContainer.Create(GameConfig.Prop.GetText(11706));
                return;
            }

            if (!room.CanSignin())
            {
                HintContainer.Create(GameConfig.Prop.GetText(11717));
                return;
            }

            //报名人数用满
            if (room.Quota() <= 0)
            {
                HintContainer.Create(GameConfig.Prop.GetText(11702));
                return;
            }
            if (room.pay > PlayerData.Coin)
            {
                HintContainer.Create(GameConfig.Prop.GetText(11704));
                return;
            }

            // A LeagueMain must exist in the scene; it performs the actual sign-up for this
            // serial.
            LeagueMain main = FindObjectOfType<LeagueMain>();
            main.SigninRoom(mSn);
        }
    }

    /// <summary>
    /// 没用的函数
    /// </summary>
    /// <param name="go"></param>
    void OnClickButtonMark(GameObject go)
    {
        LeagueRoomMgr manager = LeagueRoomMgr.Instance;
        // Unmarking waits for confirmation while marking happens at once; either way the row
        // refreshes only if the manager reports success.
        if (manager.IsMarked(mSn))
        {
            ConfirmBox.Create(GameConfig.Prop.GetText(11741), (() => { if (manager.UnmarkRoom(mSn)) { UpdateView(); } }), null, null, null);
        }
        else
        {
            if (manager.MarkRoom(mSn))
            {
                UpdateView();
            }
        }
    }
}
