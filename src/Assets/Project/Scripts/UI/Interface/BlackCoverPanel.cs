/*
 * Provides a full-screen or centered black cover for fades. create reuses the live panel or adds
 * the prefab under the top UI root, then resets it to black and sizes its texture. FadeOut tweens
 * from clear to black with the collider on, and FadeIn from black to clear with it off. Both first
 * move the panel to the top.
 */
using UnityEngine;

[RequireComponent(typeof(UITopPanel))]
public class BlackCoverPanel : MonoBehaviour 
{
    private UITexture mCoverTex;

    void Awake()
    {
        mCoverTex = GetComponentInChildren<UITexture>();
        // Starts without catching input until FadeOut.
        collider2D.enabled = false;
    }
	
    public static BlackCoverPanel Create()
    {
        return create(false);
    }

    public static BlackCoverPanel CreateInCenter()
    {
        return create(true);
    }

    private static BlackCoverPanel create(bool coverCenterOnly)
    {
        BlackCoverPanel blackCoverP = GameObject.FindObjectOfType<BlackCoverPanel>();
        if(blackCoverP == null)
        {
            UIRoot root = NGUIHelper.GetTopRoot();

            GameObject prefabBlackCover = Resources.Load<GameObject>("Prefabs/UI/Interface/BlackCoverPanel");
            GameObject blackCoverObj = NGUITools.AddChild(root.gameObject, prefabBlackCover);
            blackCoverP = blackCoverObj.GetComponent<BlackCoverPanel>();
        }
        
		blackCoverP.mCoverTex = blackCoverP.GetComponentInChildren<UITexture>();
        blackCoverP.mCoverTex.color = Color.black;
        
        
        if (coverCenterOnly)
        {
            // CreateInCenter uses this smaller fixed size; Create uses the larger one plus
            // UIBackgroundAdjustor.
            blackCoverP.mCoverTex.SetDimensions(640, 960);
        }
        else
        {
            blackCoverP.mCoverTex.SetDimensions(800, 1280);
            NGUITools.AddMissingComponent<UIBackgroundAdjustor>(blackCoverP.mCoverTex.gameObject);
        }
        return blackCoverP;
    }
    
    public void SetColor(Color color)
    {
        if(mCoverTex != null)
		{
            mCoverTex.color = color;
		}
    }
    
    public void FadeIn(float time, GCurve.CurveType curveType, EventDelegate ed = null)
    {
        collider2D.enabled = false;
        PlayColorAnim(Color.black, Color.clear, time, curveType, ed);
    }
    
	public void FadeOut(float time, GCurve.CurveType curveType, EventDelegate ed = null)
    {
        // The collider stays on after the fade and catches touches until FadeIn turns it off.
        collider2D.enabled = true;
        PlayColorAnim(Color.clear, Color.black, time, curveType, ed);
    }
    
    public void PlayColorAnim(Color from, Color to, float time, GCurve.CurveType curveType, EventDelegate ed = null)
    {
        GetComponent<UITopPanel>().SetToTop();
        // The tween component is added once and reused on later fades; ed is passed to Play along
        // with the tween.
        TweenColorAnim tweenColor = NGUITools.AddMissingComponent<TweenColorAnim>(mCoverTex.gameObject);
        tweenColor.Play(from, to, time, GCurve.GetCurve(curveType), ed);
    }
}
