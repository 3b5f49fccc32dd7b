/*
 * Shows the local player's pending fame challenge and lets them refuse or accept it. Awake finds
 * the child widgets by fixed paths and wires both buttons. UpdateView refills the widgets from
 * FameMgr's opponent record for the player's Pid. Refusing checks the weekly points and then sends
 * a request to the server. Accepting only asks FameMain to open the accept select panel, where the
 * team is chosen.
 */
using UnityEngine;

public class FameAcceptPanel : MonoBehaviour
{
    UISprite spritePortrait;            //图标
    UILabel labelName;                  //名字
    UILabel labelTips;				    //提示
    UIGrid gridBtn;
    UIButton btnRefuse;                 //拒绝按钮
    UIButton btnAccept;                 //接受按钮
    FameMain fameMain;

    void Awake()
    {
        spritePortrait = transform.Find("MainContainer/Portrait").GetComponent<UISprite>();
        labelName = transform.Find("MainContainer/Name").GetComponent<UILabel>();
        labelTips = transform.Find("MainContainer/Tips").GetComponent<UILabel>();
        gridBtn = transform.Find("MainContainer/BtnGrid").GetComponent<UIGrid>();
        btnRefuse = gridBtn.transform.Find("ButtonRefuse").GetComponent<UIButton>();
        btnAccept = gridBtn.transform.Find("ButtonAccept").GetComponent<UIButton>();
        // May be null if no FameMain is in the scene; accepting then does nothing.
        fameMain = GameObject.FindObjectOfType<FameMain>();
        
        UIEventListener.Get(btnRefuse.gameObject).onClick = OnClickBtnRefuse;
        UIEventListener.Get(btnAccept.gameObject).onClick = OnClickBtnAccept;
    }

    public void UpdateView()
    {
        FameQueue fameQueue = FameMgr.Instance.FindOpponent(PlayerData.Pid);
        // With no opponent record, every widget keeps what it showed before.
        if (fameQueue != null)
        {
            spritePortrait.spriteName = fameQueue.PhotoPath;        //头像
            labelName.text = fameQueue.name;                        //名字            
            // A place other than 0 or 1 leaves the previous tip text in place.
            if (fameQueue.place == 0)       //你是沙场主
            {
                labelTips.text = Localization.Get("Label_465");
            }
            else if (fameQueue.place == 1)  //你是挑战者
            {
                labelTips.text = Localization.Get("Label_466");
            }
            // The refuse button is hidden for challengers, so the grid must be repositioned below
            // to close the gap.
            btnRefuse.gameObject.SetActive(fameQueue.place == 0);           //只有沙场主可以拒绝
            if (btnRefuse.gameObject.activeSelf)
	        {
                btnRefuse.isEnabled = true;
	        }
            btnAccept.isEnabled = true;         //玩家可以接受挑战

            gridBtn.repositionNow = true;       //排列按钮组
        }
    }

    void OnClickBtnRefuse(GameObject go)        //拒绝按钮点击方法
    {
        // Looked up again at click time, so the reject goes to whoever is the opponent now, not
        // whoever UpdateView last showed.
        FameQueue fameQueue = FameMgr.Instance.FindOpponent(PlayerData.Pid);  //本地搜索玩家记录
        if (fameQueue == null)
        {
            return;
        }
        if (PlayerData.FamousPointWeek <= 0)     //玩家沙场积分小于等于0，不可拒绝
        {
            HintContainer.Create(Localization.Get("Label_479"));  //弹出提示：只有获得积分才可拒绝比赛！
            return;
        }
        // Turned off before sending so a second click cannot send a second reject; UpdateView
        // turns it back on.
        btnRefuse.isEnabled = false;
        Server.Send(NetProtocol.Server.famousReject(fameQueue.pid));  //发送请求，拒绝某玩家沙场挑战
    }

    void OnClickBtnAccept(GameObject go)        //接受按钮点击方法
    {
        if (fameMain != null)
        {
            fameMain.OpenFameAcceptSelectPanel(true);   //打开接受选择界面，允许布阵
        }
    }
}
