/*
 * Scales the background once at Start. The factor compares the top UIRoot's manualHeight with an
 * 800×1280 standard. It is based on height for narrow screens and on width for screens wider than
 * 800:1280.
 */
using UnityEngine;

/// <summary>
/// 综合分析之后，全部采用放大背景图适应屏幕大小的策略。
/// 因为背景图很小且屏幕分辨率变化非常多，达300多种。
/// 所以靠切图也无法精确到每个像素进行适配。那么必须采用放大适应的策略。
/// 
/// 适应方式需要保证宽度至少要大于屏幕宽度，而高度允许小于屏幕高度。
/// 未能保证该策略的情况下也不要高度全屏（不操作）。
/// 
/// Note: 每个背景都有UITexture，都要强制这样调整比例。机制性问题。
/// </summary>
[RequireComponent(typeof(UITexture))]
public class UIBackgroundAdjustor : MonoBehaviour {

	private float standardWidth = 800;		///	提供策划的标准分辨率
	private float standardHeight = 1280;
		
	void Start () {
		float deviceWidth=Screen.width;
		float deviceHeight=Screen.height;
		float standardRatio = standardWidth / standardHeight;
		float deviceRatio=deviceWidth/deviceHeight;
		
		UIRoot root = NGUIHelper.GetTopRoot();
		float factor = root.manualHeight / standardHeight;
		if (deviceRatio > standardRatio) {
			// manualHeight × deviceRatio is the root's virtual width. For example, a manualHeight
			// of 960 on a 3:4 screen gives 720, and 720 / 800 = 0.9.
			factor = (root.manualHeight*deviceRatio)/standardWidth;
		}
		
		gameObject.transform.localScale *= factor;
		GLog.Log(string.Format("Background Scale={0}", factor));
	}
}
