/*
 * Reward popup that lists stage rewards multiplied by a finish count. Callers use the static
 * Create, which reuses a live popup or builds one from the prefab under the top UI root. Init then
 * stores the count, title, reward and callback and counts the reward kinds. PopupScale's onPopup
 * hook calls PlayAnima, which starts the UpdateView coroutine: each non-zero kind is spawned in
 * Obj_Interim, moved under Reward after 0.1 s and tweened into a slot, and the camera shakes at
 * the end. Confirm runs the callback and then Hide, and the next Update plays the closing scale
 * and sound once.
 */
using System.Collections;
using UnityEngine;

public class PopularFastFinishReward : MonoBehaviour
{
	public delegate void CommitCallBack();

	public AudioClip openSound;

	public AudioClip closeSound;

	private Transform transInterim;

	private Transform transReward;

	private UIGrid rewardGrid;

	private UILabel labelTitle;

	private GameObject moneyRewardPrefab;

	private GameObject rewardPropPrefab;

	/// <summary>
	/// invalid means a close was asked for; destroyed means the close has started, and such an
	/// instance is never reused.
	/// </summary>
	protected bool invalid;

	protected bool destroyed;

	protected CommitCallBack onCommit;

	private int finishNum;

	private int rewardNum;

	private GameConfig.StageDataReward rewardData;

	/// <summary>
	/// FindObjectOfType also matches a live PopularGetRewardNew, since it derives from this class.
	/// Clearing invalid cancels a close asked for but not yet started.
	/// </summary>
	public static PopularFastFinishReward Instance
	{
		get
		{
			PopularFastFinishReward popularFastFinishReward = FindObjectOfType<PopularFastFinishReward>();
			if (popularFastFinishReward == null || popularFastFinishReward.destroyed)
			{
				return Create();
			}
			popularFastFinishReward.invalid = false;
			return popularFastFinishReward;
		}
	}

	private static PopularFastFinishReward Create()
	{
		UIRoot topRoot = NGUIHelper.GetTopRoot();
		GameObject original = Resources.Load<GameObject>("Prefabs/UI/NewGetReward/Popularl_FastFinish_Reward");
		GameObject gameObject = NGUITools.AddChild(topRoot.gameObject, original);
		return gameObject.GetComponent<PopularFastFinishReward>();
	}

	protected virtual void Awake()
	{
		transInterim = base.transform.Find("MainContainer/Obj_Interim");
		transReward = base.transform.Find("MainContainer/Reward");
		rewardGrid = transReward.GetComponent<UIGrid>();
		labelTitle = base.transform.Find("MainContainer/Title").GetComponent<UILabel>();
		UIEventListener uIEventListener = UIEventListener.Get(base.transform.Find("MainContainer/ButtonConfirm").gameObject);
		uIEventListener.onClick = onButtonConfirmClick;
		PopupScale popupScale = base.transform.Find("MainContainer").GetComponent<PopupScale>();
		if (popupScale != null)
		{
			popupScale.onPopup = PlayAnima;
		}
		moneyRewardPrefab = Resources.Load<GameObject>("Prefabs/UI/Reward/Money_Reward");
		rewardPropPrefab = Resources.Load<GameObject>("Prefabs/UI/Reward/Reward_Prop");
	}

	protected virtual void PlayAnima()
	{
		// Nothing plays when Init has not set rewardData or no reward kind is present.
		if (rewardData != null && rewardNum != 0)
		{
			StartCoroutine("UpdateView");
		}
	}

	public virtual void Hide()
	{
		invalid = true;
	}

	protected void Init(int num, string title, GameConfig.StageDataReward reward, CommitCallBack cb)
	{
		finishNum = num;
		onCommit = cb;
		labelTitle.text = title;
		rewardData = reward;
		RreInit();
	}

	/// <summary>
	/// Counts kinds above zero into rewardNum, checking the same five fields in the same order as
	/// UpdateView; e.g. Coin and Soul give 2.
	/// </summary>
	public virtual void RreInit()
	{
		if (rewardData.Coin > 0)
		{
			rewardNum++;
		}
		if (rewardData.Ingot > 0)
		{
			rewardNum++;
		}
		if (rewardData.ItemCount > 0)
		{
			rewardNum++;
		}
		if (rewardData.SkillPoint > 0)
		{
			rewardNum++;
		}
		if (rewardData.Soul > 0)
		{
			rewardNum++;
		}
	}

	protected virtual void Start()
	{
		NGUITools.PlaySound(openSound);
	}

	protected virtual void Update()
	{
		if (invalid && !destroyed)
		{
			PopupScale.ScaleDownAndDestory(base.transform.FindChild("MainContainer").gameObject, base.gameObject);
			NGUITools.PlaySound(closeSound);
			destroyed = true;
		}
	}

	private void onButtonConfirmClick(GameObject go)
	{
		if (onCommit != null)
		{
			onCommit();
		}
		Hide();
	}

	private IEnumerator UpdateView()
	{
		// Slot index of each spawned widget, in spawn order, used by AddAnimation to place it.
		int count2 = 0;
		if (rewardData.Coin > 0)
		{
			MoneyReward money = NGUITools.AddChild(transInterim.gameObject, moneyRewardPrefab).GetComponent<MoneyReward>();
			money.transform.localPosition = Vector3.zero;
			money.transform.localScale = Vector3.one;
			// Amounts are scaled by finishNum: Coin 50 with finishNum 3 shows 150.
			money.UpdateView(0, rewardData.Coin * finishNum);
			// Leaves the widget in the interim spot briefly before it is moved into the reward
			// row.
			yield return new WaitForSeconds(0.1f);
			money.transform.parent = transReward;
			AddAnimation(money.gameObject, count2);
			count2++;
			yield return new WaitForSeconds(0.1f);
		}
		if (rewardData.Ingot > 0)
		{
			MoneyReward money = NGUITools.AddChild(transInterim.gameObject, moneyRewardPrefab).GetComponent<MoneyReward>();
			money.transform.localPosition = Vector3.zero;
			money.transform.localScale = Vector3.one;
			money.UpdateView(1, rewardData.Ingot * finishNum);
			yield return new WaitForSeconds(0.1f);
			money.transform.parent = transReward;
			AddAnimation(money.gameObject, count2);
			count2++;
			yield return new WaitForSeconds(0.1f);
		}
		if (rewardData.ItemCount > 0)
		{
			RewardProp money2 = NGUITools.AddChild(transInterim.gameObject, rewardPropPrefab).GetComponent<RewardProp>();
			money2.transform.localPosition = Vector3.zero;
			money2.transform.localScale = Vector3.one;
			money2.UpdateItemInfo(rewardData.ItemID, rewardData.ItemCount * finishNum);
			yield return new WaitForSeconds(0.1f);
			money2.transform.parent = transReward;
			AddAnimation(money2.gameObject, count2);
			count2++;
			yield return new WaitForSeconds(0.1f);
		}
		if (rewardData.SkillPoint > 0)
		{
			MoneyReward money = NGUITools.AddChild(transInterim.gameObject, moneyRewardPrefab).GetComponent<MoneyReward>();
			money.transform.localPosition = Vector3.zero;
			money.transform.localScale = Vector3.one;
			money.UpdateView(7, rewardData.SkillPoint * finishNum);
			yield return new WaitForSeconds(0.1f);
			money.transform.parent = transReward;
			AddAnimation(money.gameObject, count2);
			count2++;
			yield return new WaitForSeconds(0.1f);
		}
		if (rewardData.Soul > 0)
		{
			MoneyReward money = NGUITools.AddChild(transInterim.gameObject, moneyRewardPrefab).GetComponent<MoneyReward>();
			money.transform.localPosition = Vector3.zero;
			money.transform.localScale = Vector3.one;
			money.UpdateView(2, rewardData.Soul * finishNum);
			yield return new WaitForSeconds(0.1f);
			money.transform.parent = transReward;
			AddAnimation(money.gameObject, count2);
			count2++;
			yield return new WaitForSeconds(0.1f);
		}
		shakeCamera();
	}

	private void AddAnimation(GameObject obj, int count)
	{
		TweenPosition tweenPosition = NGUITools.AddMissingComponent<TweenPosition>(obj);
		tweenPosition.duration = 0.2f;
		tweenPosition.from = obj.transform.localPosition;
		TweenPosition tweenPosition2 = tweenPosition;
		Transform transform = obj.transform;
		// Centres the row: with rewardNum 3 and cellWidth 100, slots 0, 1, 2 move by -100, 0,
		// +100; with rewardNum 2 the floor is 1, so the offsets are -100 and 0.
		Vector3 to = transform.localPosition + new Vector3((count - Mathf.FloorToInt((float)rewardNum / 2f)) * rewardGrid.cellWidth, 0f, 0f);
		// The widget is placed at the target at once; the tween started below then animates it
		// from the old position.
		transform.localPosition = to;
		tweenPosition2.to = to;
		tweenPosition.PlayForward();
		TweenScale tweenScale = NGUITools.AddMissingComponent<TweenScale>(obj);
		tweenScale.duration = 0.2f;
		tweenScale.from = obj.transform.localScale;
		tweenScale.to = Vector3.one;
		tweenScale.PlayForward();
	}

	private void shakeCamera()
	{
		float shakeDeltaTime = 0.4f;
		float shakeTimer = 1.2f;
		float speed = 50f;
		ScreenShake screenShake = NGUITools.AddMissingComponent<ScreenShake>(Camera.main.gameObject);
		screenShake._cameraType = ScreenShake.MyCameraType.CAMERA2D;
		// A shake already in progress is left running, not restarted.
		if (!screenShake.isshakeCamera)
		{
			screenShake.Init(shakeDeltaTime, 50f, 10f, shakeTimer);
			screenShake._speed = speed;
			screenShake.isshakeCamera = true;
		}
	}

	/// <summary>
	/// Fetches or builds the popup and then fills it; Init must come after Instance because Create
	/// may have just instantiated it.
	/// </summary>
	public static void Create(int num, string title, GameConfig.StageDataReward reward, CommitCallBack cb = null)
	{
		PopularFastFinishReward instance = Instance;
		instance.Init(num, title, reward, cb);
	}
}
