/*
 * Pops a short text sprite over the own or opposing hero. Show needs a BattleField in the scene
 * and returns silently without one. It moves a tagged UI anchor over the matching battlefield
 * child, then reuses or instantiates the panel under that anchor. A coroutine scales the text in,
 * holds it, fades it out and destroys the panel.
 */
using System;
using System.Collections;
using UnityEngine;

public class BattleHeroTextPanel : MonoBehaviour 
{
	public enum ContentType
	{
		BING_ZHONG_KE_ZHI = 0,
		YI_YI_DAI_LAO,
	}

	public AnimationCurve curvePopUp;
	public AnimationCurve curveFadeout;
	
	private static BattleHeroTextPanel create(GameObject anchorGO)
	{
		// A panel already under the anchor is reused; the prefab is instantiated as a child only
		// when none exists.
		BattleHeroTextPanel heroText = anchorGO.GetComponentInChildren<BattleHeroTextPanel>();
		if (heroText == null)
		{
			GameObject resGO = Resources.Load<GameObject>("Prefabs/UI/Battle/BattleHeroTextPanel");
			GameObject go = NGUITools.AddChild(anchorGO, resGO);
			heroText = go.GetComponent<BattleHeroTextPanel>();
		}
		return heroText;
	}
	
	public static void Show(bool isOwnHero, BattleHeroTextPanel.ContentType content)
	{
		GameObject anchorGO;
		BattleField battleField = UnityEngine.Object.FindObjectOfType<BattleField>();
		if (battleField == null)
		{
			return;
		}
		if (isOwnHero)
		{
			anchorGO = GameObject.FindGameObjectWithTag("OwnHeroText");
            Transform ownHeroAnchor = battleField.transform.FindChild("OwnHeroText");
            // The UI anchor is placed using the battlefield child's position and the main camera,
            // so the text appears over that hero.
            NGUIHelper.SetTransformPos(anchorGO, Camera.main, ownHeroAnchor.position);
		} 
		else
		{
			anchorGO = GameObject.FindGameObjectWithTag("OppHeroText");
            Transform oppHeroAnchor = battleField.transform.FindChild("OppHeroText");
            NGUIHelper.SetTransformPos(anchorGO, Camera.main, oppHeroAnchor.position);
        }
		BattleHeroTextPanel heroText = create(anchorGO);
		heroText.show(content);
	}
	
	void show(ContentType content)
	{
		StartCoroutine(playShowAnim(content));
	}
	
	IEnumerator playShowAnim(ContentType content)
	{
		UISprite text = transform.FindChild("Text").GetComponent<UISprite>();
		text.spriteName = getSpriteName(content);
		// The sprite is resized to its native pixel size before scaling, so the tween runs against
		// its natural size.
		text.MakePixelPerfect();
		
		TweenScaleAnim scaleAnim = NGUITools.AddMissingComponent<TweenScaleAnim>(text.gameObject);
		// The text grows from 0.2 to full scale over 0.3 seconds, following curvePopUp.
		scaleAnim.Play(0.2f * Vector3.one, Vector3.one, 0.3f, curvePopUp);
		
		// The 1.3-second wait includes the 0.3-second pop, so the text stays at full size for
		// about one second.
		yield return new WaitForSeconds(1.3f);
		
		TweenColorAnim colorAnim = NGUITools.AddMissingComponent<TweenColorAnim>(text.gameObject);
		colorAnim.PlayAlphaOnly(1f, 0f, 0.5f, curveFadeout);
		
		yield return new WaitForSeconds(0.5f);
		
		// Destruction comes one second after the fade ends, so one show lasts about 1.3 + 0.5 + 1
		// = 2.8 seconds.
		Destroy(gameObject, 1f);
	}
	
	string getSpriteName(ContentType content)
	{
		// A ContentType with no case here leaves the sprite name empty.
		string spriteName = string.Empty;
		switch(content)
		{
		case ContentType.BING_ZHONG_KE_ZHI:
			spriteName = "BingZhongKeZhi";
			break;
		case ContentType.YI_YI_DAI_LAO:
			spriteName = "YiYiDaiLao";
			break;
		}
		return spriteName;
	}
}
