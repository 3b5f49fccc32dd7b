/*
 * Drives the shop's main screen. It shows "new" badges for make-card and treasure entries, and it
 * runs a salesman speech bubble that reopens on a timer. OnEnable refreshes the badges and starts
 * the timer. Each cycle scales the bubble in with random text, waits 20 seconds, then scales it
 * out. Leaving the screen goes through Exit, which masks input, stops the bubble, and plays the
 * return tween of whichever list is open. Exit then runs a one-shot delegate that unmasks input
 * and another that loads the next scene.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class ProfitterMain : MonoBehaviour
{
    UIButton btnHome;

    public AudioClip goodsEnter;
    public AudioClip goodsLeave;
    public AudioClip buyGoods;

    GameObject salesmanTalkGo;
    GameObject salesmanTalkMain;
    UILabel salesmanTalkText;

    bool isSalesmanTalking;

    /// <summary>
    /// The setter also shows or hides the bubble through its alpha, and skips that step if the
    /// bubble object is missing.
    /// </summary>
    public bool IsSalesmaTalking {
        get { return isSalesmanTalking; }
        set {
            isSalesmanTalking = value;
            if(salesmanTalkGo)
            {
                if(isSalesmanTalking)
                {
                    NGUIHelper.SetAlpha(salesmanTalkGo, 1);
                }
                else
                {
                    NGUIHelper.SetAlpha(salesmanTalkGo, 0);
                }
            }
        }
    }

    ProfitterMakeCardList makeCardList;
    ProfitterTreasureList treasureList;

    UISprite spriteNewMakeCard;
    UISprite spriteNewTreasure;

    void Awake()
    {
        btnHome = transform.Find("BtnTopLeft").GetComponent<UIButton>();
        UIEventListener.Get (btnHome.gameObject).onClick = OnClickBtnTopLeft;

        salesmanTalkGo = transform.Find("SalesmanBubbleHint").gameObject;
        salesmanTalkMain = salesmanTalkGo.transform.Find("MainContainer").gameObject;
        salesmanTalkText = salesmanTalkMain.transform.Find("Message").GetComponent<UILabel>();

        makeCardList = transform.Find("MakeCardList").GetComponent<ProfitterMakeCardList>();
        treasureList = transform.Find("TreasureList").GetComponent<ProfitterTreasureList>();

        spriteNewMakeCard = transform.Find("MainMenu/ScrollView/Grid/Menu_Make_Card/New").GetComponent<UISprite>();
        spriteNewTreasure = transform.Find("MainMenu/ScrollView/Grid/Menu_Treasures/New").GetComponent<UISprite>();

        UIEventListener.Get (transform.Find ("MainMenu/ScrollView/Grid/Menu_Exchange").gameObject).onClick = OnClickBtnExchange;
    }

    void OnClickBtnExchange(GameObject go)
    {
		HintContainer.Create(GameConfig.Prop.GetText(21010));
    }

    void OnEnable()
    {
        UpdateView();

        StopSalesmanTalk();
        // First bubble after 1.5 seconds, then one every 25 seconds. A cycle is 0.3 seconds to
        // open, 20 seconds shown and 0.3 seconds to close, so it ends before the next one starts.
        InvokeRepeating("UpdateSalesmanTalkInvoke", 1.5f, 25f);
    }

    void UpdateNewMakeCard()
    {
        // The badge shows when make-card points are positive or any slot has enough pieces. For
        // example, chips {3, 12} against needs {10, 10} shows it because of the second slot.
        bool show = PlayerData.MakeCardPoint > 0;
        if (!show)
        {
            // Make card list
            List<int> makeCardList = PlayerData.MakeCardList;
            List<int> makeCardChipList = PlayerData.MakeCardChipList;
            GameConfig.PropMakeCard prop_makecard = GameConfig.Prop.propMakeCard;
            for (int i = 0; i < makeCardList.Count; ++i)
            {
				int makeId = makeCardList[i];
				GameConfig.MakeCardData the_makecard_data = prop_makecard.Get (makeId);
                if (makeCardChipList[i] >= the_makecard_data.NeedsPiece)
                {
                    show = true;
                    break;
                }
            }
        }
        spriteNewMakeCard.enabled = show;
    }

    void UpdateNewTreasure()
    {
        bool show = PlayerData.Lottery > 0;
        spriteNewTreasure.enabled = show;
    }

    public void UpdateView()
    {
        UpdateNewMakeCard();
        UpdateNewTreasure();
    }

    void Start()
    {

    }

    void Update()
    {
        
    }

    public void LoadRecharge()
    {
        // Any open make-card detail popup is hidden first so it does not remain over the exit
        // transition.
        ProfitterMakeCardContainer makecard = FindObjectOfType<ProfitterMakeCardContainer>();
        if (makecard != null)
        {
            makecard.Hide();
        }

        EventDelegate ed = new EventDelegate(OnLoadRecharge);
        // oneShot removes the delegate after it fires, so repeated exits do not stack scene loads
        // on the same tween.
        ed.oneShot = true;
		Exit(ed);
    }

    void OnLoadRecharge()
    {
        UIWindowManager.LoadScene("Recharge");
    }

    void OnClickBtnTopLeft(GameObject go)
    {
        EventDelegate ed = new EventDelegate(BackToMain);
        ed.oneShot = true;
        Exit(ed);
        // Exit has already stopped the bubble; this repeats it after the exit has started.
        StopSalesmanTalk();
    }

    void BackToMain()
    {
        UIWindowManager.LoadScene("Home");
    }

    void OnClickButtonEnterCardSet(GameObject button)
    {
        // A block by the bootcamp manager stops the click before the button is disabled.
        if (BootcampMgr.Instance.CheckBlockById(10002))
        {
            return;
        }
        // The button is disabled before any request so repeated clicks cannot send duplicate
        // requests or scene loads.
        button.GetComponent<UIButton>().isEnabled = false;
        if (OpenedCardMgr.Instance.IsLoaded)
        {
            UIWindowManager.LoadScene("CardSet");
        }
        else
        {
            Server.Send(NetProtocol.Server.getAllOpenedCards());
        }
    }

	public void UpdateSalesmanTalkInvoke()
	{
		OpenSalasmanTalk ();
	}

	public void StopSalesmanTalk()
	{
		IsSalesmaTalking = false;
		if(IsInvoking("UpdateSalesmanTalkInvoke"))
		{
			CancelInvoke("UpdateSalesmanTalkInvoke");
		}
		// Stopping by name works here because the coroutine is started with the same string name.
		StopCoroutine ("DelayCloseSalesmanTalk");
	}

	public void DelayStopSalesmanTalk()
	{
		if(IsInvoking("UpdateSalesmanTalkInvoke"))
		{
			CancelInvoke("UpdateSalesmanTalkInvoke");
		}
		StopCoroutine ("DelayCloseSalesmanTalk");
		// Unlike StopSalesmanTalk, this animates the bubble closed, and the flag is cleared when
		// the animation ends.
		CloseSalasmanTalk ();
	}


	public void OpenSalasmanTalk()
	{
		IsSalesmaTalking = true;
		bool canTalk = WhatTheSalesmanWillTalk ();
        // If no text was chosen, the repeating timer is cancelled, so no more bubbles appear until
        // OnEnable restarts it.
        if(!canTalk)
        {
            CancelInvoke("UpdateSalesmanTalkInvoke");
            return;
        }

		ScaleAnim scaleAnim = NGUITools.AddMissingComponent<ScaleAnim> (salesmanTalkMain);
		scaleAnim.minScale = 0.0f;
		scaleAnim.maxScale = 1.1f;
		scaleAnim.destScale = 1.0f;
		scaleAnim.time = 0.3f;
		scaleAnim.sclaeCurveType = GCurve.CurveType.POPUP_PANEL;
		scaleAnim.alphaCurveType = GCurve.CurveType.CONSTANT_ONE;
		scaleAnim.onAnimFinished = OpenSalasmanTalkFinish;
		scaleAnim.Play ();
	}

	public void OpenSalasmanTalkFinish()
	{
		// Started by name so StopSalesmanTalk and DelayStopSalesmanTalk can cancel the pending
		// close.
		StartCoroutine ("DelayCloseSalesmanTalk");
	}

	public IEnumerator DelayCloseSalesmanTalk()
	{
		yield return new WaitForSeconds(20f);

		CloseSalasmanTalk ();
	}

	public void CloseSalasmanTalk()
	{
		ScaleAnim scaleAnim = NGUITools.AddMissingComponent<ScaleAnim> (salesmanTalkMain);
		scaleAnim.minScale = 0.0f;
		scaleAnim.maxScale = 1.1f;
		scaleAnim.destScale = 0.01f;
		scaleAnim.time = 0.3f;
		scaleAnim.sclaeCurveType = GCurve.CurveType.SCALE_DOWN_PANEL;
		scaleAnim.alphaCurveType = GCurve.CurveType.SCALE_DOWN_ALPHA;
		scaleAnim.onAnimFinished = CloseSalasmanTalkFinish;
		scaleAnim.Play ();
	}

	public void CloseSalasmanTalkFinish()
	{
		IsSalesmaTalking = false;
	}

	public bool WhatTheSalesmanWillTalk()
	{
        string text = string.Empty;
		// The integer overload excludes the upper bound, so r is 0 to 4, and each value picks one
		// of five texts.
		int r = Random.Range (0, 5);
		if (r == 0) {
			text = GameConfig.Prop.GetText(13022);
		} else if (r == 1) {
			text = GameConfig.Prop.GetText(13023);
		} else if (r == 2) {
			text = GameConfig.Prop.GetText(13024);
		} else if (r == 3) {
			text = GameConfig.Prop.GetText(13025);
		}
		else if (r == 4) {
			text = GameConfig.Prop.GetText(13026);
		}
        else
        {
            text = string.Empty;
        }

        salesmanTalkText.text = text;
        return true;
    }

	public void Exit(EventDelegate onFinish)
	{
		NGUITools.PlaySound (goodsLeave);

		UIWindowManager windowManager = FindObjectOfType<UIWindowManager>();
		windowManager.ShowMask();

		StopSalesmanTalk();
        
		EventDelegate ed = new EventDelegate(OnExit);
		ed.oneShot = true;

		// A list placed at the local origin is taken to be the one on screen. Its return button's
		// tween carries the exit, with OnExit added before onFinish so the mask is hidden first.
		if (makeCardList.transform.localPosition.Equals(Vector3.zero))
		{
			Transform trans = makeCardList.transform.Find("BtnReturn");
			trans.GetComponent<UIPlayTween>().onFinished.Add(ed);
			trans.GetComponent<UIPlayTween>().onFinished.Add(onFinish);
			// Sending OnClick plays the tween as a real click would; DontRequireReceiver avoids an
			// error if no handler exists.
			trans.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
		else if (treasureList.transform.localPosition.Equals(Vector3.zero))
		{
			Transform trans = treasureList.transform.Find("BtnReturn");
			trans.GetComponent<UIPlayTween>().onFinished.Add(ed);
			trans.GetComponent<UIPlayTween>().onFinished.Add(onFinish);
			trans.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			// With no list open there is no tween to wait for, so both delegates run at once in
			// the same order.
			ed.Execute();
			onFinish.Execute();
		}
	}

	void OnExit()
	{
		UIWindowManager windowManager = FindObjectOfType<UIWindowManager>();
		windowManager.HideMask();
	}
}
