/*
 * Runs the card-set scene. It forwards the two top buttons to CardSetPanel and drives the
 * top-right button's play tweens and Round marker from CardBookPanel.CheckToFold. It reports scene
 * entry and exit to the bootcamp managers and handles the return to the Home scene. The sign of
 * CheckToFold decides whether to fold the book, run bootcamp steps or wait on a tween.
 */
using UnityEngine;

public class CardSetMain : MonoBehaviour
{
	private CardSetPanel mSetPanel;
    private CardBookPanel mBookPanel;
    public UIButton mButtonTopLeft;
    public UIButton mButtonTopRight;

	private bool mStarted;

    private void Awake()
    {
		mSetPanel = FindObjectOfType<CardSetPanel>();
        mBookPanel = FindObjectOfType<CardBookPanel>();

        UIEventListener.Get (mButtonTopLeft.gameObject).onClick = OnClickTopLeftButton;
        UIEventListener.Get (mButtonTopRight.gameObject).onClick = OnClickTopRightButton;
    }

	/// <summary>
	/// Unity calls OnEnable before Start on the first activation, so mStarted keeps OnEnable from
	/// running Init then. Init runs once here and again on every later re-enable.
	/// </summary>
	private void Start()
	{
		Init ();
		mStarted = true;
	}

	private void Init()
    {
        BootcampMgr.Instance.OnSceneEnter();
        BootcampStepMgr.Instance.OnSceneLoaded();
        FindObjectOfType<BGMusic>().PlayMusic(BGMusic.MusicIndex.CardSet, true, false);
    }

	private void OnEnable()
	{
		if (mStarted)
		{
			Init ();
		}
	}

    void OnDestroy()
    {
        BootcampMgr cBootcampMgr = BootcampMgr.Instance;
        cBootcampMgr.OnSceneLeave();
    }

    void OnDisable()
    {
        BootcampMgr cBootcampMgr = BootcampMgr.Instance;
        cBootcampMgr.OnSceneLeave();
    }

    public void OnClickTopRightButton(GameObject button)
	{
        mSetPanel.OnClickTopRightButton(button);
        if (mBookPanel.CheckToFold() < 0)
        {
            mBookPanel.Fold();
        }
	}
	
    public void OnClickTopLeftButton(GameObject button)
    {
        mSetPanel.OnClickTopLeftButton(button);
    }

    /// <summary>
    /// Runs when a fold tween ends. A negative CheckToFold folds again, a positive one runs all
    /// queued bootcamp steps, and zero does neither. The Round marker is refreshed in every case.
    /// </summary>
    public void OnFinishFoldTween()
    {
        int result = mBookPanel.CheckToFold();
        if (result < 0)
        {
            mBookPanel.Fold();
        }
        else if (result > 0)
        {
            BootcampStepMgr.Instance.ExecuteAll();
        }
        CheckBtnShowCardSetListStatus();
    }

    public void EnablePlayerTween(bool value)
    {
        UIPlayTween[] playtweens = mButtonTopRight.GetComponents<UIPlayTween>();
        foreach (var tween in playtweens)
        {
            tween.enabled = value;
        }
    }

    public void PlayTween(bool direction)
    {
        UIPlayTween[] playtweens = mButtonTopRight.GetComponents<UIPlayTween>();
        foreach (var tween in playtweens)
        {
            tween.Play(direction);
        }
    }

	/// <summary>
	/// Round is shown only when no card set is both non-empty and within cost, and CheckToFold is
	/// not positive. Before card sets are loaded, the marker is left as it is.
	/// </summary>
	public void CheckBtnShowCardSetListStatus()
	{
		if (!CardSetMgr.Instance.IsLoaded)
		{
			return;
		}

        Transform round = mButtonTopRight.transform.Find("Round");
		bool result = true;
		foreach (CardSet cSet in CardSetMgr.Instance.Data.Values) {
			if(!cSet.IsEmpty() && !cSet.IsCostLack())
			{
				result = false;
			}
		}
        if (mBookPanel.CheckToFold() > 0)
        {
            result = false;
        }
        round.gameObject.SetActive(result);
	}

    /// <summary>
    /// A mask blocks input and OnBackToMain runs once when a tween ends. With CheckToFold positive,
    /// or zero while the set panel's TweenPosition runs forward, the button tweens play in reverse
    /// and the callback waits on the first UIPlayTween. With zero and a reverse-running tween, it
    /// waits on that tween without starting anything. Otherwise, including a negative check or a
    /// stopped tween, the scene changes at once.
    /// </summary>
    public void BackToMain()
    {
        TweenPosition tween = mSetPanel.GetComponent<TweenPosition>();
        int check = mBookPanel.CheckToFold();
        bool checkForward = check == 0 && tween.amountPerDelta > 0;
        bool checkReverse = check == 0 && tween.amountPerDelta < 0;
        if (check > 0 || checkForward)
        {
            UIWindowManager uiwm = FindObjectOfType<UIWindowManager>();
            uiwm.ShowMask();
            var ed = new EventDelegate(OnBackToMain);
            ed.oneShot = true;

            UIPlayTween playTween = mButtonTopRight.GetComponent<UIPlayTween>();
            EventDelegate.Add(playTween.onFinished, ed);
            PlayTween(false);
        }
        else if (checkReverse)
        {
            UIWindowManager uiwm = FindObjectOfType<UIWindowManager>();
            uiwm.ShowMask();
            var ed = new EventDelegate(OnBackToMain);
            ed.oneShot = true;
            EventDelegate.Add(tween.onFinished, ed);
        }
        else
        {
            OnBackToMain();
        }
    }

    private void OnBackToMain()
    {
        UIWindowManager uiwm = FindObjectOfType<UIWindowManager>();
        uiwm.HideMask();
        UIWindowManager.LoadScene("Home", null);
        FindObjectOfType<BGMusic>().PlayMusic(BGMusic.MusicIndex.Main, true, false);
    }
}
