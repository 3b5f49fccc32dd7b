/*
 * Plays a level-up banner sequence over a blurred background, then waits for a background click to
 * fade the panel out and destroy it. Create reuses an existing panel or builds one from the
 * prefab. Show defers playLevelUpAnim until the background has been fetched. At the end of the
 * animation, a one-shot click delegate is added that leads to fadeOutDestory and then destory,
 * which calls onDestory before Destroy.
 */
using UnityEngine;
using System.Collections;

public class LevelUpPanel : MonoBehaviour {
	
	[HideInInspector]
	public EventDelegate.Callback onDestory;
	
    private GameObject mButtonLatter;
    private GameObject mButtonGenius;

    public static LevelUpPanel Create()
    {
        //check is created
        LevelUpPanel instance = FindObjectOfType<LevelUpPanel>();
        if (instance == null)
        {
            UIRoot root = NGUIHelper.GetTopRoot();
            GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Battle/LevelUpPanel");
            GameObject obj = NGUITools.AddChild(root.gameObject, prefab);
            instance = obj.GetComponent<LevelUpPanel>();
        }
        return instance;
    }
	
	private void addClickBackgroundFunc()
	{
		EventDelegate eventDel = new EventDelegate(fadeOutDestory);
        // Marked one-shot, so further clicks during the 0.5 s fade do not start a second fade-out.
        eventDel.oneShot = true;
		gameObject.GetComponent<UIBluredBackground>().click.Add(eventDel);
		GameObject clickToContinue = transform.FindChild("ClickToContinue").gameObject;
		clickToContinue.AddComponent<TweenColorAnim>().PlayAlphaOnly(
			0.0f, 1.0f, 0.5f, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR));
	}
	
	private void fadeOutDestory()
	{
		// Fades the whole panel's alpha to 0 over 0.5 s, then calls destory when the tween
		// finishes.
		NGUITools.AddMissingComponent<TweenColorAnim>(gameObject).PlayAlphaOnly(
			1.0f, 0.0f, 0.5f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN),
			NGUIHelper.EventDelegate(destory));
	}
	
	private void destory()
	{
		if (onDestory != null)
		{
			onDestory();
		}
		Destroy(gameObject);
	}
	
	public void Show()
	{
		UIBluredBackground background = this.GetComponent<UIBluredBackground>();
		background.onBluredBgFetched = show;
	}
	
	private void show()
	{
		StartCoroutine(playLevelUpAnim());
	}
	
	private IEnumerator playLevelUpAnim()
	{
		GameObject banner = transform.FindChild("Banner").gameObject;
		GameObject light = transform.FindChild("Banner/Light").gameObject;
		GameObject text = transform.FindChild("Banner/Text").gameObject;
		GameObject genius = transform.FindChild("Genius").gameObject;
		
		//fade in
		NGUITools.AddMissingComponent<TweenColorAnim>(text).PlayAlphaOnly(
			0.0f, 1.0f, 0.3f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN), null);
		// The text fades and scales in, and the light follows 0.1 s later. After a further 0.5 s
		// pause, the banner moves up 200 units over 0.3 s.
		text.GetComponent<TweenScaleAnim>().Play(null);
		yield return new WaitForSeconds(0.1f);
		
		NGUITools.AddMissingComponent<TweenColorAnim>(light).PlayAlphaOnly(
			0.0f, 1.0f, 0.3f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN), null);
		light.GetComponent<TweenScaleAnim>().Play(null);
		yield return new WaitForSeconds(0.5f);
		
		//moveup
		float moveupTime = 0.3f;
		NGUITools.AddMissingComponent<TweenPosAnim>(banner).Play(
			Vector3.zero, 
			new Vector3(0, 200f ,0), 
			moveupTime,
		    GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR),
			TweenPosAnim.Space.LOCAL,
			true);		
		yield return new WaitForSeconds(moveupTime);
		
		//firework
		StartCoroutine(playFireWorks());
		yield return new WaitForSeconds(0.5f);
		
		//genius
        int geniusNum = 1;

		// geniusNum is fixed at 1, so whether the genius row appears depends only on
		// PlayerData.Level being 20 or lower. When it appears, it fades in over 1 s.
		if (geniusNum > 0 && PlayerData.Level <= 20)
		{
			genius.transform.FindChild("Num").GetComponent<UILabel>().text = geniusNum.ToString();
			NGUITools.AddMissingComponent<TweenColorAnim>(genius).Play(
				new Color(1.0f,1.0f,1.0f,0.0f), new Color(1.0f,1.0f,1.0f,1.0f), 1.0f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
			yield return new WaitForSeconds(1.0f);
		}
		// If the first leader card has at least 2 points, ExecuteAll runs before click-to-continue
		// is armed.
		if (LeaderCardMgr.Instance.GetCardByIndex(0).Point >= 2)
		{
		    BootcampStepMgr.Instance.ExecuteAll();
		}
		
		//click to continue
		addClickBackgroundFunc();
	}
	
	private IEnumerator playFireWorks()
	{
		for (int i = 0; i < 7; i++)
		{
			// The children are named Firework1 to Firework7, so i+1 maps the 0-based loop index
			// onto those names.
			GameObject fireworks = transform.FindChild(string.Format("Banner/Fireworks/Firework{0}/Sprite", i+1)).gameObject;
			NGUITools.AddMissingComponent<SpriteAnim>(fireworks).PlayStopPlayForever(20, 3.0f);
			yield return new WaitForSeconds(0.1f);
		}
	}
}
