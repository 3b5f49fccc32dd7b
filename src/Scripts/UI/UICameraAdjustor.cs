/*
 * On Awake, enlarges the orthographic camera size on screens narrower than 768:1024.
 */
using UnityEngine;

/// <summary>
/// 摄像机控制：
/// 旨在满足绝大多数屏幕分辨率下完整显示效果。
/// </summary>
[RequireComponent(typeof(UICamera))]
public class UICameraAdjustor : MonoBehaviour {

	float device_width;
	float device_height;
	float standard_width = 768f;
	float standard_height = 1024f;
	
	// Use this for initialization
	void Awake () {
		device_width=Screen.width;
		device_height=Screen.height;
		SetCameraSize();
	}
	
	void SetCameraSize () {
		float factor = 0;
		float standardRatio = standard_width / standard_height;
		float deviceRatio=device_width/device_height;
		
		// Wider screens leave the size as it is. A 9:16 screen gets 0.75 / 0.5625 ≈ 1.33.
		if (deviceRatio < standardRatio)
		{
			factor = standardRatio / deviceRatio;
			camera.orthographicSize = factor;
		}
	}
}
