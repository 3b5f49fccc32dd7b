/*
 * Introduces the profitter screen once its card list is in place. The condition adds to the base
 * check that a ProfitterMain exists and its MakeCardList sits at local x 5 or less. Execute shows
 * the intro panel, hides mTarget and starts a coroutine on ProfitterMain. The coroutine places two
 * bubble hints half a second apart on the grid's second item and shows mTarget again after another
 * half second.
 */
using UnityEngine;
using System.Collections;

public class BootcampStepIntroProfitter : BootcampStep {

    public BootcampStepIntroProfitter(int id) : base(id) {
    }

    /// <summary>
    /// Left empty so this step shows no hint through ShowHint.
    /// </summary>
    public override void ShowHint() {
    }

    public override bool CheckCondition() {
        if (base.CheckCondition()) {
            ProfitterMain main = GameObject.FindObjectOfType<ProfitterMain>();
            if (main == null) {
                return false;
			}

            if (main.transform.Find("MakeCardList").transform.localPosition.x > 5) {
                return false;
            }
            return true;
        }
        return false;
    }

    public override void Execute() {
        ProfitterMain main = GameObject.FindObjectOfType<ProfitterMain>();
        if (main == null) {
            return;
        }
        UIIntroducePanel intro = main.GetComponent<UIIntroducePanel>();
        intro.Show(13.5f);

        base.Execute();
        mTarget.gameObject.SetActive(false);
        // Running the coroutine on ProfitterMain ties it to that object, so Unity stops it if the
        // object is destroyed or deactivated.
        main.StartCoroutine(OnExecute());
    }
    private IEnumerator OnExecute() {
        yield return new WaitForSeconds(0.5f);
        // Looked up again because the screen may have been closed during the wait.
        ProfitterMain main = GameObject.FindObjectOfType<ProfitterMain>();
        if (main == null) {
            yield break;
        }
        UIGrid grid = main.transform.Find("MakeCardList/ScrollView/Grid").GetComponent<UIGrid>();
        Transform item = grid.GetChild(1);
        int msgId = 12137;
        UIWidget.Pivot pivot = UIWidget.Pivot.BottomLeft;

        BubbleHint hint = BubbleHint.Create(item.Find("ButtonChange").GetComponent<UIWidget>(), GameConfig.Prop.GetText(msgId), pivot);
        UIWidget temp = NGUITools.AddMissingComponent<UIWidget>(hint.Main.gameObject);
        NGUITools.AddMissingComponent<PopupScale>(temp.gameObject);

        yield return new WaitForSeconds(0.5f);
        msgId = 12138;
        pivot = UIWidget.Pivot.BottomRight;
        hint = BubbleHint.Create(item.Find("Progress/Point").GetComponent<UIWidget>(), GameConfig.Prop.GetText(msgId), pivot);
        temp = NGUITools.AddMissingComponent<UIWidget>(hint.Main.gameObject);
        NGUITools.AddMissingComponent<PopupScale>(temp.gameObject);
        Vector3 pos = temp.transform.localPosition;
        pos.y += 17;
        temp.transform.localPosition = pos;

        yield return new WaitForSeconds(0.5f);
        mTarget.gameObject.SetActive(true);
    }
}
