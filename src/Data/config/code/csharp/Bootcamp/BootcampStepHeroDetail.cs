/*
 * Guides a tap on the hero returned by GetHero(false), then points at that card's description. The
 * hero's world position is mapped to UI coordinates, and a 200x200 source target is shown there on
 * the focus cover. Execute wires the click, hints and focus animation itself and sets Executed and
 * FoundTarget without calling base.Execute(). A click turns the camera to the hero and flags
 * CardDisplay for bootcamp. It then runs a coroutine that bubbles a hint over the description
 * while background clicks are briefly blocked.
 */
using UnityEngine;
using System.Collections;

public class BootcampStepHeroDetail : BootcampStep {
    public BootcampStepHeroDetail(int id)
        : base(id) {

    }

    public override bool CheckCondition() {
        if (base.CheckCondition()) {
            var battleField = Battle.Instance.battleField as BattleField;
            // CheckCondition waits until a hero exists; FindTarget and Execute then use it without
            // a null check.
            var hero = battleField.GetHero(false);
            if (hero == null) {
                return false;
            }
            return true;
        }
        return false;
    }

    public override GameObject FindTarget() {
        var battleField = Battle.Instance.battleField as BattleField;
        var hero = battleField.GetHero(false);
        var uiRoot = NGUIHelper.GetTopRoot();
        var sceneWidth = Screen.width * uiRoot.pixelSizeAdjustment;
        var sceneHeight = Screen.height * uiRoot.pixelSizeAdjustment;
        var heroTransform = hero.transform;
        var uiPos = Camera.main.WorldToViewportPoint(heroTransform.position);
        // Viewport coordinates run 0..1 from the bottom-left. Subtracting 0.5 centres them, and
        // scaling by the UI size gives positions relative to the root centre: x 0.75 on a
        // 1280-wide root gives (0.75-0.5)*1280 = 320.
        uiPos = new Vector3((uiPos.x - 0.5f) * sceneWidth, (uiPos.y - 0.5f) * sceneHeight, 0);
        var focusCovered = UIFocusCoverContainer.Instance;
        focusCovered.ShowSrcTarget(uiPos, 200, 200, true);
        return focusCovered.SrcTarget.gameObject;
    }

    public override void Execute() {
        var battleField = Battle.Instance.battleField as BattleField;
        var hero = battleField.GetHero(false);
        var uiRoot = NGUIHelper.GetTopRoot();
        var sceneWidth = Screen.width * uiRoot.pixelSizeAdjustment;
        var sceneHeight = Screen.height * uiRoot.pixelSizeAdjustment;
        var heroTransform = hero.transform;
        var uiPos = Camera.main.WorldToViewportPoint(heroTransform.position);
        uiPos = new Vector3((uiPos.x - 0.5f) * sceneWidth, (uiPos.y - 0.5f) * sceneHeight, 0);
        var focusCovered = UIFocusCoverContainer.Instance;
        focusCovered.ShowSrcTarget(uiPos, 200, 200, true);

        mTarget = focusCovered.SrcTarget;

        // Assigning with = replaces any earlier click handlers on the source target.
        UIEventListener.Get(mTarget.gameObject).onClick = OnClickTarget;

        // The skip button is hidden regardless of NoSkip.
        focusCovered.SetSkipVisible(false);
        focusCovered.onFinishPlayForward = ShowHint;
        focusCovered.onStartPlayReverse = HideHint;
        focusCovered.onFinishPlayReverse = focusCovered.Hide;
        focusCovered.FocusOn(mTarget);
        focusCovered.SetToSource();
        focusCovered.Play(true);
        // Set here directly because base.Execute() is not called.
        Executed = true;
        FoundTarget = mTarget.gameObject;
    }

    public override void OnClickTarget(GameObject go) {
        base.OnClickTarget(go);
        Battle.Instance.LookAtBattleHero(false);
        var cardDisplay = CardDisplay.Instance;
        CardDisplay.bootcamp = true;
        cardDisplay.StartCoroutine(BubbleCardInfo(cardDisplay));
    }

    private IEnumerator BubbleCardInfo(CardDisplay cardDisplay) {
        var cardDetail = cardDisplay.CardDetail;
        // Background clicks are disabled across the 0.5s before the bubble and the 0.5s pop-up,
        // then re-enabled.
        cardDisplay.EnableClickBackground(false);
        yield return new WaitForSeconds(0.5f);
        var bubble = BubbleHint.Create(cardDetail.LabelDescription, GameConfig.Prop.GetText(12131), UIWidget.Pivot.BottomRight);
        var widget = NGUITools.AddMissingComponent<UIWidget>(bubble.Main.gameObject);
        NGUITools.AddMissingComponent<PopupScale>(widget.gameObject);
        var pos = bubble.Main.localPosition;
        // Shifts the bubble 70 left and 20 up from its BubbleHint placement.
        pos.x -= 70;
        pos.y += 20;
        bubble.Main.localPosition = pos;
        yield return new WaitForSeconds(0.5f);
        cardDisplay.EnableClickBackground(true);
    }

    public override void ShowHint() {
        // No arrow is created when the configured hint is null or empty.
        if (string.IsNullOrEmpty(Config.Execute.Hint)) {
            return;
        }
        mArrowHintId = ArrowHint.Create(mTarget, Config.Execute.Hint);
    }
}
