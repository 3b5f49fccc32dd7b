/*
 * Shows one friend row in the race invite list: portrait, name, online/battle state and a tick
 * box. UpdateView fills the row from FriendInfoMgr by pid and clears the tick. ToggleCheckChange
 * untick friends who are offline or in battle and shows a hint. GetCheck reports the pid of a
 * ticked row to the invite panel, or -1. Tapping the portrait requests that player's info from the
 * server.
 */
using UnityEngine;

public class RaceFriendItem : MonoBehaviour
{
    private UISprite spritePortrait;
    private UIButton btnPortrait;
    private UILabel labelName;
    private UILabel labelState;
    private UIToggle toggleCheck;
    private GameObject objFrame;

    private int pid;
    public int Pid { get { return pid; } }

    void Awake()
    {
        spritePortrait = transform.Find("Portrait").GetComponent<UISprite>();
        btnPortrait = transform.Find("Portrait").GetComponent<UIButton>();
        labelName = transform.Find("Name").GetComponent<UILabel>();
        labelState = transform.Find("State").GetComponent<UILabel>();
        toggleCheck = transform.Find("Check").GetComponent<UIToggle>();
        objFrame = transform.Find("Frame").gameObject;

        UIEventListener.Get(btnPortrait.gameObject).onClick = OnClickPortrait;
    }

    public void UpdateView(int pid)
    {
        // The pid is stored before the lookup, so GetCheck and the portrait click still use it
        // when the friend is missing from the cache.
        this.pid = pid;
        FriendInfo friendInfo = FriendInfoMgr.Instance.GetItemByPid(pid);
        if (friendInfo == null)
        {
            return;
        }
        spritePortrait.spriteName = friendInfo.PhotoPath;
        btnPortrait.normalSprite = friendInfo.PhotoPath;
        labelName.text = friendInfo.Name;
        // Rows are reused for different friends by the invite panel, so each refresh clears the
        // previous tick.
        toggleCheck.value = false;
        if (friendInfo.IsOnline)
        {
            if (friendInfo.IsBattle)
            {
                labelState.text = GameConfig.Prop.GetText(14119);
            }
            else
            {
                labelState.text = GameConfig.Prop.GetText(14117);
            }
            objFrame.SetActive(false);
        }
        else
        {
            labelState.text = GameConfig.Prop.GetText(14118);
            // The frame is shown only for offline friends.
            objFrame.SetActive(true);
        }
    }

    private void OnClickPortrait(GameObject go)
    {
        Server.Send(NetProtocol.Server.queryOtherInfo(pid));
    }

    public void ToggleCheckChange()
    {
        // Only ticking is checked; unticking needs no validation.
        if (toggleCheck.value)
        {
            FriendInfo friendInfo = FriendInfoMgr.Instance.GetItemByPid(pid);
            if (friendInfo == null)
            {
                // If the friend is missing from the cache, the tick is left as it is.
                return;
            }
            if (!friendInfo.IsOnline)
            {
                // An offline or battling friend is unticked at once with a hint, so GetCheck never
                // returns them.
                toggleCheck.value = false;
                HintContainer.Create(Localization.Get("Label_490"));
                return;
            }
            if (friendInfo.IsBattle)
            {
                toggleCheck.value = false;
                HintContainer.Create(GameConfig.Prop.GetText(11793, friendInfo.Name));
                return;
            }
        }
    }
    public int GetCheck()
    {
        if (toggleCheck.value)
        {
            return pid;
        }
        // -1 is filtered out by the invite panel, which keeps only values above 0.
        return -1;
    }
}
