/*
 * Plays the race victory pop-up. Create reuses a panel already in the scene or builds the prefab
 * under the top root. Show waits until the blurred background is fetched. A coroutine then plays
 * the plate animation, moves and shrinks the plate, and while the player is joining a race it
 * either counts down before firing onClickBackground or shows text 11757. A background click fires
 * onClickBackground once.
 */
using UnityEngine;
using System.Collections;

public class RaceVictoryPanel : MonoBehaviour {
    [HideInInspector]
    public EventDelegate.Callback onClickBackground;

    private UILabel labelDesc;
    /// <summary>
    /// Seconds left in the countdown; Awake sets it to 10 and each BeginCountDown tick lowers it by
    /// one.
    /// </summary>
    private int counter;

    public static RaceVictoryPanel Create() {
        RaceVictoryPanel go = FindObjectOfType<RaceVictoryPanel>();
        if (go == null) {
            UIRoot topRoot = NGUIHelper.GetTopRoot();
            GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Battle/Race_Victory_Panel");
            GameObject raceVictoryPanelObj = NGUITools.AddChild(topRoot.gameObject, prefab);
            raceVictoryPanelObj.transform.localScale = Vector3.one;
            go = raceVictoryPanelObj.GetComponent<RaceVictoryPanel>();

        }

        return go;
    }

    void Awake() {
        labelDesc = transform.Find("Desc").GetComponent<UILabel>();
        counter = 10;
    }

    /// <summary>
    /// Only registers the callback; nothing plays until UIBluredBackground reports the background
    /// is ready.
    /// </summary>
    public void Show() {
        UIBluredBackground ubb = GetComponent<UIBluredBackground>();
        ubb.onBluredBgFetched = show;
    }

    void show() {
        StartCoroutine(playVictoryAnim());
    }

    private IEnumerator playVictoryAnim() {
        GameObject plate = transform.FindChild("VictoryPlate").gameObject;
        plate.animation.Play("VictoryPlateShow");
        yield return new WaitForSeconds(plate.animation.GetClip("VictoryPlateShow").length);

        float moveupTime = 0.3f;
        // Over 0.3 s the plate rises 200 units and shrinks to 0.8 scale, and the coroutine waits
        // 0.6 s before going on.
        NGUITools.AddMissingComponent<TweenPosAnim>(plate).Play(Vector3.zero, new Vector3(0, 200, 0), moveupTime, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), TweenPosAnim.Space.LOCAL, true, null);
        NGUITools.AddMissingComponent<TweenScaleAnim>(plate).Play(Vector3.one, 0.8f * Vector3.one, moveupTime, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), null);
        yield return new WaitForSeconds(moveupTime + 0.3f);


        if (RaceRoomMgr.Instance.joiningData != null) {
            // The countdown runs only when IsJoiningDataMemery holds; otherwise a fixed text
            // replaces it.
            if (RaceRoomMgr.Instance.IsJoiningDataMemery()) {
                InvokeRepeating("BeginCountDown", 0f, 1f);
            } else {
                labelDesc.text = GameConfig.Prop.GetText(11757);
            }
        }

        addClickBackgroundFunc();
    }

    /// <summary>
    /// oneShot removes the handler after its first call; it is added only if onClickBackground is
    /// already set at this point.
    /// </summary>
    private void addClickBackgroundFunc() {
        if (onClickBackground != null) {
            EventDelegate ed = new EventDelegate(onClickBackground);
            ed.oneShot = true;
            gameObject.GetComponent<UIBluredBackground>().click.Add(ed);
        }

        GameObject clickToContinue = transform.FindChild("ClickToContinue").gameObject;
        clickToContinue.AddComponent<TweenColorAnim>().PlayAlphaOnly(0, 1, 0.5f, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), null);
        clickToContinue.GetComponent<TweenScale>().PlayForward();
    }

    /// <summary>
    /// Ticks once per second from t = 0, showing 10, 9, … 1; at t = 10 the counter is 0, so the
    /// repeat is cancelled and onClickBackground fires.
    /// </summary>
    private void BeginCountDown() {
        if (counter > 0) {
            labelDesc.text = GameConfig.Prop.GetText(11756, counter);
            counter--;
        } else {
            CancelInvoke("BeginCountDown");
            if (onClickBackground != null) {
                onClickBackground();
            }
        }
    }
}
