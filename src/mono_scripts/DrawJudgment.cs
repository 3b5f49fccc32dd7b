/*
 * Fills three labels under this object with the criterion that settled a battle and each side's
 * value for it, then fades in the panel and a draw or win mark. UpdateView stores both enum
 * choices, reads the own and opponent reason data from Battle.Instance, and hands off to
 * UpdaterResultView, which starts the Show coroutine. The returned float, 0 or 2.5 seconds, lets
 * the caller know how long to wait. Show reads _judge after its first wait, so the field has to be
 * set before the coroutine starts.
 */
using UnityEngine;
using System.Collections;

public class DrawJudgment : MonoBehaviour {

	public enum JudgmentType {
		NONE,
		NPC,
		COMMANDVALUE,
		EFFECTIVE,
		TOTALTROOP,
		LEVEL,
		LUCKY,
	}

	public enum JudgeType {
		NONE,
		DRAW,
		OWNWIN,
		ENEWIN,
	}
	
	/// <summary>
	/// Both fields are overwritten on each UpdateView call. Show checks _judge 1.5 s after it
	/// starts, so a change in between changes which mark appears.
	/// </summary>
	public JudgmentType _judgment = JudgmentType.NONE;
	public JudgeType _judge = JudgeType.NONE;
	
	public float UpdateView(JudgmentType judgment, JudgeType judge) {
		_judgment = judgment;
		_judge = judge;
		// If either value is NONE, nothing is written and no coroutine starts. The return of 0
		// then tells the caller there is no animation to wait for.
		if (_judge == JudgeType.NONE || _judgment == JudgmentType.NONE) {
			return 0f;
		}
		UILabel ownLabel = transform.FindChild("OwnJudge/JudgeText").GetComponent<UILabel>();
		UILabel eneLabel = transform.FindChild("EneJudge/JudgeText").GetComponent<UILabel>();
		UILabel judgeLabel = transform.FindChild("Judge/JudgeText").GetComponent<UILabel>();
		
		switch(_judgment)
		{
		case JudgmentType.NONE:
			ownLabel.text=string.Empty;
			eneLabel.text=string.Empty;
			judgeLabel.text=string.Empty;
			break;
		case JudgmentType.NPC:
			ownLabel.text = Localization.Get("Label_199");
            // AddMissingComponent reuses any UILocalize already on the label. Setting its key ties
            // the label to Label_199 rather than only to the text assigned once above.
            UILocalize ownUIlocalize = NGUITools.AddMissingComponent<UILocalize>(ownLabel.gameObject);
            ownUIlocalize.key="Label_199";
			judgeLabel.text = GameConfig.Prop.GetText(11332);
			// If the two pids add up to 0, the opponent side shows the literal text NPC. Otherwise
			// it gets the same localized Label_199 as the own side.
			if((Battle.Instance.ownAccompleteReasonData.pid+Battle.Instance.oppAccompleteReasonData.pid)==0) {
				eneLabel.text = "NPC";
			} else {
				eneLabel.text = Localization.Get("Label_199");
                UILocalize eneUIlocalize = NGUITools.AddMissingComponent<UILocalize>(eneLabel.gameObject);
                eneUIlocalize.key="Label_199";
			}
			break;
		case JudgmentType.LEVEL:
			ownLabel.text = Battle.Instance.ownAccompleteReasonData.level.ToString();
			eneLabel.text = Battle.Instance.oppAccompleteReasonData.level.ToString();
			judgeLabel.text = GameConfig.Prop.GetText(11333);
			break;
		case JudgmentType.COMMANDVALUE:
			ownLabel.text = Battle.Instance.ownAccompleteReasonData.cost.ToString();
			eneLabel.text = Battle.Instance.oppAccompleteReasonData.cost.ToString();			
			judgeLabel.text = GameConfig.Prop.GetText(11334);
			break;
		case JudgmentType.EFFECTIVE:
			ownLabel.text = Battle.Instance.ownAccompleteReasonData.qls.ToString();
			eneLabel.text = Battle.Instance.oppAccompleteReasonData.qls.ToString();
			judgeLabel.text = GameConfig.Prop.GetText(11335);
			break;
		case JudgmentType.TOTALTROOP:
			ownLabel.text = Battle.Instance.ownAccompleteReasonData.hps.ToString();
			eneLabel.text = Battle.Instance.oppAccompleteReasonData.hps.ToString();
			judgeLabel.text = GameConfig.Prop.GetText(11336);
			break;
		case JudgmentType.LUCKY:
			// For LUCKY, the own and enemy labels swap between Label_203 and Label_204 depending
			// on which side won. A DRAW leaves both labels blank.
			if(_judge == JudgeType.OWNWIN) {
				ownLabel.text = Localization.Get("Label_203");
                // This assigns the ownUIlocalize variable declared in the NPC case. C# allows it
                // because all switch sections share one scope, and the variable is assigned here
                // before use.
                ownUIlocalize = NGUITools.AddMissingComponent<UILocalize>(ownLabel.gameObject);
                ownUIlocalize.key="Label_203";
				eneLabel.text = Localization.Get("Label_204");
                UILocalize eneUIlocalize = NGUITools.AddMissingComponent<UILocalize>(eneLabel.gameObject);
                eneUIlocalize.key="Label_204";
			} else if(_judge == JudgeType.ENEWIN) {
				ownLabel.text = Localization.Get("Label_204");
                ownUIlocalize = NGUITools.AddMissingComponent<UILocalize>(ownLabel.gameObject);
                ownUIlocalize.key="Label_204";
				eneLabel.text = Localization.Get("Label_203");
                UILocalize eneUIlocalize = NGUITools.AddMissingComponent<UILocalize>(eneLabel.gameObject);
                eneUIlocalize.key="Label_203";
			} else {
				ownLabel.text=string.Empty;
				eneLabel.text=string.Empty;
			}
			judgeLabel.text = GameConfig.Prop.GetText(11337);
			break;
		}
		return UpdaterResultView();
	}
	
	/// <summary>
	/// Returns a fixed 2.5 s instead of measuring Show. Show waits 1.5 s, waits another 0.3 s, then
	/// runs a final 0.2 s tween, ending at about 2.0 s, so the returned value leaves a margin.
	/// </summary>
	public float UpdaterResultView() {
        // Started by name, so StopCoroutine("Show") can stop it.
        StartCoroutine("Show");
		return 2.5f;
	}

    IEnumerator Show()
    {
        // Fades the whole panel in over 0.5 s. In each branch below, the dark backing tweens for
        // 0.5 s and the mark starts 0.3 s later with a 0.2 s tween, so both finish at the same
        // moment.
        TweenAlpha.Begin(gameObject, 0.5f, 1f);
        yield return new WaitForSeconds(1.5f);
        // A draw reveals the shared Dark and JudgeMark children. A win reveals WinDark and WinMark
        // under the winning side.
        if (_judge == JudgeType.DRAW)
        {
            TweenAlpha.Begin(transform.FindChild("Dark").gameObject, 0.5f, 1f);
            yield return new WaitForSeconds(0.3f);
            TweenAlpha.Begin(transform.FindChild("JudgeMark").gameObject, 0.2f, 1f);
        }
        else if (_judge == JudgeType.OWNWIN)
        {
            TweenAlpha.Begin(transform.FindChild("OwnJudge/WinDark").gameObject, 0.5f, 1f);
            yield return new WaitForSeconds(0.3f);
            TweenAlpha.Begin(transform.FindChild("OwnJudge/WinMark").gameObject, 0.2f, 1f);
        }
        else if (_judge == JudgeType.ENEWIN)
        {
            TweenAlpha.Begin(transform.FindChild("EneJudge/WinDark").gameObject, 0.5f, 1f);
            yield return new WaitForSeconds(0.3f);
            TweenAlpha.Begin(transform.FindChild("EneJudge/WinMark").gameObject, 0.2f, 1f);
        }
        yield return null;
    }
}
