/*
 * On screens narrower than 640:960, raises UIRoot.manualHeight in proportion, while wider screens
 * keep the existing value. For example, 9:16 gives 960 × 1.185, which truncates to 1137.
 */
using UnityEngine;

[RequireComponent(typeof(UIRoot))]
public class UIRootAdjustor : MonoBehaviour {
	
	float standardWidth = 640;		///	提供策划的标准分辨率
	float standardHeight = 960;

	void Awake () {
		float deviceWidth=Screen.width;
		float deviceHeight=Screen.height;
		float standardRatio = standardWidth / standardHeight;
		float deviceRatio=deviceWidth/deviceHeight;
		
		if (deviceRatio < standardRatio) {
			float factor = standardRatio / deviceRatio;
			gameObject.GetComponent<UIRoot>().manualHeight = (int)(standardHeight * factor);
		}
		GLog.Log(string.Format("UIRoot ManulHeight={0}", gameObject.GetComponent<UIRoot>().manualHeight), gameObject);
	}
}
