/*
 * Runs the button bar shown over rolled or single cards after a card draw: back to the bag, go to
 * the card set scene, and auto-open all rolled cards. Awake finds the BagMain, SingleCard and
 * RolledCards objects in the scene and starts with the bar hidden and transparent; ShowButton
 * later fades it in. Back and card-set share one sequence: fade the bar out for 0.3 s, play the
 * disappear animation of whichever card view BagMain.state names, wait 1.2 s, then return to the
 * bag or load the CardSet scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//点击抽卡按钮后进入的UI面板
public class CardStage : MonoBehaviour
{
    private GameObject mButtons;
    private GameObject mBtnBack;
    private GameObject mBtnCardSet;
    private GameObject mButtonOneClick;

    /// <summary>
    /// True from the card-set button's click onward, since the click disables it.
    /// </summary>
    public bool BtnCardSetClicked { get { return !mBtnCardSet.GetComponent<UIButton>().isEnabled; } }

    private BagMain mBagMain;
    private SingleCard mSingleCard;
    private RolledCards mRolledCards;

    void Awake()
    {
        mButtons = transform.FindChild("Buttons").gameObject;
        mBtnBack = mButtons.transform.FindChild("BtnBack").gameObject;
        mBtnCardSet = mButtons.transform.FindChild("BtnCardSet").gameObject;
        mButtonOneClick = transform.FindChild("BtnOneClick").gameObject;

        mBagMain = FindObjectOfType<BagMain>();
        mSingleCard = FindObjectOfType<SingleCard>();
        mRolledCards = FindObjectOfType<RolledCards>();

        UIEventListener.Get(mBtnBack).onClick = OnButtonBackClicked;
        UIEventListener.Get(mBtnCardSet).onClick = OnButtonCardSetClicked;
        UIEventListener.Get(mButtonOneClick).onClick = OnButtonOneClickClicked;

        // Starts hidden: alpha 0 so the later fade-in begins from transparent, and inactive so the
        // buttons take no clicks.
        NGUIHelper.SetAlpha(mButtons, 0.0f);
        mButtons.SetActive(false);
		mButtonOneClick.SetActive(false);

    }

    void OnButtonBackClicked(GameObject go)
    {
        StartCoroutine(onButtonBackClicked());
    }

    IEnumerator onButtonBackClicked()
    {
        // Both the button state and its click handling are turned off, so a second tap cannot
        // restart the sequence during the 1.5 s of waits.
        mBtnBack.GetComponent<UIButton>().isEnabled = false;
        float buttonFadeTime = 0.3f;
        float cardFadeTime = 1.2f;
        NGUIHelper.EnableButtonClick(mBtnBack, false);
        NGUITools.AddMissingComponent<TweenColorAnim>(mButtons).PlayAlphaOnly(1.0f, 0.0f, buttonFadeTime, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), null);
        yield return new WaitForSeconds(buttonFadeTime);

        // In any other state no disappear animation plays, but the 1.2 s wait still runs.
        if (mBagMain.state == BagMain.State.RollCards)
        {
            mRolledCards.PlayDisapearAnim();
        }
        else if (mBagMain.state == BagMain.State.SingleCard)
        {
            mSingleCard.PlayDisapearAnim();
        }
        yield return new WaitForSeconds(cardFadeTime);
        returnToBagMain();
    }

    void returnToBagMain()
    {
        // Re-enables the back and one-click buttons so the stage works again the next time it is
        // shown.
        mBagMain.ReturnToBagContainer();
        mBtnBack.GetComponent<UIButton>().isEnabled = true;
        mButtonOneClick.GetComponent<UIButton>().isEnabled = true;
    }

    void OnButtonOneClickClicked(GameObject go)
    {
		if (BootcampMgr.Instance.CheckBlockById( 10048))
		{
			return;
		}
        // If the opened-card data is not ready the click does nothing more, and the one-click
        // button stays enabled.
        if ( !mBagMain.CheckOpenedCardsDataReady() )
        {
            return;
        }

        // Stays disabled until returnToBagMain re-enables it after a back sequence.
        mButtonOneClick.GetComponent<UIButton>().isEnabled = false;
        mRolledCards.AutoOpenCards();
    }

	void OnButtonCardSetClicked(GameObject go)
    {
        mBtnCardSet.GetComponent<UIButton>().isEnabled = false;
        // Without loaded data, only a request is sent and the button stays disabled; the fade-out
        // starts only through StartEnterCardSet.
        if (OpenedCardMgr.Instance.IsLoaded)
        {
            StartEnterCardSet();
        }
        else
        {
            Server.Send(NetProtocol.Server.getAllOpenedCards());
        }
    }
    public void StartEnterCardSet()
    {
        StartCoroutine(onButtonCardSetClicked());
    }

	IEnumerator onButtonCardSetClicked()
    {
        float buttonFadeTime = 0.3f;
        float cardFadeTime = 1.2f;

        NGUIHelper.EnableButtonClick(mBtnCardSet, false);
		NGUITools.AddMissingComponent<TweenColorAnim>(mButtons).PlayAlphaOnly(1.0f, 0.0f, buttonFadeTime, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), null);
        yield return new WaitForSeconds(buttonFadeTime);

        if (mBagMain.state == BagMain.State.RollCards)
        {
            mRolledCards.PlayDisapearAnim();
        }
        else if (mBagMain.state == BagMain.State.SingleCard)
        {
            mSingleCard.PlayDisapearAnim();
        }
        yield return new WaitForSeconds(cardFadeTime);
        fadeOutToCardSet();
    }

    void fadeOutToCardSet()
    {
        UIWindowManager.LoadScene("CardSet");
    }

    public void Hide()
    {
        // Returns early if Awake has not yet cached the buttons.
        if (mButtons == null)
        {
            return;
        }
        NGUIHelper.SetAlpha(mButtons, 0.0f);
        mButtons.SetActive(false);
        mButtonOneClick.SetActive(false);
    }

    /// <summary>
    /// Shows only the one-click button, fading it in over 0.3 s on a slowing curve; the rest of the
    /// bar is left as it is.
    /// </summary>
    public void ShowOneClickButton()
    {
        mButtonOneClick.SetActive(true);
        NGUITools.AddMissingComponent<TweenColorAnim>(mButtonOneClick).PlayAlphaOnly(0.0f, 1f, 0.3f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN), null);
    }

    public void ShowButton()
    {
        StartCoroutine(OnShowButton());
    }

    IEnumerator OnShowButton()
    {
        // The list belongs to BagMain and is cleared here, so each finished achievement is
        // announced once. Ids with no Achievement are skipped without a wait; e.g. three found ids
        // delay the bar by 1.5 s.
        List<int> list = mBagMain.FinishAchievementList;
		for (int i = 0; i < list.Count; i++) 
        {
			int achievementId = list[i];
            Achievement achievement = AchievementMgr.Instance.GetItemById(achievementId);
            if (achievement != null)
            {
				AchievementProcessPanel panel = AchievementProcessPanel.Instance;
				panel.ShowNotice(achievement);
				yield return new WaitForSeconds(0.5f);
            }
		}
        list.Clear();

        // The one-click button is hidden when the full bar appears; ShowOneClickButton turns it on
        // separately.
        mButtonOneClick.SetActive(false);
		mButtons.SetActive(true);
		NGUITools.AddMissingComponent<TweenColorAnim>(mButtons).PlayAlphaOnly(0.0f, 1f, 0.3f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN), null);
        // Bootcamp steps run only after the bar has started to fade in.
        BootcampStepMgr.Instance.ExecuteAll();
	}
}
