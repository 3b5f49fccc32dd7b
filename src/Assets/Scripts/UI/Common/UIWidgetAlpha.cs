using UnityEngine;

/// <summary>
/// Note: 目前 Unity 并不能实现对 widget 的 colour 分量的动画，所以用该脚本。
/// </summary>
public class UIWidgetAlpha : MonoBehaviour {

	UIWidget mUIWidget;

	public float alpha = 1.0f;

	void Awake() {
		mUIWidget = GetComponent<UIWidget>();
	}
	
	// Update is called once per frame
	void Update () {
		if (mUIWidget != null) {
			// Written every frame, so the animated alpha field overrides any other change to the
			// widget's alpha.
			mUIWidget.alpha = alpha;
		}
	}
}
