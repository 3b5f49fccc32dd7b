/*
 * Plays a portrait-shattering effect under a given parent. The panel is reused or created under
 * that parent, takes the portrait object under its own transform, and runs a timed sequence.
 * During the first second a crack fades in, and the portrait shakes and then fades out. After
 * that, light, dust, flying pieces, smoke, a camera shake and a blue light fire together.
 */
using UnityEngine;
using System.Collections;

public class PortraitExplodePanel : MonoBehaviour {

  private GameObject mPieces = null;
  private GameObject mCrack = null;
  private GameObject mSmoke = null;
  private GameObject mLight = null;
  private GameObject mDust = null;
  private GameObject mBlueLight = null;

  private GameObject mPortraitGO = null;

  public float val1 = 1;
  public float val2 = 1;
  public float val3 = 1;
  public int ival1 = 10;

  private static PortraitExplodePanel create(GameObject parent) {
    // Checks the parent's children for an existing panel before loading the prefab, so repeated
    // calls under the same parent reuse one panel.
    PortraitExplodePanel p = parent.GetComponentInChildren<PortraitExplodePanel>();
    if (p == null) {
      GameObject prefabPanel = Resources.Load<GameObject>("Prefabs/UI/Battle/PortraitExplodePanel");
      GameObject instance = NGUITools.AddChild(parent, prefabPanel);
      p = instance.GetComponent<PortraitExplodePanel>();
    }
    return p;
  }

  // 显示爆炸效果
  public static void Show(GameObject parent, GameObject portraitGO) {
    var panel = create(parent);
    panel.PlayExplodeAnim(portraitGO);
  }

  public void PlayExplodeAnim(GameObject portraitGO) {
    // The portrait is stored before the coroutine starts because both playExplodeAnim and
    // showCrack read it.
    mPortraitGO = portraitGO;
    StartCoroutine(playExplodeAnim());
  }
  

  void Awake() {
    // Each named child must exist in the prefab, since a missing one makes FindChild return null
    // and the gameObject access throw.
    mPieces = transform.FindChild("PortraitPieces").gameObject;
    mCrack = transform.FindChild("Crack").gameObject;
    mSmoke = transform.FindChild("Smoke").gameObject;
    mLight = transform.FindChild("Light").gameObject;
    mDust = transform.FindChild("Dust").gameObject;
    mBlueLight = transform.FindChild("BlueLight").gameObject;
  }

  IEnumerator playExplodeAnim() {

    // Disables the portrait's collider and reparents it under this panel; MarkParentAsChanged
    // makes NGUI widgets look up their new panel.
    NGUIHelper.EnableCollider(mPortraitGO, false);
    mPortraitGO.transform.parent = transform;
    NGUITools.MarkParentAsChanged(mPortraitGO);

    StartCoroutine(showCrack());
    // showCrack runs alongside; this one-second wait matches its 0.7 s and 0.3 s steps, so the
    // burst starts just as the portrait begins fading out.
    yield return new WaitForSeconds(1f);
    NGUITools.AddMissingComponent<SpriteAnim>(mLight).PlayOnce(30, null);
    showDust();
    showPieces();

    StartCoroutine(showSmoke());
    shakeCamera();

    NGUITools.AddMissingComponent<SpriteAnim>(mBlueLight).PlayOnce(30, null);
  }

  void showPieces() {
    mPieces.animation.Play("PortraitFlyApart");
  }

  void shakeCamera() {
    // Adds Shake to the main camera if it is missing, then shakes it for 0.4 s over one unit on
    // each axis.
    Shake shakeCamera = NGUITools.AddMissingComponent<Shake>(Camera.main.gameObject);
    shakeCamera.shakeTime = 0.4f;
    shakeCamera.shakeRange = new Vector3(1, 1, 1);
    shakeCamera.StartShake();
  }

  void shakePortrait() {
    animation.Play("PortraitShake");
  }

  void showDust() {
    mDust.animation.Play("PortraitDust");
    NGUITools.AddMissingComponent<TweenColorAnim>(mDust).PlayAlphaOnly(0, 1, 1, GCurve.GetCurve(GCurve.CurveType.BREATH), null);
  }

  IEnumerator showCrack() {
    NGUITools.AddMissingComponent<TweenColorAnim>(mCrack).PlayAlphaOnly(0, 1, 0.5f, GCurve.GetCurve(GCurve.CurveType.SPEED_UP), null);
    yield return new WaitForSeconds(0.7f);
    shakePortrait();
    yield return new WaitForSeconds(0.3f);
    NGUITools.AddMissingComponent<TweenColorAnim>(mCrack).PlayAlphaOnly(1, 0, 0.2f, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), null);
    NGUITools.AddMissingComponent<TweenColorAnim>(mPortraitGO).PlayAlphaOnly(1, 0, 0.2f, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), null);
  }

  IEnumerator showSmoke() {
    NGUITools.AddMissingComponent<TweenColorAnim>(mSmoke).PlayAlphaOnly(0, 1, 0.2f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN), null);
    // The smoke fades in over 0.2 s while growing from 1.2 to 2 times scale over 1 s. Its fade-out
    // starts at 0.3 s, well before the growth ends.
    NGUITools.AddMissingComponent<TweenScaleAnim>(mSmoke).Play(1.2f * Vector3.one, 2 * Vector3.one, 1f, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), null);
    yield return new WaitForSeconds(0.3f);
    NGUITools.AddMissingComponent<TweenColorAnim>(mSmoke).PlayAlphaOnly(1, 0, 0.5f, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), null);
  }

}
