/*
 * Stretches the attached widget to cover the screen and runs the click delegates when it is
 * tapped, unless clicks are disabled or a child ScaleAnim is still playing.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIWidgetBackground : MonoBehaviour {
	public List<EventDelegate> click = new List<EventDelegate>();
	public bool enabledClick = true;

	void Awake() {
		UIWidget widget = GetComponent<UIWidget>();
		UIEventListener.Get(widget.gameObject).onClick += OnClickBackground; 
	}

	void Start () {
		UIRoot parent = GetComponentInParent<UIRoot>();
		// The size is made 0.5% larger and rounded up. For example, 1080 px at an adjustment of 1
		// gives 1085.4, which becomes 1086.
		int width = Mathf.CeilToInt((Screen.width * parent.pixelSizeAdjustment) * 1.005f);
		int height = Mathf.CeilToInt((Screen.height * parent.pixelSizeAdjustment) * 1.005f);

		UIWidget uiWidget = GetComponent<UIWidget>();
		uiWidget.SetDimensions(width, height);
	}

	void OnClickBackground(GameObject go) {
		if (!enabledClick) {
			return;
		}
		ScaleAnim[] list = GetComponentsInChildren<ScaleAnim>();
		foreach (ScaleAnim each in list) {
			if (each.IsPlaying) {
				return;
			}
		}

		EventDelegate.Execute(click);
	}
}
