/*
 * Shows one card at the SingleCardAnchor. InstantiateSingleCard spawns it face-down,
 * UpdateCardInfo fills its front face and glow and sets cardId, and PlayAppearAnim pops it in
 * before clicks are enabled. In Update, a raycast click on the card starts turnCard once and
 * schedules the confirm button; while mRotateStarts is set, the card's Y angle is smooth-damped
 * toward 180 each frame. Reset, also run from OnDisable, destroys the card and clears the flags.
 */
using UnityEngine;
using System.Collections;

public class SingleCard : MonoBehaviour
{
    public GameObject StageCamera;
    public GameObject ItemPrefab;    
    /// <summary>
    /// 0 means no card data; IsDataReady, and through it Update, rely on this.
    /// </summary>
    public int cardId { get; set; }
    public float rotateSmoothTime = 0.4f;
    private float mRotateVelocity = 0f;
    /// <summary>
    /// Set at the start of turnCard and never cleared until Reset.
    /// </summary>
    private bool mRotateStarts = false;
    private float mEulerY = 0f;
    public AudioClip audioCardFlip;

    private Camera mCamera;
    /// <summary>
    /// Found by name in Awake; both the card and the smoke are placed here.
    /// </summary>
    private GameObject mAnchor;
    private GameObject mCard;
    public BagMain bagContainer;

    private CardStage mStageUI;
    private bool mButtonShowed = false;
    /// <summary>
    /// Stays false until PlayAppearAnim finishes; Reset does not clear it.
    /// </summary>
    private bool mEnableClick = false;

    private void Awake()
    {
        mCamera = StageCamera.GetComponent<Camera>();
        mAnchor = GameObject.Find("SingleCardAnchor");
        mStageUI = GameObject.Find("CardStage").GetComponent<CardStage>();
        gameObject.SetActive(false);
    }

    public void PlayDisapearAnim()
    {      
        mCard.GetComponent<BagCardGlow>().PlayGlowDisappearAnim();
        mCard.GetComponent<BagCardGlow>().Glow(false, false);
    }

    public void Reset()
    {     
        // After Reset, InstantiateSingleCard must run again before UpdateCardInfo.
        Destroy(mCard);
        cardId = 0;
        mRotateVelocity = 0f;
        mRotateStarts = false;
        mEulerY = 0f;
        mButtonShowed = false;
        mStageUI.Hide();
    }

    void OnDisable()
    {
        Reset();
    }

    public void InstantiateSingleCard()
    {
        mCard = Instantiate(ItemPrefab, mAnchor.transform.position, Quaternion.identity) as GameObject;
        mCard.transform.parent = transform;
        mCard.layer = gameObject.layer;
        // Stays 0 until UpdateCardInfo supplies an id.
        cardId = 0;
        mCard.transform.localScale = ItemPrefab.transform.localScale;

        // The widget is swapped for a panel fixed at depth 10.
        Destroy(mCard.GetComponent<UIWidget>());
        UIPanel panel = NGUITools.AddMissingComponent<UIPanel>(mCard);
        panel.depth = 10;
        // The card starts face-down.
        mCard.transform.FindChild("Card").GetComponent<UIDoubleFace>().SetAsFrontFace(false);
    }

    public void UpdateCardInfo(int cid)
    {
        cardId = cid;

        mCard.transform.FindChild("Card/FrontFace").GetComponent<CardDetail>().UpdateCardInfo(cid);
        mCard.GetComponent<BagCardGlow>().InitData(cid);
        mCard.GetComponent<BagCardGlow>().Glow(false, true);
    }

    public bool IsDataReady()
    {
        return !(cardId == 0);
    }

    public void PlayAppearAnim()
    {
        StartCoroutine(playAppearAnim());
    }

    IEnumerator playAppearAnim()
    {
        Vector3 curLocalScale = mCard.transform.localScale;
		// Scales from 10% to full size in 0.3 s, and the wait matches that time.
		NGUITools.AddMissingComponent<TweenScaleAnim>(mCard).Play(0.1f * curLocalScale, curLocalScale, 0.3f, GCurve.GetCurve(GCurve.CurveType.POPUP_PANEL), null);
        yield return new WaitForSeconds(0.3f);

        // Waits an extra 0.3 s when the bootcamp step manager reports it executed steps.
        if (BootcampStepMgr.Instance.ExecuteAll()) {
            yield return new WaitForSeconds(0.3f);
        }

        mEnableClick = true;
    }

    void Update()
    {
        if (!mEnableClick || !IsDataReady()) {
            return;
        }

        if (GInput.Instance.GetClickTouch(0.05f)) {
            Ray ray = mCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit)) {
                GameObject obj = hit.transform.gameObject;
                // Only hits on direct children of this object count.
                if (obj.transform.parent == null) {
                    return;
                }
                if (obj.transform.parent.gameObject == gameObject) {
                    // Start rotating
                    if (!mRotateStarts) {
                        // One flip per card; repeated clicks only reschedule showButton, which
                        // shows the button once.
                        StartCoroutine(turnCard());
                    }

                    if(!mButtonShowed ){
                        Invoke("showButton", 0.5f);
                    }
                }
            }
        }
        // Continue rotation
        if (mRotateStarts) {
            // Always turns to 180; this class has no counter-clockwise case.
            float targetEulerY = 180;
            mEulerY = Mathf.SmoothDamp(mEulerY, targetEulerY, ref mRotateVelocity, rotateSmoothTime);
            Vector3 eulerAng = mCard.transform.rotation.eulerAngles;
            eulerAng.y = mEulerY;
            mCard.transform.rotation = Quaternion.Euler(eulerAng);
        }
    }

    IEnumerator turnCard()
    {
        // Set before the delay, so rotation begins at once and overlaps the shake, and a second
        // click cannot start another coroutine.
        mRotateStarts = true;
        // Play VFX, SFX, such as camera Shake
        yield return new WaitForSeconds(0.1f);
        GameConfig.CardData cardData = GameConfig.Prop.propCard.Get(cardId);
		// Every color except 2 gets effects, colors below 2 included; color 3 shakes at the base
		// range for 0.15 s.
		if (cardData.Args.Color != 2) {
			Vector3 shakeRange = new Vector3(0.2f, 0.1f, 0);
			float shakeTime = 0.15f;
			if (cardData.Args.Color > 3) {
				shakeRange *= 1.3f;
			}
			if (cardData.Args.Color > 4) {
				shakeTime = 0.2f;
			}
			NGUITools.AddMissingComponent<Shake>(StageCamera).Play(shakeRange, 15, shakeTime, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN_FALL), true, Shake.Space.WORLD, null);

			playTurnCardSfx(cardData.Args.Color);
			yield return new WaitForSeconds(shakeTime);
		}
        NGUITools.PlaySound(audioCardFlip);
    }

    private void playTurnCardSfx(int color)
    {
        // Spawn particle
        GameObject smokePrefab = Resources.Load<GameObject>("Prefabs/UI/Particles/TurnCardSmoke");
        GameObject smokeObj = NGUITools.AddChild(mAnchor, smokePrefab);
        // The smoke is parented to the anchor and given the UI Root object's scale.
        smokeObj.transform.localScale = GameObject.Find("UI Root").transform.localScale;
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
        emitter.minEmissionBurst *= emissionRateScales;
        emitter.maxEmissionBurst *= emissionRateScales;
    }

    private void showButton()
    {
        // Guards against several scheduled calls showing the button twice.
        if (mButtonShowed) {
            return;
        }
        mStageUI.ShowButton();
        mButtonShowed = true;
    }
}
