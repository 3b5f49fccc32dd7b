/*
 * Shakes the 2D UI camera, adding a ScreenShake to "UI Root/Camera" if missing.
 */
using UnityEngine;

public class VictoryShake : MonoBehaviour
{
	public void OnVictroyShake()
	{
		ScreenShake screenShake = GameObject.Find("UI Root/Camera").AddMissingComponent<ScreenShake>();
		screenShake._cameraType = ScreenShake.MyCameraType.CAMERA2D;
		screenShake.isshakeCamera = true;
		screenShake.Init(0.15f, 30f, 0.03f, 10f);
	}
}
