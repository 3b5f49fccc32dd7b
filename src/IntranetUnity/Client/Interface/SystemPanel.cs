/*
 * Runs the system drop-down menu. A toggle button opens or closes it with a scale animation, and
 * while it is open the panel depth is raised and a background collider is enabled. Awake hides the
 * gift-code and account buttons when they are not available, and shrinks the frame and grid to
 * match. Every button handler except the notice one closes the menu before opening its target.
 * Closing also finishes a pending bootcamp step, and opening lets bootcamp steps run once the
 * animation ends. OnEnable refreshes the email badge.
 */
using UnityEngine;

public class SystemPanel : MonoBehaviour {

    private GameObject bgClick;
    private GameObject menu;
    /// <summary>
    /// True while the menu is open. It drives the toggle and the background collider.
    /// </summary>
    private bool isActivate;

    private UIPanel mPanel;

	private void Awake () {
        mPanel = transform.GetComponent<UIPanel>();
        bgClick = transform.Find("BlackBackground").gameObject;
        menu = transform.Find("MainContainer/Menu").gameObject;
        // The menu starts closed, with the background collider off and the menu invisible.
        bgClick.collider2D.enabled = isActivate;
        NGUIHelper.SetAlpha(menu, 0f);
        UIEventListener.Get(transform.Find("MainContainer/ButtonSystem").gameObject).onClick = onButtonSyetemClick;
        
        // 生成列表
        UISprite frame = transform.Find("MainContainer/Menu").GetComponent<UISprite>();

        Vector3 fCenter = frame.transform.localPosition;
        Vector2 fSize = frame.localSize;

        UIGrid grid = transform.Find("MainContainer/Menu/Grid").GetComponent<UIGrid>();
        Vector3 gPos = grid.transform.localPosition;

        // Each hidden button removes a 60-unit row: the frame height shrinks by 60 and the grid
        // moves down by 60. For example, with both buttons hidden, a frame 300 high becomes 180.
        bool changed = false;

        // 礼包码
        if (Updater.newVersion != null && Updater.newVersion.Gift == 0)
        {
            transform.Find("MainContainer/Menu/Grid/ButtonPackage").gameObject.SetActive(false);
            fSize.y -= 60;
            gPos.y -= 60;
            changed = true;
        }

        bool exist = false;
        exist = PlatformBinding.IsExistEnterPlatform();
        if (!exist)
        {
            transform.Find("MainContainer/Menu/Grid/ButtonAccount").gameObject.SetActive(false);
            fSize.y -= 60;
            gPos.y -= 60;
            changed = true;
        }

        if (changed)
        {
            // Rebuilds the frame's rect from its local position and the reduced size.
            frame.SetRect(fCenter.x - fSize.x / 2, fCenter.y, fSize.x, fSize.y);
            grid.transform.localPosition = gPos;
        }
    }
    private void Start()
    {
        
    }
	public void onButtonSyetemClick(GameObject go)
    {
        if (isActivate)
        {
            CloseMenu();
        }
        else
        {
            OpenMenu();
        }
	}

    /*****************************
    * 打开菜单
    *****************************/
    public void OpenMenu()
    {
        isActivate = true;

        // Raises the panel's draw depth while the menu is open; CloseMenu sets it back to 0.
        mPanel.depth = 12;
        bgClick.collider2D.enabled = isActivate;

        ScaleAnim scaleAnim = NGUITools.AddMissingComponent<ScaleAnim>(menu);
        scaleAnim.minScale = 0f;
        scaleAnim.maxScale = 1.1f;
        scaleAnim.destScale = 1f;
        scaleAnim.time = 0.3f;
        scaleAnim.sclaeCurveType = GCurve.CurveType.POPUP_PANEL;
        scaleAnim.alphaCurveType = GCurve.CurveType.CONSTANT_ONE;
        scaleAnim.onAnimFinished = OnOpenMenuFinish ;
        scaleAnim.Play();
    }

    /*****************************
    * 关闭菜单
    *****************************/
    public void CloseMenu()
    {
		// 步骤阻塞检测
		foreach (BootcampStep step in BootcampStepMgr.Instance.Data)
		{
			if (!(step.Executed && step.Config.Execute.Target.Equals("BtnOpenBattleRulePanel")))
				continue ;
			step.Finish();
		}

        isActivate = false;

        mPanel.depth = 0;
        bgClick.collider2D.enabled = isActivate;

        ScaleAnim scaleAnim = NGUITools.AddMissingComponent<ScaleAnim>(menu);
        scaleAnim.minScale = 0f;
        scaleAnim.maxScale = 1.1f;
        scaleAnim.destScale = 0.01f;
        scaleAnim.time = 0.3f;
        scaleAnim.sclaeCurveType = GCurve.CurveType.SCALE_DOWN_PANEL;
        scaleAnim.alphaCurveType = GCurve.CurveType.SCALE_DOWN_ALPHA;
        scaleAnim.onAnimFinished = OnCloseMenuFinish ;
        scaleAnim.Play();
    }

	private void OnOpenMenuFinish()
	{
		// Bootcamp steps run only after the open animation has ended.
		BootcampStepMgr.Instance.ExecuteAll();
	}

	private void OnCloseMenuFinish()
	{
		// Setting alpha to 0 after the shrink keeps the closed menu invisible, matching its state
		// after Awake.
		NGUIHelper.SetAlpha(menu, 0f) ;
	}

	/************************
	* 设置面板
	***********************/
	public void onButtonSettingClick()
	{
        CloseMenu();

		SettingPanel settingPanel = GameObject.FindObjectOfType<SettingPanel>() ;
		// A SettingPanel is created only when none exists yet.
		if (settingPanel == null) settingPanel = SettingPanel.Create();
	}

	/************************
	* 规则面板
	***********************/
	public void onButtonRuleClick()
	{
        CloseMenu();

        BattleRuleContainer bcr = BattleRuleContainer.Instance ;
		bcr.UpdateView(GameConfig.DefineValue.battleRuleList);
	}

	/************************
	* 公告面板
	***********************/
	public void onButtonNoticeClick()
	{
        // Unlike the other handlers, this one leaves the menu open.
        WebNotice.ShowNotice(null) ;
	}

    /*********************
     * 打开邮件列表
     ********************/
	public void onButtonEmailClick()
	{
        CloseMenu();
        
        MainContainer mc = GetComponentInParent<MainContainer>() ;
        if (mc != null)
        {
            mc.FlexEmailContainer();
        }
	}
    
    public void onButtonAccountClick()
    {
        CloseMenu();
        PlatformBinding.EnterPlatform();
    }
    /*********************
     * 输入礼包码
     ********************/
    public void onButtonPackageClick()
    {
        CloseMenu();
        // The typed code goes to OnGiftPackageInputCommit, which sends the text to the server
        // unchanged.
        InputBox.Create(GameConfig.Prop.GetText(21101), OnGiftPackageInputCommit, GameConfig.Prop.GetText(15001));
    }
    private void OnGiftPackageInputCommit(string text)
    {
        Server.Send(NetProtocol.Server.useCode(text));
    }

    public void OnEnable()
    {
        UpdateNewEmail();
    }
    
    /// <summary>
    /// The badge shows when emails are loaded and at least one is unread or has a reward not yet
    /// taken; otherwise it is hidden.
    /// </summary>
    public void UpdateNewEmail()
    {
        UISprite new_sprite = transform.Find("MainContainer/Menu/Grid/ButtonEmail/New").GetComponent<UISprite>();

        EmailMgr mgr = EmailMgr.Instance;
        if (mgr.IsLoaded)
        {
            // 遍历邮件, 如果有未读邮件则显示new
            bool bFound = false;
            foreach (Email email in mgr.Data.Values)
            {
                if (!email.IsRead || (email.HasReward && !email.IsRewarded))
                {
                    bFound = true;
                    break;
                }
            }

            new_sprite.enabled = bFound;
        }
        else
        {
            new_sprite.enabled = false;
        }
    }
}
