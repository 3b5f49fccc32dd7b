/*
 * Moves the top and bottom anchors apart along local z by an offset set by the device aspect
 * level. HIGH uses maxOffset, MID uses minOffset, and any other level uses none. This runs once,
 * in Awake.
 */
using UnityEngine;

public class BattlePosAdjustor : MonoBehaviour {
	// Use this for initialization
	void Awake () {
    float offset = 0f;
    switch (GameSetting.DeviceAspect) {
      case GameSetting.Level.HIGH: offset = maxOffset; break;
      case GameSetting.Level.MID: offset = minOffset; break;
    }

    var top = transform.Find("AnchorTop");
    var pos = top.localPosition;
    pos.z += offset;
    top.localPosition = pos;

    var bottom = transform.Find("AnchorBottom");
    pos = bottom.localPosition;
    pos.z -= offset;
    bottom.localPosition = pos;
	}

  public float maxOffset = 4f;
  public float minOffset = 1.2f;
}
