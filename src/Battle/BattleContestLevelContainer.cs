/*
 * Shows the post-battle contest rank popup and animates the point bar step by step, from the rank
 * held before the battle to the current one. The Instance getter reuses or instantiates the popup.
 * Init loads the starting level and point and hooks OnPopup to the popup-scale animation. OnPopup
 * sets the tip text and then starts UpdateView, a coroutine that redraws the bar, moves
 * mLevel/mPoint one point or one level toward the player's current values, and restarts itself
 * until GetDirection reports no difference. Hide only raises a flag; Update performs the close
 * animation and destruction once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleContestLevelContainer : MonoBehaviour
{
    public AudioClip openSound;
    public AudioClip closeSound;
    public UIAtlas atlas;
    /// <summary>
    /// Read by OnPopup: when above zero and a lost battle left the rank unchanged, the lock sprite
    /// and its checkmark animation are shown.
    /// </summary>
    public static int contest;

    protected bool invalid = false;
    protected bool destroyed = false;

    /// <summary>
    /// Returns the live popup, or builds a new one when none exists or the one found is already
    /// closing. A reused popup is un-hidden and its jade animation prefab is cleared, so the next
    /// run starts without add/remove effects.
    /// </summary>
    public static BattleContestLevelContainer Instance
    {
        get
        {
            BattleContestLevelContainer instance = FindObjectOfType<BattleContestLevelContainer>();
            if (instance == null || instance.destroyed) instance = Create();
            else
            {
                instance.invalid = false;
                instance.prefab = null;
            }
            return instance;
        }
    }

    private static BattleContestLevelContainer Create()
    {
        UIRoot topRoot = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Battle/Battle_Contest_Level_Container");
        GameObject go = NGUITools.AddChild(topRoot.gameObject, prefab);
        return go.GetComponent<BattleContestLevelContainer>();
    }

    public void Hide()
    {
        // Deferred close: Update acts on the flag on a later frame, so calling Hide repeatedly is
        // harmless.
        invalid = true;
    }

    private Transform transMain;
    private UIGrid levelUpGrid;
    private UISprite spriteFront;
    private UISprite spriteBack;
    private UILabel labelTitle;
    private UILabel labelTips;
    private UISprite spriteLock;

    private int mLevel;
    private int mPoint;

    private void Awake()
    {
        transMain = transform.Find("MainContainer");
        levelUpGrid = transMain.Find("Grid").GetComponent<UIGrid>();
        spriteFront = transMain.Find("Icon/Front").GetComponent<UISprite>();
        spriteBack = transMain.Find("Icon/Back").GetComponent<UISprite>();
        labelTitle = transMain.Find("Title").GetComponent<UILabel>();
        labelTips = transMain.Find("Tips").GetComponent<UILabel>();
        spriteLock = transMain.Find("Lock").GetComponent<UISprite>();
        spriteContinue = transMain.Find("ClickToContinue").GetComponent<UILabel>();

        prefabPoint = Resources.Load<GameObject>("Prefabs/UI/PVE/Contest_Point");
        prefabJadeAdd = Resources.Load<GameObject>("Prefabs/UI/PVE/JadeAdd");
        prefabJadeDel = Resources.Load<GameObject>("Prefabs/UI/PVE/JadeDel");
    }

    public void Init()
    {
        // Starts from the rank held before the battle. The front icon shows that level and the
        // back icon shows the current level, so flipping the icon reveals the new rank.
        int level = PlayerData.BeforeBattleContestLevel;
        int point = PlayerData.BeforeBattleContestPoint;
        GameConfig.ContestData cd = GameConfig.Prop.propContest.Get(level);
        GameConfig.ContestData cd2 = GameConfig.Prop.propContest.Get(PlayerData.ContestLevel);

        spriteFront.spriteName = cd.Art;
        spriteFront.MakePixelPerfect();

        spriteBack.spriteName = cd2.Art;
        spriteBack.MakePixelPerfect();

        mLevel = level;
        mPoint = point;

        // OnPopup, and through it the whole bar animation, runs only when the PopupScale reports
        // the popup finished, so Init must be called before that happens.
        transMain.GetComponent<PopupScale>().onPopup = OnPopup;
    }

    private void Start()
    {
        NGUITools.PlaySound(openSound);
    }

    private void Update()
    {
        if (invalid && !destroyed)
        {
            // destroyed stops this from running twice, and it makes the Instance getter create a
            // fresh popup instead of returning this dying one.
            PopupScale.ScaleDownAndDestory(transMain.gameObject, gameObject);
            NGUITools.PlaySound(closeSound);
            destroyed = true;
        }
    }

    private int GetDirection()
    {
        // Folds level and point into one comparable number, assuming points stay below 1000. Level
        // 2 point 3 gives 2003 and level 3 point 0 gives 3000, so d = 997 and the result is 1
        // (moving up).
        int a = mLevel * 1000 + mPoint;
        int b = PlayerData.ContestLevel * 1000 + PlayerData.ContestPoint;
        int d = b - a;
        if (d == 0) return 0;
        if (d < 0) return -1;
        return 1;
    }

	private int GetGainPoint()
	{
		// Counts across at most one level boundary: going from level 2 point 3 (LevelUp 5) to
		// level 3 point 1 gives 1 + 5 - 3 = 3 points.
		if (PlayerData.ContestLevel > mLevel) return PlayerData.ContestPoint + GameConfig.Prop.propContest.Get(mLevel).LevelUp - mPoint;
		else return PlayerData.ContestPoint - mPoint;
	}

    private void OnPopup()
    {
		int direction = GetDirection();

        // No net change: on a loss the tip may show the lock text, and the later ContestLevelLock
        // check overrides it when both apply.
        if (direction == 0)
        {
            if (Battle.Instance.result < 0)
            {
                if (contest > 0)
                {
                    labelTips.text = GameConfig.Prop.GetText(11003);
                    spriteLock.gameObject.SetActive(true);
                    spriteLock.GetComponent<Animation>().Play("Checkmark");
                }
				if (PlayerData.ContestLevelLock < 0)
				{
					labelTips.text = GameConfig.Prop.GetText(11002);
				}
            }
			else if (PlayerData.ContestWin >= 3)
			{
            	labelTips.text = GameConfig.Prop.GetText(11007);
			}
        }
        else
        {
            labelTips.text = string.Empty;

			// Moving up: the fire effect marks a level gain, and a gain of more than one point
			// shows the text formatted with the win count.
			if (direction > 0)
			{
	            if (PlayerData.ContestLevel > mLevel)
	            {
	                Transform transFire = transMain.Find("Animations/Fire");
	                transFire.gameObject.SetActive(true);
	            }
				int gainPoint = GetGainPoint();
				if (gainPoint > 1) labelTips.text = GameConfig.Prop.GetText(11008, PlayerData.ContestWin);
            	else
            	{
            		if (PlayerData.ContestWin >= 3) labelTips.text = GameConfig.Prop.GetText(11007);
            	}
			}
        }

        StartCoroutine(UpdateView());
    }

    private System.Collections.IEnumerator UpdateView()
    {
        // Each call draws one frame of progress for the current mLevel/mPoint. The tail of the
        // method advances them by one step and starts a new run of this coroutine, so the bar
        // walks toward the player's current values.
        GameConfig.ContestData prop = GameConfig.Prop.propContest.Get(mLevel);

        int total = prop.LevelUp;
        int point = mPoint;

        List<Transform> childList = levelUpGrid.GetChildList();
        int childCount = childList.Count;

        int smokePoint = 0;
        int diff = GetDirection();
        // While rising, empty slots up to the target get smoke: the whole bar if the level will
        // increase, otherwise slots up to the current point.
        if (diff > 0)
        {
            if (PlayerData.ContestLevel > mLevel) smokePoint = total;
            else smokePoint = PlayerData.ContestPoint;
        }

        for (int i = 0; i < total; i++)
        {
            // Slots below point are filled; for example, total 5 and point 3 fill slots 0-2 and
            // leave slots 3-4 empty.
            bool isEmpty = i >= point;
            bool showSmoke = isEmpty && i < smokePoint;
            if (i >= childCount)
            {
                GameObject go = NGUITools.AddChild(levelUpGrid.gameObject, prefabPoint);
				ContestPoint contestPoint = go.GetComponent<ContestPoint>();
				contestPoint.UpdateView(isEmpty);
				contestPoint.SetSmokeVisible(showSmoke);
            }
            else
            {
                ContestPoint contestPoint = childList[i].GetComponent<ContestPoint>();
				contestPoint.SetSmokeVisible(showSmoke);

                if (contestPoint.IsEmpty != isEmpty)
                {
					// Only a slot whose change matches the direction is animated: the add effect
					// when it fills, the remove effect when it empties. prefab is null on the
					// first pass, so the initial layout changes without effects. Each animated
					// slot holds the loop for 0.5 s.
					if (prefab != null && ((prefab.Equals(prefabJadeAdd) && !isEmpty) || (prefab.Equals(prefabJadeDel) && isEmpty)))
					{
			            GameObject ani = NGUITools.AddChild(contestPoint.gameObject, prefab);
			            ani.GetComponent<UIWidget>().depth = NGUITools.CalculateNextDepth(contestPoint.gameObject);

						yield return new WaitForSeconds(0.5f);
						NGUITools.Destroy(ani);
					}

					contestPoint.UpdateView(isEmpty);
				}
            }
        }
        // Slots left over from a level with a larger LevelUp are removed, walking backwards from
        // the end.
        for (int i = childCount - 1; i >= total; i--)
        {
            NGUITools.Destroy(childList[i].gameObject);
        }

        levelUpGrid.repositionNow = true;
        labelTitle.text = prop.Title;

        // diff was taken before this pass, so 0 means the bar already shows the final state and
        // the popup waits for a click to close.
        if (diff == 0)
        {
			AddClickBackgroundFunc();
        }
		else if (diff > 0)
		{
			if (prefab == null) prefab = prefabJadeAdd;
			// A full bar rolls over: the level-up effect plays, then progress continues from point
			// 0 of the next level. For example, level 2 (LevelUp 5) at point 5 becomes level 3
			// point 0.
			if (mPoint == total)
			{
				LevelUpAnimation();

				yield return new WaitForSeconds(0.8f);

				mPoint = 0;
				mLevel += diff;
				StartCoroutine(UpdateView());
			}
			else
			{
				yield return new WaitForSeconds(0.8f);
				mPoint += diff;
            	StartCoroutine(UpdateView());
			}
		}
        else
        {
			if (prefab == null) prefab = prefabJadeDel;

            // An empty bar rolls back: the icon flips, the level drops by one and the bar starts
            // full for that level, then points keep being removed.
            if (mPoint == 0)
            {
                yield return new WaitForSeconds(0.8f);

                TweenRotation.Begin(transMain.Find("Icon").gameObject, 0.5f, Quaternion.Euler(0, 180f, 0));
                mLevel += diff;
                mPoint = GameConfig.Prop.propContest.Get(mLevel).LevelUp;
                StartCoroutine(UpdateView());
            }
            else
            {
                yield return new WaitForSeconds(0.8f);

				mPoint += diff;
                StartCoroutine(UpdateView());
            }
        }
    }

    private void AddClickBackgroundFunc()
    {
        // Fades in the click-to-continue label over one second and registers Hide as a one-shot
        // click handler on the blurred background.
        TweenAlpha.Begin(spriteContinue.gameObject, 1f, 1f);
        
        UIBluredBackground script = GetComponent<UIBluredBackground>();
        EventDelegate ed = new EventDelegate(Hide);
        ed.oneShot = true;
        script.click.Add(ed);
    }

    [ContextMenu("LevelUpAnimation")]
    private void LevelUpAnimation()
    {
        Transform transAnimation = transMain.Find("Animations");
        transAnimation.GetComponent<Animation>().Play("ContestLevelUp");
        // OnLevelUp flips the icon partway through the level-up animation, showing the back sprite
        // set in Init.
        Invoke("OnLevelUp", 0.5f);
    }

    private void OnLevelUp()
    {
        transMain.Find("Icon").Rotate(new Vector3(0, 180, 0));
    }

    private UILabel spriteContinue;

    private GameObject prefabPoint;
    private GameObject prefabJadeAdd;
    private GameObject prefabJadeDel;
    /// <summary>
    /// Jade effect chosen by the first step's direction; it stays null until UpdateView picks the
    /// add or remove prefab.
    /// </summary>
    private GameObject prefab;
}
