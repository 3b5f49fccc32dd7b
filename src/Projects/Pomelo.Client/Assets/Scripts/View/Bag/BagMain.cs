/*
 * Runs the bag-opening scene. PushWorkPlace reparents a dropped bag shortcut under the workplace
 * grid. The grid's reposition hook, OnWorkPlaceReposition, sends the use-item request, sizes a
 * placeholder card list from the item's Total and calls OpenCardBag, which sets the single or
 * rolled state and starts playOpenBagAnim. Real card ids arrive through UpdateOpenCardBag, and the
 * animation ends by revealing the view that matches state. ReturnToBagContainer stops everything
 * and restores the workplace for the next bag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BagMain : MonoBehaviour {
	public enum State {
		Default,
		RollCards, SingleCard
	}	
	
	private SingleCard mSingleCard;
	private RolledCards mRolledCards;
	
	private UISpriteAnimation spriteAniBagFlash;
	private UISpriteAnimation spriteAniBagBlow;
	private List<UISpriteAnimation> spriteAniEnergy;
	
	private GameObject mHighlightWorkPlace = null;
	private OwnBagPanel ownBagPanel;
	
	/// <summary>
	/// Set by OpenCardBag and read by the reveal, the data-ready check and UpdateOpenCardBag.
	/// Default means no bag is open.
	/// </summary>
	public State state = State.Default;
	public UIDragDropContainer workdPlace;
	public AudioClip audioBagDrop;
    public AudioClip audioBagOpen;
    public AudioClip audioBagExplosion;
	
	private Vector3 mWorkPlacePos = Vector3.zero;

    private List<int> finishAchievementList = new List<int>();
    public List<int> FinishAchievementList {
        get { return finishAchievementList;}
    }

    public bool IsOneClickOpenBag {
        get { return ownBagPanel.IsOneClickOpenBag;}
    }

    /// <summary>
    /// 判断当前是否在开卡包
    /// </summary>
    public bool IsOpeningBag {
        // True whenever the workplace's reparent target holds any child, such as a bag placed
        // there by PushWorkPlace.
        get { return workdPlace.reparentTarget.transform.childCount > 0;}
    }

	private void OnClickTopLeftBtn(GameObject go) {
		StartCoroutine(GApplication.LoadLevel("Home"));
	}

	private void OnClickTopRightBtn(GameObject go) {
        // The shop is not opened while BootcampMgr blocks this step.
        if (BootcampMgr.Instance.CheckBlockById(10007)) {
            return;
        }
		ShopMain.shopType = 0;
		StartCoroutine(GApplication.LoadLevel("Shop"));
	}

	// Unity函数，在游戏脚本第一次被调用之前执行此方法
	private void Awake() {

		UIEventListener bg = UIEventListener.Get(GameObject.Find("BtnTopLeft"));
		bg.onClick = OnClickTopLeftBtn;
		UIEventListener r = UIEventListener.Get(GameObject.Find("BtnTopRight"));
		r.onClick = OnClickTopRightBtn;

		mSingleCard = FindObjectOfType<SingleCard>();
		mRolledCards = FindObjectOfType<RolledCards>();
		mSingleCard.bagContainer = this;
		mRolledCards.bagContainer = this;
		
		mHighlightWorkPlace = transform.FindChild("AnchorCenter/WorkPlace/Highlight").gameObject;
		mHighlightWorkPlace.SetActive(false);
		
		workdPlace = transform.FindChild("AnchorCenter/WorkPlace/Hole").GetComponent<UIDragDropContainer>();
		mWorkPlacePos = workdPlace.transform.localPosition;
		// The reposition hook goes on the reparent target when one is set, otherwise on the hole
		// itself.
		Transform workPlaceTarget = workdPlace.reparentTarget ? workdPlace.reparentTarget : workdPlace.transform;
		UIShortcutGrid workPlaceGrid = workPlaceTarget.GetComponent<UIShortcutGrid>();
		workPlaceGrid.onReposition = OnWorkPlaceReposition;
		
		ownBagPanel = transform.FindChild("AnchorCenter/ListPanel").GetComponent<OwnBagPanel>();

		spriteAniBagFlash = workdPlace.transform.FindChild("Flash").GetComponent<UISpriteAnimation>();
		spriteAniBagFlash.gameObject.SetActive(false);
		spriteAniBagBlow = workdPlace.transform.FindChild("Blow").GetComponent<UISpriteAnimation>();
		spriteAniBagBlow.gameObject.SetActive(false);
		
		GameObject energyNode = transform.FindChild("AnchorCenter/WorkPlace/Energy").gameObject;
		spriteAniEnergy = new List<UISpriteAnimation>(energyNode.GetComponentsInChildren<UISpriteAnimation>());
		foreach(UISpriteAnimation sa in spriteAniEnergy) {
			sa.gameObject.SetActive(false);
		}

		// Requests achievement data when AchievementMgr has not loaded it yet.
		if(!AchievementMgr.Instance.IsLoaded) {
			Server.Send (NetProtocol.Server.loadAche ());
		}
	}

    public void EnableOneClickButton (bool value) {
        ownBagPanel.EnableOneClickButton(value);
    }
	
	/// <summary>
	/// Fades the black cover in over 0.3 s, then tells both bootcamp managers that the scene has
	/// been entered.
	/// </summary>
	private IEnumerator Start() {
        BlackCoverPanel.CreateInCenter().FadeIn(0.3f, GCurve.CurveType.DEFAULT_LINEAR);
        yield return new WaitForSeconds(0.3f);
        BootcampMgr.Instance.OnSceneEnter();
        BootcampStepMgr.Instance.OnSceneLoaded();
	}

	private void OnDestroy() {
		BootcampMgr.Instance.OnSceneLeave();
	}

	private void OnDisable() {
		GetComponent<Animation>().enabled = false;
	}
	
	/// <summary>
	/// Only counts of 1 and 5 start an opening. Any other count logs an error and leaves state and
	/// the animations untouched.
	/// </summary>
	private void OpenCardBag(OpenedCard[] cards) {
		if(cards.Length == 1) {
			mSingleCard.InstantiateSingleCard();
			state = State.SingleCard;
			StartCoroutine(playOpenBagAnim());
		}
		else if(cards.Length == 5) {
			mRolledCards.InstantiateCards();
			state = State.RollCards;
			StartCoroutine(playOpenBagAnim());
		}
		else {
			GLog.Error("CardBag's card counts is not 1 or 5.");
		}
	}
	
	/// <summary>
	/// In RollCards each card is repeated Num times: Cid 101 with Num 2 and Cid 205 with Num 3 give
	/// [101, 101, 205, 205, 205]. SingleCard uses only the first entry, and Default ignores the
	/// call.
	/// </summary>
	public void UpdateOpenCardBag(OpenedCard[] cards) {
		if(state == State.SingleCard) {
			mSingleCard.UpdateCardInfo(cards[0].Cid);
		}
		else if(state == State.RollCards) {
			List<int> cardsList = new List<int>();
            foreach(OpenedCard card in cards) {
                for(int i = 0; i < card.Num; ++i) {
                    cardsList.Add(card.Cid);
                }
            }
			mRolledCards.UpdateCardsInfo(cardsList.ToArray());
		}
	}
	
	private void BagBlow() {
		spriteAniBagFlash.gameObject.SetActive(false);
		foreach(UISpriteAnimation sa in spriteAniEnergy) {
			sa.gameObject.SetActive(false);
		}
		spriteAniBagBlow.ResetToBeginning();
		spriteAniBagBlow.gameObject.SetActive(true);
	}
	
	private void OnOpenSingleCard() {

		spriteAniBagBlow.gameObject.SetActive(false);
		
		// The first child of the reparent target is the opened bag, which is removed once the card
		// view is shown.
		Transform bag = workdPlace.reparentTarget.GetChild(0);
		NGUITools.Destroy(bag.gameObject);
		
		mSingleCard.gameObject.SetActive(true);
		mSingleCard.PlayAppearAnim();
		mRolledCards.gameObject.SetActive(false);
	}
	
	private void OnOpenRolledCards() {
		spriteAniBagBlow.gameObject.SetActive(false);
		
		mRolledCards.gameObject.SetActive(true);
		mSingleCard.gameObject.SetActive(false);
		mRolledCards.PlayAppearAnim();
		
		Transform bag = workdPlace.reparentTarget.GetChild(0);
		NGUITools.Destroy(bag.gameObject);
	}
	
	public void ReturnToBagContainer() {
		
		// Stops playOpenBagAnim if it is still running, so no late reveal follows the reset.
		StopAllCoroutines();
		
		List<Transform> children = workdPlace.reparentTarget.GetComponent<UIGrid>().GetChildList();
		foreach(Transform child in children) {
			NGUITools.Destroy(child.gameObject);
		}
		
		GameObject energyExplode = workdPlace.transform.FindChild("EnergyExplode").gameObject;
		TweenScaleAnim tweenScaleAnim = energyExplode.GetComponent<TweenScaleAnim>();
		if(tweenScaleAnim != null) {
			tweenScaleAnim.StopAllCoroutines();
		}
		TweenColorAnim tweenColorAnim = energyExplode.GetComponent<TweenColorAnim>();
		if(tweenColorAnim != null) {
			tweenColorAnim.StopAllCoroutines();
		}
		// The explode tweens are halted first, so nothing raises the alpha again after it is set
		// to 0.
		NGUIHelper.SetAlpha(energyExplode, 0f);
		
		state = State.Default;
		// An active card view is hidden; an inactive one is reset instead.
		if (NGUITools.GetActive(mSingleCard)) {
			mSingleCard.gameObject.SetActive(false);
		}
		else {
			mSingleCard.Reset();
		}
		if (NGUITools.GetActive(mRolledCards)) {
			mRolledCards.gameObject.SetActive(false);
		}
		else {
			mRolledCards.Reset();
		}
		
		this.gameObject.SetActive(true);
		
		Animation bagAnimation = workdPlace.GetComponent<Animation>();
		bagAnimation.Stop("BagShake");
		foreach(UISpriteAnimation sa in spriteAniEnergy) {
			sa.gameObject.SetActive(false);
		}
		
		workdPlace.transform.localPosition = mWorkPlacePos;

        EnableOneClickButton(true);
		
		GameObject blackCoverOnWorkplace = workdPlace.transform.FindChild("BlackCover").gameObject;
		TweenColorAnim tweenCA = blackCoverOnWorkplace.AddMissingComponent<TweenColorAnim>();
		// Fades the workplace cover out over 0.5 s and turns off the collider that playOpenBagAnim
		// turned on.
		tweenCA.PlayAlphaOnly(1f, 0f, 0.5f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN), null);
		NGUIHelper.EnableCollider(blackCoverOnWorkplace.gameObject, false);
		
		UpdateView();
	}
	
	public void Init() {
		ownBagPanel.Init();
	}
	
	public void UpdateView() {

		UIShortcutContainerExtendBag scExtend = FindObjectOfType<UIShortcutContainerExtendBag>();
		if (scExtend != null) {
			scExtend.UpdateAllShortcut();
		}
	}

	public void HighlightWorkPlace(bool value) {
		mHighlightWorkPlace.SetActive(value);
	}
	
	/// <summary>
	/// Runs on every reposition of the workplace grid and does nothing unless a bag shortcut sits
	/// on the workplace. Otherwise it disables the bag's colliders, restarts the energy animations,
	/// sends the use request and builds one placeholder card per itemData.Total.
	/// </summary>
	public void OnWorkPlaceReposition() {
		UIShortcutExtendBag bagOnWorkplace = workdPlace.GetComponentInChildren<UIShortcutExtendBag>();
		if (bagOnWorkplace == null) {
			return;
		}

		BoxCollider2D[] ac = bagOnWorkplace.GetComponentsInChildren<BoxCollider2D>();
		foreach (BoxCollider2D c in ac) {
			c.enabled = false;
		}
		{

			foreach(UISpriteAnimation sa in spriteAniEnergy) {
				sa.gameObject.SetActive(true);
				sa.ResetToBeginning();
				sa.Play();
			}
		}
		
		if (bagOnWorkplace != null) {
			Server.Send(NetProtocol.Server.useItemOne(bagOnWorkplace.ItemId));			
			
			GameConfig.ItemData itemData = GameConfig.Prop.propItem.Get(bagOnWorkplace.ItemId);
            if (itemData != null) {
                // The placeholder array only decides the view: a Total of 5 selects rolled cards
                // and 1 a single card. Without an item entry the request is still sent, but no
                // opening starts.
                OpenedCard[] cards = new OpenedCard[itemData.Total];
                for (int i = 0; i < itemData.Total; ++i) {
                    cards[i] = new OpenedCard(0, 1);
                }
                OpenCardBag(cards);
            }
		}
	}
	
	private void FillEnergy() {
		foreach(UISpriteAnimation sa in spriteAniEnergy) {
			sa.Pause();
		}
	}

	/// <summary>
	/// True only when state is a card view and that view reports its data ready; Default always
	/// gives false.
	/// </summary>
	public bool CheckOpenedCardsDataReady() {
		if(state == State.RollCards && mRolledCards.IsDataReady()) {
			return true;
		} else if(state == State.SingleCard && mSingleCard.IsDataReady()) {
			return true;
		}
		return false;		
	}
	
	public void PushWorkPlace(UIShortcutExtendBag shortcut) {
		UIButtonScale buttonScale = shortcut.GetComponent<UIButtonScale>();
		// Plays the button's pressed scale on its tween target before the shortcut moves.
		TweenScale ts = TweenScale.Begin(buttonScale.tweenTarget.gameObject, buttonScale.duration, buttonScale.pressed);
		ts.method = UITweener.Method.EaseInOut;
		
		shortcut.SetNameVisible(false);
		shortcut.transform.parent = workdPlace.reparentTarget;

		// After reparenting, NGUI is told the parent changed and the grid repositions. That
		// reposition reaches OnWorkPlaceReposition through the hook set in Awake.
		NGUITools.MarkParentAsChanged(shortcut.gameObject);
		UIGrid grid = workdPlace.reparentTarget.GetComponent<UIGrid>();
		grid.repositionNow = true;
	}	
	
	/// <summary>
	/// Timeline from start: at 0 s the explode sprite scales from 1 to 3 and fades in over 0.3 s.
	/// At 0.2 s the bag pops to 1.5. At 0.7 s it settles to 1.3 while the light shaft plays, the
	/// explode fades out and the crack fades in. At 1.2 s the cover, chips, explosion and sound
	/// play. At 1.35 s the card view for state is revealed.
	/// </summary>
	private IEnumerator playOpenBagAnim() {
		NGUITools.PlaySound(audioBagDrop);
		GameObject bag = workdPlace.GetComponentInChildren<UIShortcutExtendBag>().gameObject;
		GameObject energyExplode = workdPlace.transform.FindChild("EnergyExplode").gameObject;
		
		TweenScaleAnim tweenSA = energyExplode.AddMissingComponent<TweenScaleAnim>();
		tweenSA.Play(Vector3.one, 3f * Vector3.one, 0.3f, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), null);
		TweenColorAnim tweenCA = energyExplode.AddMissingComponent<TweenColorAnim>();
		tweenCA.PlayAlphaOnly(0f, 1f, 0.3f, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), null);
		yield return new WaitForSeconds(0.2f);
		
		tweenSA = bag.AddMissingComponent<TweenScaleAnim>();
		tweenSA.Play(Vector3.one, 1.5f * Vector3.one, 0.3f, GCurve.GetCurve("Popup2"), null);
		NGUITools.PlaySound(audioBagOpen);
		
		yield return new WaitForSeconds(0.5f);
		tweenSA.Play(1.5f * Vector3.one, 1.3f * Vector3.one, 0.2f, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), null);
		
		GameObject lightShaft = bag.transform.FindChild("LightShaft").gameObject;
		lightShaft.AddMissingComponent<SpriteAnim>().PlayOnce(10, null);
		
		tweenCA = energyExplode.AddMissingComponent<TweenColorAnim>();
		tweenCA.PlayAlphaOnly(1f, 0f, 0.5f, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), null);
		
		GameObject crack = bag.transform.FindChild("Crack").gameObject;
		tweenCA = crack.AddMissingComponent<TweenColorAnim>();
		tweenCA.PlayAlphaOnly(0f, 1f, 0.3f, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), null);
		
		yield return new WaitForSeconds(0.5f);



		// A loading indicator shows when the card view for the current state is not yet
		// data-ready.
		if(!CheckOpenedCardsDataReady()) {
			Loading.Begin(0.4f, null);
		}
		GameObject blackBg = workdPlace.transform.FindChild("BlackCover").gameObject;
		tweenCA = blackBg.AddMissingComponent<TweenColorAnim>();
		tweenCA.PlayAlphaOnly(0f, 1f, 0.2f, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), null);
		NGUIHelper.EnableCollider(blackBg.gameObject, true);
		
		tweenCA = bag.AddMissingComponent<TweenColorAnim>();
		tweenCA.PlayAlphaOnly(1f, 0f, 0.2f, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), null);
		
		FindObjectOfType<CardStage>().transform.FindChild("CardChips").animation.Play("FlyApart");
		
		GameObject explodeLight = workdPlace.transform.FindChild("ExplodeLight/Sprite").gameObject;
		explodeLight.AddMissingComponent<SpriteAnim>().PlayOnce(30, null);
		
		GameObject explodeParticles = workdPlace.transform.FindChild("ExplodeParticles/Sprite").gameObject;
		explodeParticles.AddMissingComponent<SpriteAnim>().PlayOnce(30, null);
		NGUITools.PlaySound(audioBagExplosion);
		
		yield return new WaitForSeconds(0.15f);
		if(state == State.RollCards) {
			OnOpenRolledCards();
		}
		else if(state == State.SingleCard) {
			OnOpenSingleCard();
		}
	}

    public void OpenOneClickResult(OpenedCard[] cards) {
        ownBagPanel.OpenOneClickResult(cards);
    }
}
