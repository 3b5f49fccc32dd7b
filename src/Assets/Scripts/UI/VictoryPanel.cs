/*
 * Runs the victory screen in a fixed order. Create finds the panel in the scene or instantiates it
 * under the top UI root. Show only hooks the blurred-background callback. Once the background is
 * fetched, the plate animation plays, then the plate moves up and shrinks. Achievement notices
 * appear one at a time, and finally click-to-continue is enabled. onClickBackground is registered
 * only if it is set before addClickBackgroundFunc runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VictoryPanel : MonoBehaviour
{
	[HideInInspector]
	public EventDelegate.Callback onClickBackground;

	public static VictoryPanel Create()
	{
		VictoryPanel victoryPanel = Object.FindObjectOfType<VictoryPanel>();
		if ((Object)victoryPanel == (Object)null)
		{
			UIRoot topRoot = NGUIHelper.GetTopRoot();
			GameObject original = Resources.Load<GameObject>("Prefabs/UI/Battle/VictoryPanel");
			GameObject panelObject = NGUITools.AddChild(((Component)topRoot).gameObject, original);
			panelObject.transform.localScale = Vector3.one;
			victoryPanel = panelObject.GetComponent<VictoryPanel>();
		}
		return victoryPanel;
	}

	public void Show()
	{
		UIBluredBackground component = GetComponent<UIBluredBackground>();
		// Nothing starts until the blurred background is captured; Show itself plays no animation.
		component.onBluredBgFetched = show;
	}

	private void show()
	{
		StartCoroutine(playVictoryAnim());
	}

	private IEnumerator playVictoryAnim()
	{
		GameObject plate = ((Component)base.transform.FindChild("VictoryPlate")).gameObject;
		plate.animation.Play("VictoryPlateShow");
		// Waits the length of the show clip, so the move-up begins only after it ends.
		yield return new WaitForSeconds(plate.animation.GetClip("VictoryPlateShow").length);
		float moveupTime = 0.3f;
		// Moves the plate 200 units up and scales it to 0.8, both over the same 0.3 seconds.
		plate.AddMissingComponent<TweenPosAnim>().Play(Vector3.zero, new Vector3(0f, 200f, 0f), moveupTime, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), TweenPosAnim.Space.LOCAL);
		plate.AddMissingComponent<TweenScaleAnim>().Play(Vector3.one, 0.8f * Vector3.one, moveupTime, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR));
		yield return new WaitForSeconds(moveupTime);
		ShowAchievementProcess();
	}

	private void addClickBackgroundFunc()
	{
		if (onClickBackground != null)
		{
			EventDelegate eventDelegate = new EventDelegate(onClickBackground);
			// oneShot drops the delegate after its first call, so the callback runs once per
			// registration.
			eventDelegate.oneShot = true;
			base.gameObject.GetComponent<UIBluredBackground>().click.Add(eventDelegate);
		}
		GameObject clickToContinue = ((Component)base.transform.FindChild("ClickToContinue")).gameObject;
		clickToContinue.AddComponent<TweenColorAnim>().PlayAlphaOnly(0f, 1f, 0.5f, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR));
		clickToContinue.GetComponent<TweenScale>().PlayForward();
	}

	private void ShowAchievementProcess()
	{
		StartCoroutine(OnShowAchievementProcess());
	}

	private IEnumerator OnShowAchievementProcess()
	{
		List<int> list = Battle.Instance.FinishAchievementList;
		for (int i = 0; i < list.Count; i++)
		{
			int achievementId = list[i];
			Achievement achievement = AchievementMgr.Instance.GetItemById(achievementId);
			if (achievement != null)
			{
				AchievementProcessPanel panel = AchievementProcessPanel.Instance;
				panel.ShowNotice(achievement);
				// The wait applies only to shown notices; ids with no achievement are skipped
				// without delay.
				yield return new WaitForSeconds(0.5f);
			}
		}
		// Clears the list owned by Battle.Instance, so the same achievements are not shown again.
		list.Clear();
		addClickBackgroundFunc();
	}
}
