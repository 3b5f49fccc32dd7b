/*
 * Shows how a drawn battle was judged by stepping through the rows of a grid. Instance returns the
 * panel in the scene or creates one from the prefab. UpdateAllView reads Battle.Instance.reason.
 * Every row before that reason is marked DRAW in turn, each waiting the time its row returns. The
 * row at reason - 1 then shows which side won, chosen by comparing the own and opponent reason
 * data or, for reason 6, the battle result.
 */
using UnityEngine;
using System.Collections;

public class DrawJudgeInfo : MonoBehaviour
{
    /// <summary>
    /// Cached in Awake, so UpdateView has to run after Awake.
    /// </summary>
    private UIGrid judgeGrid;

    public static DrawJudgeInfo Instance 
    {
        get {
            DrawJudgeInfo panel = FindObjectOfType<DrawJudgeInfo>();
            if (panel == null) {
                panel = Create();
            }
            return panel;
        }
    }
    
    static DrawJudgeInfo Create ()
    {
        UIRoot root = NGUIHelper.GetTopRoot();
        GameObject panelPrefab = Resources.Load<GameObject>("Prefabs/UI/Battle/DrawJudgePanel");
        GameObject panelObj = NGUITools.AddChild(root.gameObject, panelPrefab);
		panelObj.name = "DrawJudgePanel(Clone)";
        // AddMissingComponent works whether or not the prefab already carries DrawJudgeInfo.
        return NGUITools.AddMissingComponent<DrawJudgeInfo>(panelObj);
    }
    
    public void Hide ()
    {
        Transform mainContainer = transform.Find("ScalContainer/MainContainer");
        // PopupScale scales the main container down and destroys the whole panel object.
        PopupScale.ScaleDownAndDestory(mainContainer.gameObject, gameObject);
    }

	void Awake ()
	{
		judgeGrid = transform.FindChild("ScalContainer/MainContainer/Grid").GetComponent<UIGrid>();
	}

	public void UpdateView ()
	{
		// The coroutine is started by name, so the string must match the method name.
		StartCoroutine("UpdateAllView");
	}
	
    IEnumerator UpdateAllView ()
    {
		int _reason = Battle.Instance.reason;
		var _list = judgeGrid.GetChildList();
		float _time = 0.0f;
		// If the grid has fewer rows than reason, nothing is shown. For reason 3, rows 0 and 1 get
		// types 1 and 2 as DRAW, then row 2 gets type 3 with a winner.
		if (_list.Count >= _reason)
		{
			for (int i = 0; i < (_reason - 1); i++)
			{
				_time = _list[i].GetComponent<DrawJudgment>().UpdateView((DrawJudgment.JudgmentType)(i + 1), DrawJudgment.JudgeType.DRAW);
				yield return new WaitForSeconds(_time);
			}
			
			_time = 0.0f;
			// Reason 1 is fixed to ENEWIN. For 2, OWNWIN when own cost is higher. For 3, 4 and 5,
			// ENEWIN when the own qls, hps or level is higher. For 6, the result 1 or -1 decides;
			// any other result leaves the row unchanged and _time at 0.
			if (_reason == 1)
			{
				_time = _list[0].GetComponent<DrawJudgment>().UpdateView((DrawJudgment.JudgmentType)_reason, DrawJudgment.JudgeType.ENEWIN);
			}
			else if (_reason == 2)
			{
				if (Battle.Instance.ownAccompleteReasonData.cost > Battle.Instance.oppAccompleteReasonData.cost)
                {
					_time = _list[1].GetComponent<DrawJudgment>().UpdateView((DrawJudgment.JudgmentType)_reason, DrawJudgment.JudgeType.OWNWIN);
                }
                else
				{
					_time = _list[1].GetComponent<DrawJudgment>().UpdateView((DrawJudgment.JudgmentType)_reason, DrawJudgment.JudgeType.ENEWIN);
				}
			}
			else if (_reason == 3)
			{
				if (Battle.Instance.ownAccompleteReasonData.qls > Battle.Instance.oppAccompleteReasonData.qls)
				{
                    _time = _list[2].GetComponent<DrawJudgment>().UpdateView((DrawJudgment.JudgmentType)_reason, DrawJudgment.JudgeType.ENEWIN);
				}
                else
				{
					_time = _list[2].GetComponent<DrawJudgment>().UpdateView((DrawJudgment.JudgmentType)_reason, DrawJudgment.JudgeType.OWNWIN);
				}
            }
            else if (_reason == 4)
			{
				if (Battle.Instance.ownAccompleteReasonData.hps > Battle.Instance.oppAccompleteReasonData.hps)
				{
					_time = _list[3].GetComponent<DrawJudgment>().UpdateView((DrawJudgment.JudgmentType)_reason, DrawJudgment.JudgeType.ENEWIN);
				}
				else
				{
					_time = _list[3].GetComponent<DrawJudgment>().UpdateView((DrawJudgment.JudgmentType)_reason, DrawJudgment.JudgeType.OWNWIN);
				}
            }
            else if (_reason == 5)
			{
				if (Battle.Instance.ownAccompleteReasonData.level > Battle.Instance.oppAccompleteReasonData.level)
				{
					_time = _list[4].GetComponent<DrawJudgment>().UpdateView((DrawJudgment.JudgmentType)_reason, DrawJudgment.JudgeType.ENEWIN);
				}
				else
                {
					_time = _list[4].GetComponent<DrawJudgment>().UpdateView((DrawJudgment.JudgmentType)_reason, DrawJudgment.JudgeType.OWNWIN);
				}
            }
			else if (_reason == 6)
			{
				if (Battle.Instance.result == 1)
				{
                    _time = _list[5].GetComponent<DrawJudgment>().UpdateView((DrawJudgment.JudgmentType)_reason, DrawJudgment.JudgeType.OWNWIN);
				}
				else if (Battle.Instance.result == -1)
				{
					_time = _list[5].GetComponent<DrawJudgment>().UpdateView((DrawJudgment.JudgmentType)_reason, DrawJudgment.JudgeType.ENEWIN);
				}
            }
			yield return new WaitForSeconds(_time);
		}
		yield return null;
    }
}
