/*
 * Runs a five-card carousel. Each card is spawned at its own anchor, bursts out and settles, and
 * can then be rolled around the ring by swiping, or rolled to the front slot and flipped by a
 * click. Item i always sits at slot current(i - mRollOffset), so changing mRollOffset retargets
 * every item at once. Update then smooth-damps a dummy point toward the new anchor, turns its
 * progress into a 0..1 amount, places the item on a Hermite curve and re-sorts panel depths by z.
 * A triggered card flips only after it arrives, through turnCard. Callers run InstantiateCards,
 * then UpdateCardsInfo, then PlayAppearAnim; Reset undoes this when the object is disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RolledCards : MonoBehaviour
{
    /// <summary>
    /// Number of cards and anchors; the five-element arrays below and every loop assume this count.
    /// </summary>
    private const int ITEM_COUNTS = 5;
    /// <summary>
    /// Distance under which an item counts as arrived at its target anchor; turnCard also uses this
    /// value as a 0.1 second delay before the camera shake.
    /// </summary>
    private const float DIST_TOLERANCE = 0.1f;
    /// <summary>
    /// Lowest UIPanel depth an item gets; updateCardDepth hands out BASE_DEPTH to BASE_DEPTH + 4,
    /// that is 10 to 14.
    /// </summary>
    public const int BASE_DEPTH = 10;
    public const float SLIDE_SENCITIVITY = 0.05f;

    public GameObject StageCamera;
    public GameObject ItemPrefab;
    /// <summary>
    /// One anchor per slot; slot 0 is the front slot that a clicked card is rolled into.
    /// </summary>
    public List<GameObject> ItemAnchors = new List<GameObject>(ITEM_COUNTS);
    /// <summary>
    /// The one-step time is used for rolls of 1 or 4 slots, the two-step time for rolls of 2 or 3
    /// slots.
    /// </summary>
    public float moveSmoothTimeOneStep = 0.07f;
	public float moveSmoothTimeTwoSteps = 0.1f;
    
    /// <summary>
    /// mItems[i] keeps index i for its whole life, matching the ItemIndex component added in
    /// InstantiateCards.
    /// </summary>
    private List<GameObject> mItems = new List<GameObject>();   // Container of created items
    private List<GameObject> mCards = new List<GameObject>();   // Containers of created cards
    /// <summary>
    /// Anchor position each item is rolling toward after the latest roll.
    /// </summary>
    private Vector3[] mItemTargetPos = new Vector3[] {
        Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero };
    /// <summary>
    /// SmoothDamp velocity of each dummy point, carried from frame to frame.
    /// </summary>
    private Vector3[] mMoveVelocity = new Vector3[] {
        Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero };
    /// <summary>
    /// Set by the first roll; until then Update moves no item.
    /// </summary>
    private bool mValidTargetPos;
    /// <summary>
    /// Dummy point per item that starts at its pre-roll anchor and is smooth-damped to the target;
    /// only its progress is used, never its position directly.
    /// </summary>
    private Vector3[] mItemDummyPos = new Vector3[] {
        Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero };
    /// <summary>
    /// Actual item position when the latest roll began, used as the start of the Hermite curve.
    /// </summary>
    private Vector3[] mItemStartPos = new Vector3[] {
        Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero };
    /// <summary>
    /// Set when a card is clicked or picked by auto-open; allCardsOpened checks these flags.
    /// </summary>
    private bool[] mItemRotateTrigger = new bool[ITEM_COUNTS];
    /// <summary>
    /// Set at the end of turnCard; from then on Update turns the card each frame, and autoOpenCards
    /// counts the card as opened.
    /// </summary>
    private bool[] mItemIsRotating = new bool[ITEM_COUNTS];
    /// <summary>
    /// Guards turnCard so that it starts only once per card.
    /// </summary>
    private bool[] mItemRollReachDest = new bool[ITEM_COUNTS];
    private float[] mRotateVelocity = new float[ITEM_COUNTS];
    /// <summary>
    /// Current Y euler angle of each card, smooth-damped from 0 toward 180 or -180.
    /// </summary>
    private float[] mLastEulerY = new float[ITEM_COUNTS];
    /// <summary>
    /// When true the card turns toward -180 instead of 180.
    /// </summary>
    private bool[] mRotateCCW = new bool[ITEM_COUNTS];
    public float hermitFactor = 1.5f;
    public float hermitFactorOneStep = 1.5f;
    /// <summary>
    /// Z offset added to the intermediate anchor of a two-slot roll when that anchor is the front
    /// slot.
    /// </summary>
    private float frontCardOffsetDist = 0.1f;
    public float rotateDamp = 3f;
    public float rotateSmoothTime = 0.4f;
    /// <summary>
    /// Total slots rolled so far; only its value modulo 5 matters, read through current().
    /// </summary>
    private int mRollOffset;
    /// <summary>
    /// Size of the latest roll, from 1 to 4, read by the rolling and interpolation code until the
    /// next roll.
    /// </summary>
    private int mIndexDist;
	/// <summary>
	/// Card id per item; mCids[0] == 0 marks the data as not ready.
	/// </summary>
	private int[] mCids = new int[ITEM_COUNTS];
    public BagMain bagContainer;

    private Camera mCamera;

    public AudioClip audioCardSwitch;
    public AudioClip audioCardFlip;

	private bool mEnableClick;
    private bool mEnableRoll;

    private CardStage mStageUI;
    private bool mButtonShowed;

    /// <summary>
    /// While mAutoOpening is set, Update ignores user input and only consumes the one-shot trigger
    /// filled by autoOpenCards.
    /// </summary>
    private bool mAutoOpening = false;
    private bool mAutoClickTrigger = false;
    private int mAutoIndexDist = -1;
    private int mAutoHitIndex = -1;

    public void EnableClick(bool value)
    {
        mEnableClick = value;
    }

    public void EnableRoll(bool value)
    {
        mEnableRoll = value;
    }

    private void Awake()
    {
        // Awake caches the camera and the CardStage UI, then hides this object until a caller
        // shows it.
        mCamera = StageCamera.GetComponent<Camera>();
        mStageUI = GameObject.Find("CardStage").GetComponent<CardStage>();
        gameObject.SetActive(false);
    }

    // Instantiate and initialize prefabs
    public void InstantiateCards()
    {
        // Only the lists are cleared here; the old items are destroyed by Reset.
        mItems.Clear();
        mCards.Clear();
        for (int i = 0; i < ITEM_COUNTS; i++) {
            // Each item spawns at its own anchor, so with mRollOffset 0 item i starts in slot i.
            GameObject item = Instantiate(ItemPrefab, ItemAnchors[i].transform.position, Quaternion.identity) as GameObject;
            item.transform.parent = transform;
            item.layer = gameObject.layer;
            item.transform.localScale = ItemPrefab.transform.localScale;

            // The widget is swapped for a panel so each card draws at its own depth, which
            // updateCardDepth changes as cards pass each other.
            Destroy(item.GetComponent<UIWidget>());
            UIPanel panel = NGUITools.AddMissingComponent<UIPanel>(item);
            panel.depth = depthOfIndex(i);

            // Setting the target to the current position makes reachTargetPos true before any
            // roll, so the front card can flip without rolling.
            mItemTargetPos[i] = item.transform.position;
            mItems.Add(item);
            mCards.Add(item.transform.FindChild("Card").gameObject);

            // Lets a raycast hit on the item be mapped back to its index.
            ItemIndex index = mItems[i].AddComponent("ItemIndex") as ItemIndex;
            index.index = i;
			// Cards start face-down.
			mCards[i].GetComponent<UIDoubleFace>().SetAsFrontFace(false);
        }

		// Data stays not ready until UpdateCardsInfo supplies ids.
		mCids[0] = 0;
    }

	public void UpdateCardsInfo(int[] cids) {
		// The check only logs; the loop below still reads five entries from cids.
		if (cids.Length != ITEM_COUNTS) {
            GLog.Error("cids.Length should equals FIVE.");
		}
		// Keeps the caller's array reference rather than a copy.
		mCids = cids;
		for (int i=0; i < ITEM_COUNTS; i++) {
			mItems[i].transform.FindChild("Card/FrontFace").GetComponent<CardDetail>().UpdateCardInfo(cids[i]);
			mItems[i].GetComponent<BagCardGlow>().InitData(cids[i]);
			mItems[i].GetComponent<BagCardGlow>().Glow(false, true);
		}
	}

	public bool IsDataReady() { 
		// Relies on card id 0 never being a real card.
		return !(mCids[0] == 0);
	}

    public void PlayAppearAnim()
    {
        StartCoroutine(playAppearAnim());
    }

    IEnumerator playAppearAnim()
    {
        // Items burst from AnchorCenter to each anchor's ExplodePos in 0.2 s, then settle onto the
        // anchor itself in 0.3 s.
        Transform anchorCenter = transform.FindChild("AnchorCenter");
        float explodeTime = 0.2f;
        float moveBackTime = 0.3f;

        for (int i = 0; i < ITEM_COUNTS; i++) {
            Transform explodePos = ItemAnchors[i].transform.FindChild("ExplodePos");
            Vector3 scale = ItemPrefab.transform.localScale;
            NGUITools.AddMissingComponent<TransformTo>(mItems[i]).TransformToTarget(
                anchorCenter.position, anchorCenter.rotation, scale,
                explodePos.position, explodePos.rotation, scale, explodeTime, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
        }

        // Waiting lets the burst tweens finish before the settle tweens restart TransformTo on the
        // same items.
        yield return new WaitForSeconds(explodeTime);

        for (int i = 0; i < ITEM_COUNTS; i++) {
            Transform explodeStartPos = ItemAnchors[i].transform.FindChild("ExplodePos");
            Transform anchor = ItemAnchors[i].transform;
            Vector3 scale = ItemPrefab.transform.localScale;
            NGUITools.AddMissingComponent<TransformTo>(mItems[i]).TransformToTarget(
                explodeStartPos.position, explodeStartPos.rotation, scale,
				anchor.position, Quaternion.identity, scale, moveBackTime, GCurve.GetCurve("Popup1"));
        }

        yield return new WaitForSeconds(moveBackTime);
        // Rolling is allowed once the cards settle; clicking may wait a further 0.5 s when the
        // bootcamp step manager reports it executed steps.
        mEnableRoll = true;

        if (BootcampStepMgr.Instance.ExecuteAll()) {
            yield return new WaitForSeconds(0.5f);
        }

        mEnableClick = true;

        // Show the "one click" button
        mStageUI.ShowOneClickButton();
    }

    public void AutoOpenCards()
    {
        StartCoroutine(autoOpenCards());
    }

    IEnumerator autoOpenCards()
    {
        mAutoOpening = true;
        mAutoIndexDist = -1;
        mAutoHitIndex = -1;
        for (int i = 0; i < ITEM_COUNTS; i++) {
            // The item in slot i is item current(i + mRollOffset), the inverse of slot =
            // current(item - mRollOffset).
            bool cardOpened = mItemIsRotating[current(i+mRollOffset)];
            if (!cardOpened) {
                // Trigger
                mAutoIndexDist = i;
                // Rolling by i brings this card to slot 0; with i = 0 nothing rolls and the front
                // card just flips.
                mAutoHitIndex = current(i+mRollOffset);
                mAutoClickTrigger = true;
                GLog.Log("mAutoIndexDist = " + mAutoIndexDist);
                GLog.Log("mAutoHitIndex = " + mAutoHitIndex);
                GLog.Log("mRollOffset = " + mRollOffset);

                // Waiting for reaching destination
                while (!mItemIsRotating[mAutoHitIndex]) {
                    yield return null;
                }
                // After the reset to 0 the loop's i++ makes the scan resume at slot 1, since slot
                // 0 now holds the card just opened. Example: offset 0 and slot 2 unopened gives a
                // roll of 2, the card flips at the front, and the scan continues from slot 1.
                yield return new WaitForSeconds(1);

                // Restart automatically
                i = 0;
            }
        }
        // Reached only after a full pass finds every slot's card rotating.
        mAutoOpening = false;
    }

    public void PlayDisapearAnim()
    {
        for (int i = 0; i < ITEM_COUNTS; i++) {
            mItems[i].GetComponent<BagCardGlow>().PlayGlowDisappearAnim();
            mItems[i].GetComponent<BagCardGlow>().Glow(false, false);
        }
    }

    public void Reset()
    {
        foreach (GameObject item in mItems) {
            Destroy(item);
        }

        for (int i = 0; i < ITEM_COUNTS; i++) {
            // Targets go back to the anchors, matching mRollOffset 0 below.
            mItemTargetPos[i] = ItemAnchors[i].transform.position;
            mMoveVelocity[i] = Vector3.zero;
            mItemRotateTrigger[i] = false;
            mItemRollReachDest[i] = false;
            mLastEulerY[i] = 0;
            mRotateCCW[i] = false;
            mItemIsRotating[i] = false;
        }
		// Marks data not ready again, which stops Update until new ids arrive.
		mCids[0] = 0;
        mValidTargetPos = false;
        // With offset 0, each item's slot equals its index again.
        mRollOffset = 0;

        mButtonShowed = false;
        mEnableRoll = false;

        mAutoOpening = false;

        mStageUI.Hide();
    }

    void OnDisable()
    {
        Reset();
    }

    void Update()
    {
        // This early return also pauses any rolling and turning while clicks are disabled.
        if (!mEnableClick || !IsDataReady()) {
            return;
        }

        int indexDist = -1;
        ItemIndex hitObj = null;
        int hitIndex = -1;
        bool clicked = false;

        // Slide-RollHorizontal
        if (mEnableRoll) {
            // Rolling by 4 equals rolling back by 1 modulo 5, so each card moves from slot s to
            // s+1; a left swipe rolls by 1, from s to s-1. When both swipes report, the left one
            // wins.
            if (GInput.Instance.GetSlideRightEnd(SLIDE_SENCITIVITY)) {
                indexDist = 4;
			}
			if (GInput.Instance.GetSlideLeftEnd(SLIDE_SENCITIVITY)) {
                indexDist = 1;
			}
        }

        // Clicked
		if (GInput.Instance.GetClickTouch (-1)) {
            clicked = true;
		}

        if (clicked) {
            Ray ray = mCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // Only hits on direct children of this object count as card hits.
            if (Physics.Raycast(ray, out hit)) {
                GameObject itemObj = hit.transform.gameObject;
                // Card parent hit
                if (itemObj.transform.parent != null
                    && itemObj.transform.parent.gameObject == gameObject) {
                    hitObj = itemObj.GetComponent<ItemIndex>();
                    if (hitObj == null) {
                        GLog.Error("ItemIndex shouldn't be null.");
                    } else {
                        // Because mItems[k] has index k, this is current(hitIndex - mRollOffset),
                        // the slot the card now occupies; rolling by that moves it to slot 0.
                        // Example: offset 1 and a click on item 3, which is in slot 2, give a roll
                        // of 2 and target slot current(3 - 3) = 0.
                        indexDist = current(hitObj.index - mItems[current(mRollOffset)].GetComponent<ItemIndex>().index);
					    hitIndex = hitObj.index;
                    }
                }
            }
        }

        // Auto opening
        if (mAutoOpening) {
            // Any user click or swipe read this frame is discarded in favour of the one-shot
            // trigger.
            if (mAutoClickTrigger) {
                indexDist = mAutoIndexDist;
                hitIndex = mAutoHitIndex;
                mAutoClickTrigger = false;
            } else {
                indexDist = -1;
                hitIndex = -1;
            }
        }

        if (indexDist != -1) {
            // Calculate relative index amount
            if (indexDist != 0) {
                // An indexDist of 0 means the card is already at the front: no roll happens and
                // mIndexDist keeps its previous value.
                mIndexDist = indexDist;
                mRollOffset += mIndexDist;

                mValidTargetPos = true;
                // Update target positions
                for (int i = 0; i < ITEM_COUNTS; i++) {
                    // Calculate target positions
                    Vector3 targetPos = ItemAnchors[current(i - mRollOffset)].transform.position;
                    // After the offset update, item i's slot is current(i - mRollOffset).
                    mItemTargetPos[i] = targetPos;

                    // Starting from the actual position lets a roll that interrupts a running one
                    // continue without a jump.
                    mItemStartPos[i] = mItems[i].transform.position;

                    // The dummy restarts at the item's pre-roll anchor.
                    mItemDummyPos[i] = ItemAnchors[current(i - (mRollOffset - mIndexDist))].transform.position;
                }

                // VFX, SFX
                NGUITools.PlaySound(audioCardSwitch);
            }

            if (hitIndex != -1) {
                // The turn direction is decided only once per card.
                if (!mItemRotateTrigger[hitIndex]) {
                    // rotate counter-clockwise
                    if (current(hitIndex-(mRollOffset-mIndexDist)) == 1 || current(hitIndex-(mRollOffset-mIndexDist)) == 2) {
                        // The slot comes from the pre-roll offset; cards whose slot there is 1 or
                        // 2 turn to -180.
                        mRotateCCW[hitIndex] = true;
                    }
                }

                mItemRotateTrigger[hitIndex] = true;

                // Show the button
                if (allCardsOpened() && !mButtonShowed) {
                    // The call is delayed by 0.5 s; showButton's guard keeps repeated scheduling
                    // from showing the button twice.
                    Invoke("showButton", 0.5f);
                }
            }
        }

        // Rolling
        if (mValidTargetPos) {
            // Runs every frame once any roll has happened, and re-sorts depths after the loop.
            for (int i = 0; i < ITEM_COUNTS; i++) {
                // Pre-roll anchor, from which progress toward the target is measured.
                Vector3 dstAnchorPos = ItemAnchors[current(i - (mRollOffset - mIndexDist))].transform.position;
                // Despite its name, oneStep is true for rolls of 2 or 3 slots, which use the
                // two-segment curve and the longer smooth time.
                bool oneStep = false;
                float moveSmoothTime = moveSmoothTimeOneStep;
                if (mIndexDist == 2) {
                    oneStep = true;
                    moveSmoothTime = moveSmoothTimeTwoSteps;
                }
                if (mIndexDist == 3) {
                    oneStep = true;
                    moveSmoothTime = moveSmoothTimeTwoSteps;
                }

                Vector3 velocity = mMoveVelocity[i];
                float locationAmount = 0;   // The location between the start and end which range from 0 to 1
                // Smooth dampping
                if (mIndexDist != 0) {
                    mItemDummyPos[i] = Vector3.SmoothDamp(mItemDummyPos[i], mItemTargetPos[i], ref velocity, moveSmoothTime);    
                    mMoveVelocity[i] = velocity;
                }

                // Analyze location amount
                locationAmount = middlePosLocationAmount(dstAnchorPos, mItemTargetPos[i], mItemDummyPos[i]);

                // Hermite interpolation
                if (oneStep) {
                    // locationAmount is the dummy's progress from the pre-roll anchor to the
                    // target along the axis with the most change; for example, dummy x 1 on a move
                    // from x 0 to 4 gives 0.25.
                    mItems[i].transform.position = calcHermitInterplationPos(i, locationAmount, mItemStartPos[i]);
                } else {
                    mItems[i].transform.position = calcHermitInterplationPosOneStep(i, locationAmount, mItemStartPos[i]);
                }
            }

            // Update the depth of item
            updateCardDepth();
        }


        // Rotating
        for (int i = 0; i < ITEM_COUNTS; i++) {
            // Start rotate
            if (mItemRotateTrigger[i] && reachTargetPos(i) && !mItemRollReachDest[i]) {
                // Flipping starts only once the card is within DIST_TOLERANCE of its target, so a
                // clicked side card first rolls to the front.
                mItemRollReachDest[i] = true;
                StartCoroutine(turnCard(i));
            }
            // Continue rotate
            if (mItemIsRotating[i]) {
                // SmoothDamp continues from the last stored angle; only Y is overwritten, keeping
                // the X and Z of the current rotation.
                float targetEulerY = 180;
                if (mRotateCCW[i]) {
                    targetEulerY = -180;
                }
                float curEulerY = mLastEulerY[i];
                curEulerY = Mathf.SmoothDamp(curEulerY, targetEulerY, ref mRotateVelocity[i], rotateSmoothTime); 

                mLastEulerY[i] = curEulerY;

                Vector3 eulerAng = mCards[i].transform.rotation.eulerAngles;
                eulerAng.y = curEulerY;
                mCards[i].transform.rotation = Quaternion.Euler(eulerAng);

                mItemIsRotating[i] = true;
            }
        }
    }

    IEnumerator turnCard(int i)
    {
        // Play VFX, SFX, such as camera Shake
        GameConfig.CardData cardData = GameConfig.Prop.propCard.Get(mCids[i]);
        if (cardData.Args.Color > 2) {
            // Smoke spawns first; after a 0.1 s wait the camera shakes.
            playTurnCardSfx(i, cardData.Args.Color);

            // Shake
            yield return new WaitForSeconds(DIST_TOLERANCE);
            Vector3 shakeRange = new Vector3(0.2f,0.1f,0);
            float shakeTime = 0.15f;
            // Example: color 4 shakes by (0.26, 0.13, 0) for 0.15 s; color 5 and above also lasts
            // 0.2 s.
            if (cardData.Args.Color > 3) {
                shakeRange *= 1.3f;
            }
            if (cardData.Args.Color > 4) {
                shakeTime = 0.2f;
            }
            NGUITools.AddMissingComponent<Shake>(StageCamera).Play(shakeRange, 15, shakeTime, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN_FALL), true, Shake.Space.WORLD, null);
            // Waiting out the shake means the flip sound and rotation start only after it ends.
            yield return new WaitForSeconds(shakeTime);
        }
        NGUITools.PlaySound(audioCardFlip);
        mItemIsRotating[i] = true;
    }

    private void playTurnCardSfx(int i, int color)
    {
        // Spawn particle
        GameObject smokePrefab = Resources.Load<GameObject>("Prefabs/UI/Particles/TurnCardSmoke");
        // The prefab is loaded on each flip and parented to the item so the smoke follows it.
        GameObject smokeObj = NGUITools.AddChild(mItems[i], smokePrefab);
        SpriteParticleEmitter emitter = smokeObj.GetComponent<SpriteParticleEmitter>();
        emitter.tintColor = GlowOutline.GetColorByCardColor(color);

        // Change emission rate
        float emissionRateScales = 1f;
        // 如果是带颜色类型,烟雾粒子发射率(emission rate)按颜色来变化(R:x1,SR:x1.2,SSR:x2,UR:x2.8,LR:x3.6)
        switch (color) {
            // Colors outside 3 to 6 keep a factor of 1.
            case 3:
                emissionRateScales = 1.2f;
                break;
            case 4:
                emissionRateScales = 2.0f;
                break;
            case 5:
                emissionRateScales = 2.8f;
                break;
            case 6:
                emissionRateScales = 3.6f;
                break;
        }
        // Scales only this spawned emitter's burst range.
        emitter.minEmissionBurst *= emissionRateScales;
        emitter.maxEmissionBurst *= emissionRateScales;
    }

    private bool allCardsOpened()
    {
        // Checks trigger flags, so a card counts as soon as it is clicked, before its flip
        // finishes.
        bool flag = true;
        for (int i = 0; i < ITEM_COUNTS; i++) {
            if (!mItemRotateTrigger[i]) {
                flag = false;
                break;
            }
        }
        return flag;
    }

    /// <summary>
    /// Called by name through Invoke; the guard makes several scheduled calls show the button only
    /// once.
    /// </summary>
    private void showButton()
    {
        if (mButtonShowed) {
            return;
        }
        mStageUI.ShowButton();
        mButtonShowed = true;
    }

    // Set which item in the front
    private void updateCardDepth()
    {
        // Each item's rank in the sorted z array sets its depth to BASE_DEPTH + 4 - rank, so rank
        // 0 gets 14 and rank 4 gets 10.
        float[] depthToSort = new float[ITEM_COUNTS];
        for (int i = 0; i < ITEM_COUNTS; i++) {
            depthToSort[i] = mItems[i].transform.position.z;
        }
        GMath.BubbleSort(depthToSort);

        for (int i = 0; i < ITEM_COUNTS; i++) {
            float depth = mItems[i].transform.position.z;
            int indexAfterSort = -1;
            for (int j = 0; j < ITEM_COUNTS; j++) {
                // Items with z equal within 0.0001 match the same first rank and share a depth.
                if (GMath.FloatEqual(depth, depthToSort[j], 0.0001f)) {
                    indexAfterSort = j;
                    break;
                }
            }
            // Only logs; the depth then becomes BASE_DEPTH + 5, that is 15.
            if (indexAfterSort == -1) {
                GLog.Error("indexAfterSort shouldn't be -1.");
            }

            UIPanel panel = mItems[i].GetComponent<UIPanel>();
            int oldDepth = panel.depth;
            panel.depth = BASE_DEPTH + (ITEM_COUNTS - 1 - indexAfterSort);
            // SetDirty and the log run only when the depth actually changes.
            if (panel.depth != oldDepth) {
                panel.SetDirty();
                GLog.Log(string.Format("update panel depth from {0} to {1}.", oldDepth, panel.depth));
            }
        }
    }

    // Distinct the depth based on the location of index
    private int depthOfIndex(int index)
    {
        // Starting depths: slot 0 gets 12, slots 1 and 4 get 11, and slots 2 and 3 or any other
        // index get 10, so the front card draws on top.
        if (index == 0) {
            return BASE_DEPTH + (ITEM_COUNTS - 3);
        } else if ((index == 1) || (index == 4)) {
            return BASE_DEPTH + (ITEM_COUNTS - 4);
        } else if ((index == 2) || (index == 3)) {
            return BASE_DEPTH;
        } else {
            return BASE_DEPTH;
        }
    }

    // Return whether the item has reached to the target position
    private bool reachTargetPos(int i)
    {
        // Straight-line distance, so all three axes must be close.
        return (Vector3.Distance(mItems[i].transform.position, mItemTargetPos[i]) < DIST_TOLERANCE);
    }

    // Loop the index to [0..ITEM_COUNTS-1]
    private int current(int index)
    {
        // Adding 500, a multiple of 5, keeps the remainder mod 5; for example current(-3) becomes
        // 497, giving 2. Each loop pass adds only 500, so a very negative index loops many times.
        while (index < 0) {
            index += 500;
        }
        return index % ITEM_COUNTS;
    }

    /// <summary>
    /// Example: next(4) is 0, and next(-1) becomes 499, giving 0.
    /// </summary>
    private int next(int index)
    {
        while (index < 0) {
            index += 500;
        }
        return (index + 1) % ITEM_COUNTS;
    }

    /// <summary>
    /// Example: previous(0) becomes 500, giving 499 % 5 = 4.
    /// </summary>
    private int previous(int index)
    {
        while (index - 1 < 0) {
            index += 500;
        }
        return (index - 1) % ITEM_COUNTS;
    }

    /// <summary>
    /// Used for rolls of 1 or 4 slots: one Hermite segment from startPos to the target anchor p.
    /// The tangents are Catmull-Rom style and scaled by hermitFactorOneStep, using mp, one slot
    /// past the pre-roll slot, and pn, one slot before the target.
    /// </summary>
    private Vector3 calcHermitInterplationPosOneStep(int i, float weightFactor, Vector3 startPos)
    {
        Vector3 targetPos = Vector3.zero;

        Vector3 p = ItemAnchors[current(i - mRollOffset)].transform.position;   // End
        Vector3 mp = ItemAnchors[current(i - (mRollOffset - mIndexDist - 1))].transform.position; // left mid point
        Vector3 pn = ItemAnchors[current(i - (mRollOffset + 1))].transform.position;    // right
        // The start tangent mixes the pull away from mp with the chord to p; the end tangent mixes
        // the chord with the direction from p on to pn.
        Vector3 t1 = 0.5f * (hermitFactorOneStep * (startPos - mp) + (p - startPos));
        Vector3 t2 = 0.5f * ((p - startPos) + hermitFactorOneStep * (pn - p) );
        targetPos = hermiteInterpolation(startPos, t1, p, t2, weightFactor);

        return targetPos;
    }

    // Calculate the interpolation position
    private Vector3 calcHermitInterplationPos(int i, float weightFactor, Vector3 startPos)
    {
        // For rolls of 2 or 3 slots the card passes an intermediate anchor mp: one slot below its
        // pre-roll slot for 2, one above for 3. For example, with mIndexDist 3 a card in slot 2
        // goes through slot 3 to slot 4, since 2 - 3 = -1 wraps to 4.
        Vector3 targetPos = Vector3.zero;

        Vector3 p = ItemAnchors[current(i - mRollOffset)].transform.position;   // End
        Vector3 mp = Vector3.zero;  // mid point
        Vector3 mp2 = Vector3.zero;  // mid point2
        Vector3 pn = Vector3.zero;    // next point
        // mp2 lies on the far side of the start and pn beyond the end; both only shape the
        // tangents.
        if (mIndexDist == 2) {
            mp = ItemAnchors[current(i - (mRollOffset - mIndexDist + 1))].transform.position;
            mp2 = ItemAnchors[current(i - (mRollOffset - mIndexDist - 1))].transform.position;
            pn = ItemAnchors[current(i - (mRollOffset + 1))].transform.position;

            // middle card's depth on top of all l other cards
            if (current(i - (mRollOffset - mIndexDist + 1)) == 0) {
                mp.z += frontCardOffsetDist;
            }
        } 
        if (mIndexDist == 3) {
            mp = ItemAnchors[current(i - (mRollOffset - mIndexDist - 1))].transform.position;
            mp2 = ItemAnchors[current(i - (mRollOffset - mIndexDist + 1))].transform.position;
            pn = ItemAnchors[current(i - (mRollOffset - 1))].transform.position;

            // middle card's depth on top of all l other cards
            if (current(i - (mRollOffset - mIndexDist - 1)) == 0) {
                mp.z += frontCardOffsetDist;
            }
        } 

        Vector3 shift1 = mp - startPos;
        Vector3 shift2 = p - mp;
        // When start, mp and p coincide there is no path, so the item stays put.
        if ((shift1.magnitude + shift2.magnitude) == 0) {
            return startPos;
        }
        // Share of path length before mp. Example: 1 and 3 give 0.25; a weight of 0.1 then uses
        // the first segment at t = 0.4, and 0.625 uses the second at (0.625 - 0.25) / 0.75 = 0.5.
        float locationAmount = shift1.magnitude / (shift1.magnitude + shift2.magnitude);
        if (locationAmount == 0) {
            // Point doesn't come across point 'p'
            return startPos;
        }
        if ((1-locationAmount) == 0) {
            return p;
        }

        if (weightFactor < locationAmount) {
            Vector3 t3 = 0.5f * (hermitFactor * (startPos - mp2) + (mp - startPos) );
            Vector3 t4 = 0.5f * (p - startPos);
            targetPos = hermiteInterpolation(startPos, t3, mp, t4, weightFactor / locationAmount);
        } else {
            Vector3 t5 = 0.5f * (p - startPos);
            Vector3 t6 = 0.5f * (p - mp + hermitFactor * (pn - p) );
            targetPos = hermiteInterpolation(mp, t5, p, t6, (weightFactor - locationAmount) / (1-locationAmount));
        }

        return targetPos;    
    }

    private float middlePosLocationAmount(Vector3 startPos, Vector3 endPos, Vector3 middlePos)
    {
        // Uses the axis with the largest change: x by default, y if it beats both x and z,
        // otherwise z if it beats x.
        float start = startPos.x;
        float mid = middlePos.x;
        float end = endPos.x;
        Vector3 shift = endPos - startPos;
        if (Mathf.Abs(shift.y) > Mathf.Abs(shift.x)) {
            if (Mathf.Abs(shift.y) > Mathf.Abs(shift.z)) {
                start = startPos.y;
                mid = middlePos.y;
                end = endPos.y;
            }
            else {
                start = startPos.z;
                mid = middlePos.z;
                end = endPos.z;
            }
        }
        else if (Mathf.Abs(shift.z) > Mathf.Abs(shift.x)) {
            start = startPos.z;
            mid = middlePos.z;
            end = endPos.z;
        }

        // With no change on that axis the result is 0, so the Hermite curve stays at its start.
        if (end-start == 0) {
            return 0;
        }
        // The ratio is not clamped and leaves 0..1 if mid lies outside start and end.
        return (mid-start)/(end-start);
    }

    // FORMULA #1 => P(t) = (2t^3 - 3t^2 + 1)P0 + (-2t^3 + 3t^2)P1 + (t^3 - 2t^2 + t)T0 + (t^3 -t^2)T1
    // v1 is the beginning vector position 
    // v2 is the end vector position
    // t1 is the tangent (away from v1) at the beginning
    // t2 is the tangent (towards v2) at the end
    // weightFactor is the value between 0 and 1 where 0 = v1 and 1 = v2 
    private Vector3 hermiteInterpolation(Vector3 v1, Vector3 t1, Vector3 v2, Vector3 t2, float weightFactor)
    {
        // Example: at t = 0.5 the four bases are 0.5, 0.5, 0.125 and -0.125.
        Vector3 finalPosition = v1;
        float t = weightFactor;
        float t_2 = t * t;
        float t_3 = t * t * t;
      
        float h1 = 2 * t_3 - 3 * t_2 + 1;         // calculate basis function 1
        float h2 = -2 * t_3 + 3 * t_2;            // calculate basis function 2
        float h3 = t_3 - 2 * t_2 + t;               // calculate basis function 3
        float h4 = t_3 - t_2;                     // calculate basis function 4
      
        finalPosition = h1 * v1 +                       // multiply and sum all functions
                   h2 * v2 +                       // together to build the interpolated
                   h3 * t1 +                       // point along the curve.
                   h4 * t2;
        
        return finalPosition;
    }
}
