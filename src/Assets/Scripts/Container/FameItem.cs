/*
 * Shows one fame owner's row: portrait, name, weekly and total points, queue size and online
 * state. Init stores the owner's Pid and the button callbacks, sets the queue button's sprite, and
 * then fills the row. UpdateView reads the fame record from FameMgr by that Pid and can be called
 * again later to refresh. Clicking the portrait asks the server for that player's info.
 */
using UnityEngine;

public class FameItem : MonoBehaviour
{
    UISprite spritePortrait;            //头像
    UISprite spriteBG;                  //背景
    UISprite spriteNameBG;              //名字背景
    UILabel labelName;                  //名字
    UILabel labelWeekScore;             //周分数
    UILabel labelTotalScore;            //总分数
    UILabel labelManNum;                //排队人数
    UIButton btnVideo;                  //回放按钮
    UIButton btnQueue;                  //排队按钮
    UISprite spriteQueue;               //排队按钮图片
    /// <summary>
    /// Callbacks that the caller supplies through Init; this class never calls them itself.
    /// </summary>
    UIEventListener.VoidDelegate btnVideoClick;     //回放按钮点击方法
    UIEventListener.VoidDelegate btnQueueClick;     //排队按钮点击方法
    int iPid;                           //Pid

    public int Pid
    {
        get { return iPid; }
    }

    void Awake() 
    {
        spritePortrait = transform.Find("Portrait").GetComponent<UISprite>();
        UIEventListener.Get(spritePortrait.gameObject).onClick = OnClickPortrait;
        spriteBG = transform.Find("Background").GetComponent<UISprite>();
        labelName = transform.Find("Name").GetComponent<UILabel>();
        spriteNameBG = labelName.transform.Find("bg").GetComponent<UISprite>();
        labelWeekScore = transform.Find("WeekScore").GetComponent<UILabel>();
        labelTotalScore = transform.Find("TotalScore").GetComponent<UILabel>();
        labelManNum = transform.Find("ManNum").GetComponent<UILabel>();
        btnVideo = transform.Find("BtnVideo").GetComponent<UIButton>();
        btnQueue = transform.Find("BtnQueue").GetComponent<UIButton>();
        spriteQueue = transform.Find("BtnQueue").GetComponent<UISprite>();
    }

    /// <summary>
    /// A null callback does not clear the button's listener, so a reused row keeps the handler it
    /// had before.
    /// </summary>
    public void Init(int pid, UIEventListener.VoidDelegate btnV = null, UIEventListener.VoidDelegate btnQ = null)
    {
        iPid = pid;             //记录Pid
        btnVideoClick = btnV;   //记录回放按钮点击方法
        btnQueueClick = btnQ;   //记录排队按钮点击方法
        if (btnVideoClick != null)
        {
            UIEventListener.Get(btnVideo.gameObject).onClick = btnVideoClick;
        }
        if (btnQueueClick != null)
        {
            UIEventListener.Get(btnQueue.gameObject).onClick = btnQueueClick;
        }
        // This checks the local player, not this row, so while the local player owns a fame, every
        // row shows the queue icon.
        if (FameMgr.Instance.PlayerIsFame(PlayerData.Pid))                       //如果玩家是沙场主
        {
            spriteQueue.spriteName = "icon_fame_queue";                          //设置排队按钮为排队按钮
            btnQueue.normalSprite = "icon_fame_queue";
        }
        else if (FameMgr.Instance.CheckIsSingInOneFame(iPid, PlayerData.Pid))    //如果该Pid玩家已经在玩家Pid的队伍中排队
        {
            spriteQueue.spriteName = "icon_fame_queue";                          //设置排队按钮为排队按钮
            btnQueue.normalSprite = "icon_fame_queue";
        }
        else
        {
            spriteQueue.spriteName = "button_challenge";                         //设置排队按钮为挑战按钮
            btnQueue.normalSprite = "button_challenge";
        }

        UpdateView();
    }

    public void UpdateView()
    {
        // If no record is found, the row keeps the values it showed before.
        Fame fame = FameMgr.Instance.GetOneFameByPid(iPid);      //根据Pid找该沙场队列中对应的记录
        if (fame != null)
        {
            spritePortrait.spriteName = fame.PhotoPath;
            spritePortrait.transform.GetComponent<UIButton>().normalSprite = fame.PhotoPath;   //设置头像
            labelName.text = fame.name;                          //设置名字
            labelWeekScore.text = fame.pointWeek.ToString();     //设置本周积分
            labelTotalScore.text = fame.pointTotal.ToString();   //设置总积分
            labelManNum.text = string.Format(Localization.Get("Label_473"), fame.queueNum);  //格式化排队人数
            // Only 1 counts as online; any other value greys the row.
            ShowFameOnline(fame.online == 1);    //显示该玩家是否在线，在线高亮，否则灰
        }
    }

    void ShowFameOnline(bool isOnline)
    {
        if (isOnline)
        {
            spritePortrait.color = Color.white;
            // The button's defaultColor is set too, so its hover and press tint returns to this
            // colour rather than white.
            spritePortrait.transform.GetComponent<UIButton>().defaultColor = Color.white;
            spriteBG.color = Color.white;
            spriteNameBG.color = Color.white;
        }
        else
        {
            spritePortrait.color = Color.grey;
            spritePortrait.transform.GetComponent<UIButton>().defaultColor = Color.grey;
            spriteBG.color = Color.grey;
            spriteNameBG.color = Color.grey;
        }
    }

    void OnClickPortrait(GameObject go)
    {
        // A Pid of 0 or below sends nothing.
        if (iPid > 0)                       //请求查看玩家信息
        {
            Server.Send(NetProtocol.Server.queryOtherInfo(iPid));
        }
    }
}
