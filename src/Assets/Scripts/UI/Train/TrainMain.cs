/*
 * Runs the training screen. Play blurs the current view into a backdrop and shows army selection,
 * and each army button stores the choice and sends a training request. EnterTrainBattle then
 * replays the outcome as a chain of timed Invoke calls: PlayCardHitAnim, onBattleCardReady,
 * soulFlyDown, increaseSoulNum and finally onBattleFinished, which returns to army selection.
 * mResult, mArmyTypeOwn and mSoulsBeforeBattle carry the round's state between these steps.
 */
using UnityEngine;

/// <summary>
/// 训练场
/// </summary>

public class TrainMain : MonoBehaviour {
	const float TWEEN_POS_OFFSET = 500.0f;

	public enum ARMY_TYPE {
		ARCHER = 0,	//射手
		CAVALRY,	//骑兵
		SPEARMEN,	//长枪手
		SWORDMEN,	//剑士
		MAX_COUNT,
		NONE			//无
	}

	public enum TRAIN_RESULT {
		LOSE = 0,	//输
		DRAW,		//平
		WIN,		//赢
		MAX_COUNT
	}

	public GameObject floatingSoulPrefab;
	public AudioClip audioSoulGain;
	private GameObject mArmySelection;
	private ARMY_TYPE mArmyTypeOwn;
	private GameObject mMainPanel;
	private GameObject mBattlePanel;
	private GameObject m3DUI;
	private GameObject mCardOwn;
	private GameObject mCardOpp;
	private TRAIN_RESULT mResult;

	/// <summary>
	/// This is the soul total recorded when Play is pressed and refreshed after each round. The
	/// gain shown in a round is PlayerData.Soul minus this value.
	/// </summary>
	private int mSoulsBeforeBattle;
	/// <summary>
	/// These are per-round counters for spawned soul effects and icon pulses. Each repeating invoke
	/// stops once its counter reaches mSoulCounts.
	/// </summary>
	private int mCurFloatingSoulCounts;
	private int mCurSoulAnimCounts;
	private int mSoulCounts;

	void Awake() {
		// All lookups use GameObject.Find, which only finds active objects. They must therefore
		// run before the panels are deactivated at the end of Awake.
		mMainPanel = GameObject.Find("MainPanel");
		mBattlePanel = GameObject.Find("BattlePanel");
		mArmySelection = GameObject.Find("ArmySelection");
		m3DUI = GameObject.Find("3D UI");
		mCardOwn = m3DUI.transform.FindChild("CardOwnAnchor/CardOwn").gameObject;
		mCardOpp = m3DUI.transform.FindChild("CardOppAnchor/CardOppDummy").gameObject;

		UIEventListener.Get(GameObject.Find("ButtonHome")).onClick		=	onButtonHomeClick;
		UIEventListener.Get(GameObject.Find("ButtonPlay")).onClick		=	onButtonPlayClick;
		UIEventListener.Get(GameObject.Find("ButtonPlayTenth")).onClick	=	onButtonPlayTenthClick;
		UIEventListener.Get(GameObject.Find("Archer")).onClick			=	onButtonArcherClick;
		UIEventListener.Get(GameObject.Find("Cavalry")).onClick			=	onButtonCavalryClick;	
		UIEventListener.Get(GameObject.Find("Spearman")).onClick		=	onButtonSpearmanClick;	
		UIEventListener.Get(GameObject.Find("Swordman")).onClick		=	onButtonSwordmanClick;	
		UIEventListener.Get(GameObject.Find("BluredBg")).onClick		=	onBluredBgClick;	
		mArmySelection.SetActive (false);
		mBattlePanel.SetActive (false);
		m3DUI.SetActive(false);
	}
	
	void onButtonHomeClick(GameObject button) {
		UIWindowManager.LoadScene ("Home", null);
	}
	
	void onButtonPlayClick(GameObject button) {
		// With 200 coins or fewer the round is refused with a hint, and no soul snapshot or blur
		// is taken.
		if (PlayerData.Coin <= 200) {
			HintContainer.Create (GameConfig.Prop.GetText(11704));
			return;
		}

		mSoulsBeforeBattle = PlayerData.Soul;

		//之所以用post effect进行模糊，是因为画中画和Blurshader使用的不是一个相机层。
		enableBlurPostEffect();
		// The callback is set before Fetch so that onRenderTextureFetched can swap the panels and
		// show the captured texture.
		Camera.main.GetComponent<PostEffect>().onRenderTargetFetched = onRenderTextureFetched;
		Camera.main.GetComponent<PostEffect>().Fetch(this.gameObject, false);
	}

	void onButtonArcherClick(GameObject button) {
		mArmyTypeOwn = ARMY_TYPE.ARCHER;
		Server.Send (NetProtocol.Server.training());
	}
	
	void onButtonCavalryClick(GameObject button) {
		mArmyTypeOwn = ARMY_TYPE.CAVALRY;
		Server.Send (NetProtocol.Server.training());
	}
	
	void onButtonSpearmanClick(GameObject button) {
		mArmyTypeOwn = ARMY_TYPE.SPEARMEN;
		Server.Send (NetProtocol.Server.training());
	}

	void onButtonSwordmanClick(GameObject button) {
		mArmyTypeOwn = ARMY_TYPE.SWORDMEN;
		Server.Send (NetProtocol.Server.training());
	}

	void onButtonPlayTenthClick(GameObject button) {

	}

	void onBluredBgClick(GameObject bg) {
		mArmySelection.SetActive(false);
		mMainPanel.SetActive(true);
	}

	void onRenderTextureFetched() {
		disablePostEffect();

		mArmySelection.SetActive(true);
		mMainPanel.SetActive(false);

		UITexture bluredBg = mArmySelection.transform.FindChild("BluredBg").GetComponent<UITexture>();
		bluredBg.mainTexture = Camera.main.GetComponent<PostEffect>().renderTargetTexture;

		UIRoot root = NGUITools.GetRoot(this.gameObject).GetComponent<UIRoot>();
		// Screen pixels times pixelSizeAdjustment gives the size in the root's virtual units; for
		// example, 1080 px at 0.5 gives 540. The cast truncates.
		int w = (int)(Screen.width * root.pixelSizeAdjustment);
		int h = (int)(Screen.height * root.pixelSizeAdjustment);
		bluredBg.SetDimensions(w, h);
	}

	void enableBlurPostEffect() {
		PostEffect postEffect = Camera.main.GetComponent<PostEffect>();
		if (postEffect == null) {
			postEffect = Camera.main.gameObject.AddComponent("PostEffect") as PostEffect;
		}
		postEffect.enabled = true;
		PostEffect.Params param = new PostEffect.Params(false, false, false, false);
		param.enableBlur = true;
		param.blurIterations = 2;
		postEffect.SetParams(param);
	}

	void disablePostEffect() {
		PostEffect postEffect = Camera.main.gameObject.GetComponent<PostEffect>();
		postEffect.enabled = false;
	}

	/// <summary>
	/// 有可能是策划编错了吧，经过测试发现如下的决定逻辑能实现预期的结果：
	/// win		--> chosen - 1	注意服务端给出的数字和客户端给出的数字有一定的反向关系；
	/// lose	--> chosen + 1
	/// draw	--> chosen	或者 chosen + 2；这里是随机的。策划设计的原意可能是50%概率。
	/// 
	/// </summary>
	ARMY_TYPE determinComputerArmyType(TRAIN_RESULT result) {
		ARMY_TYPE computerType = ARMY_TYPE.NONE;
		if (mArmyTypeOwn == ARMY_TYPE.NONE) {
			GLog.Log("shouldn't reach here. player should have choosen a army mode!");
		}

		switch (result) {
		case TRAIN_RESULT.LOSE:
			// Worked example with SWORDMEN (3): LOSE gives (3+1)%4 = 0, ARCHER, and WIN below
			// gives (3-1+4)%4 = 2, SPEARMEN. Adding MAX_COUNT before % keeps ARCHER minus one from
			// going negative.
			computerType = (ARMY_TYPE)(((int)mArmyTypeOwn + 1) % (int)ARMY_TYPE.MAX_COUNT);
			break;
		case TRAIN_RESULT.WIN:
			computerType = (ARMY_TYPE)(((int)mArmyTypeOwn - 1 + (int)ARMY_TYPE.MAX_COUNT) % (int)ARMY_TYPE.MAX_COUNT);
			break;
		case TRAIN_RESULT.DRAW:
			// Mathf.Sign returns 1 for zero or positive values and -1 for negative ones. So
			// increate is 0 or 2, and the opponent is either the same type or two steps away.
			int increate = (int)Mathf.Sign(Random.Range(-1.0f, 1.0f)) + 1;
			computerType = (ARMY_TYPE)(((int)mArmyTypeOwn + increate + (int)ARMY_TYPE.MAX_COUNT) % (int)ARMY_TYPE.MAX_COUNT);
			break;
		default:
			GLog.Log("shouldn't reach here!");
			break;
		}

		return computerType;
	}

	void onBattleFinished() {
		m3DUI.SetActive(false);
		mBattlePanel.SetActive(false);
		mMainPanel.SetActive(false);
		mArmySelection.SetActive(true);
	}

	void playSoulIcoScaleAnim() {
		// This runs every 0.1 s from increaseSoulNum. Each call pulses the soul icon and plays the
		// gain sound once, until mSoulCounts pulses are done; then it cancels its own repeat.
		if (mCurSoulAnimCounts < mSoulCounts) {
			mBattlePanel.transform.FindChild("Soul/Own_Soul/Icon").gameObject.GetComponent<UIScaleAnim>().Play(Vector3.one, new Vector3(1.4f, 1.4f, 1.4f), 0.3f);
			NGUITools.PlaySound(audioSoulGain);
			mCurSoulAnimCounts++;
		} else {
			CancelInvoke("playSoulIcoScaleAnim");
		}
	}

	void increaseSoulNum() {
		InvokeRepeating("playSoulIcoScaleAnim", 0.01f, 0.1f);

		float duration = 0.5f;
		float delayTime = 1.5f;
		// The count time and the delay before returning to selection depend on the result. On WIN
		// the count lasts 0.1 s per soul to match the pulses; for example, 5 souls count for 0.5 s
		// and the round ends at 0.8 s.
		switch(mResult) {
			case TRAIN_RESULT.LOSE:
				duration = 0.3f;
				delayTime = 1.0f;
				break;
			case TRAIN_RESULT.DRAW:
				duration = 0.5f;
				delayTime = 1.0f;
				break;
			case TRAIN_RESULT.WIN:
				duration = 0.1f * mSoulCounts;
				delayTime = duration + 0.3f;
				break;
		}
		LabelNumValueChange label = mBattlePanel.transform.FindChild("Soul/Own_Soul/Number").gameObject.GetComponent<LabelNumValueChange>();
		label.ChangeValueFromTo(mSoulsBeforeBattle, PlayerData.Soul, duration);
		// The snapshot moves up to the new total, so the next round measures only its own gain.
		mSoulsBeforeBattle = PlayerData.Soul;
		Invoke("onBattleFinished", delayTime);
	}

	void soulFlyDown() {
		m3DUI.SetActive(true);
		// A zero or negative gain spawns no souls and pulses nothing, since both repeating calls
		// cancel on their first run.
		mSoulCounts	= PlayerData.Soul - mSoulsBeforeBattle;
		InvokeRepeating("instantiateSoulPrefab", 0.01f, 0.1f);

		Invoke("increaseSoulNum", 1.0f);
	}

	void instantiateSoulPrefab() {
		if (mCurFloatingSoulCounts < mSoulCounts) {
			GameObject floatingSoulAnchor = GameObject.Find("FloatingSoulAnchor");
			// Each soul is spawned at FloatingSoulAnchor, moved to SoulTarget over 1 s and faded,
			// then destroyed after the same 1 s.
			GameObject floatingSoul = Instantiate(floatingSoulPrefab, floatingSoulAnchor.transform.position, Quaternion.identity) as GameObject;
			floatingSoul.transform.parent = floatingSoulAnchor.transform;

			GameObject soulTarget = GameObject.Find("SoulTarget");
			/// 设置 Tween Position 动画的目标位置

			// UI 元素通过 NGUI 定位的对象的锚点选择。那么Z轴的偏移量，
			// 必须在 ScreenSpace 中进行转换。所以这里的操作不是对于3维世界坐标本身的变换，
			// 我们通过 ScreenSpace 中的转换在3维世界中找到该点的坐标。
			UISprite targetUi = mBattlePanel.transform.FindChild("Soul/Own_Soul/Icon").gameObject.GetComponent<UISprite>();
			Vector2 anchorCenterScreen = NGUIHelper.GetScreenSpaceCenter(targetUi);
			Vector2 anchorCenterWorld = NGUIHelper.GetWorldCenter(targetUi);
			Camera uiCamera = GameObject.Find( "3D UI Camera" ).GetComponent<Camera>();
			// The distance from the 3D UI camera to the icon's world center at z = 0 serves as the
			// screen-space depth. ScreenToWorldPoint then returns a point along the icon's screen
			// position at that distance.
			float distance = Vector3.Distance(uiCamera.transform.position, new Vector3(anchorCenterWorld.x, anchorCenterWorld.y, 0));
			Vector3 screePos = new Vector3(anchorCenterScreen.x, anchorCenterScreen.y, distance);
			soulTarget.transform.position = uiCamera.ScreenToWorldPoint(screePos);

			floatingSoul.GetComponent<TransformToWithCurve>().TransformToTarget(soulTarget.transform, 1.0f);
			floatingSoul.GetComponent<TweenAlpha>().PlayForward();
			Destroy(floatingSoul, 1.0f);
			mCurFloatingSoulCounts++;
		} else {
			CancelInvoke("instantiateSoulPrefab");
		}
	}

	void onBattleCardReady() {
		GameObject battleResult = mBattlePanel.transform.FindChild("BattleResult").gameObject;
		battleResult.SetActive(true);
		BattleResultPrefab battleComponent = battleResult.GetComponent<BattleResultPrefab>();
		// This maps the result to -1, 0 or 1 for LOSE, DRAW and WIN.
		battleComponent.SetResult((int)mResult - 1);
		TweenAlpha tween = battleResult.GetComponent<TweenAlpha>();
		tween.ResetToBeginning();
		tween.PlayForward();

		Invoke("soulFlyDown", 0.8f);
	}

	void playCardHitEffect() {
		if (mResult == TRAIN_RESULT.WIN) {
			mCardOpp.transform.FindChild("CardOpp").GetComponent<UISprite>().alpha = 0;
		} else {
			mCardOwn.GetComponent<UISprite>().alpha = 0;
		}
	}

	public void PlayCardHitAnim() {
		GameObject attacker = mCardOwn;
		// A draw skips the hit animation and the depth swap and shows the result at once;
		// otherwise the winner's card attacks.
		if (mResult == TRAIN_RESULT.DRAW) {
			onBattleCardReady();
			return;
		}
		if(mResult == TRAIN_RESULT.LOSE) {
			attacker = mCardOpp;
		}

		handleBattleCardDepth();

		attacker.animation.Play("TrainHit");
		Invoke("onBattleCardReady", 1.0f);
		Invoke("playCardHitEffect", 1.0f);
	}

	//根据谁输谁赢来调整卡牌深度，保证亮的对象总在最前面。
	void handleBattleCardDepth() {
		if (mResult == TRAIN_RESULT.DRAW) {
			return;
		}

		UISprite UIOwn = mCardOwn.GetComponent<UISprite>();
		UISprite UIOpp = mCardOpp.transform.FindChild("CardOpp").GetComponent<UISprite>();
		int depthOwn = UIOwn.depth;
		int depthOpp = UIOpp.depth;
		// The two depths are sorted and made distinct so the winner can take the higher one. For
		// example, if both are 5 they become 5 and 6, and on WIN the player's card gets 6.
		if (depthOpp < depthOwn) {
			int tmp = depthOwn;
			depthOwn = depthOpp;
			depthOpp = tmp;
		}

		if (depthOpp == depthOwn) {
			depthOpp += 1;
		}

		if (mResult == TRAIN_RESULT.WIN) {
			UIOwn.depth = depthOpp;
			UIOpp.depth = depthOwn;
		} else {
			UIOwn.depth = depthOwn;
			UIOpp.depth = depthOpp;
		}
	}


	public void EnterTrainBattle(TRAIN_RESULT result) {
		mArmySelection.SetActive(false);
		mMainPanel.SetActive(false);
		mBattlePanel.SetActive(true);
		m3DUI.SetActive(true);

		// The counters are reset every round. Without this, the spawn and pulse loops of later
		// rounds would cancel on their first call.
		mCurFloatingSoulCounts = 0;
		mCurSoulAnimCounts = 0; 

		mBattlePanel.transform.FindChild("BattleResult").gameObject.SetActive (false);
		mBattlePanel.transform.FindChild("Soul/Own_Soul/Number").gameObject.GetComponent<UILabel>().text = mSoulsBeforeBattle.ToString();

		mResult = result;
		// mResult is stored first because every later timed step reads it.
		ARMY_TYPE computerArmyType = determinComputerArmyType (result);
		mCardOwn.GetComponent<ArmyCardPrefab> ().SetArmyTypeTo (mArmyTypeOwn);
		mCardOpp.transform.FindChild("CardOpp").GetComponent<ArmyCardPrefab> ().SetArmyTypeTo (computerArmyType);

		// Both cards are made visible again, undoing the alpha of 0 that playCardHitEffect left
		// from the previous round.
		mCardOpp.transform.FindChild("CardOpp").GetComponent<UISprite>().alpha = 1;
		mCardOwn.GetComponent<UISprite>().alpha = 1;

		Invoke("PlayCardHitAnim", 1.0f);
	}
}
