/*
 * Jitters the camera's local position while isshakeCamera is set, then eases it back to rest. For
 * the 2D type, each new target is random in X and Y within ±shakeDelta around zero. For the 3D
 * type, targets sit around a fixed origin, with X and Z scaled by falloffCurve over the shake's
 * progress. A new target is picked at most fps times per second and the camera lerps toward it
 * each frame; when the timer runs out, Reset restores defaults and clears the flag.
 */
using UnityEngine;

public class ScreenShake : MonoBehaviour {

  public enum MyCameraType
  {
    CAMERA2D,
    CAMERA3D
  }
  public MyCameraType _cameraType = MyCameraType.CAMERA2D;

  public BattleEffectMgr.ShakeLevel myShakeLevel;

  //震动时间
  private float shakeTime;
  private float myTimer;
  //震动曲线
  public AnimationCurve falloffCurve;
  //摄像机震动幅度
  //不改变z轴
  private Vector3 _LaterVT;
  //摄像机震动每频
  private float frameTime;
  private float fps = 11f;
  private float shakeDelta = 0.005f;
  //摄像机
  public Camera cam;

  //源点
  private Vector3 originPos = new Vector3(0,35.2f,-12f);
  
  public bool isshakeCamera = false;
  

  public float _speed = 10;
  void Awake()
  {
    falloffCurve = GCurve.GetCurve(GCurve.CurveType.SCREENSHAKE);
    cam = GetComponent<Camera>();
  }

  // Initialize
  // 不使用Shake(ShakeRange range, float time)方法，因为想保留Z方向的位移
  public void Init(float _shakeTime, float _fps, float _frameTime, float _shakeDelta)
  {
    // Snaps the camera to its rest position and starts the countdown at the full duration; it does
    // not set isshakeCamera.
    if(_cameraType == MyCameraType.CAMERA2D)
        cam.transform.localPosition = Vector3.zero;
    else
        cam.transform.localPosition = originPos;
    shakeTime = _shakeTime;
    myTimer = shakeTime;

    fps = _fps;
    frameTime = _frameTime;
    shakeDelta = _shakeDelta;

    
  }
  // Initialize
  public void Reset()
  {
      // Reset sets myTimer to 0, so LateUpdate moves nothing until Init starts a new countdown.
      if (_cameraType == MyCameraType.CAMERA2D)
      {
          cam.transform.localPosition = Vector3.zero;
          shakeTime = 1f;
          myTimer = 0f;

          fps = 11f;
          frameTime = 0.03f;
          shakeDelta = 0.2f;
      }
      else
      {
          cam.transform.localPosition = originPos;
          shakeTime = 1f;
          myTimer = 0f;

          fps = 11f;
          frameTime = 0.03f;
          shakeDelta = 0.2f;

      }

      isshakeCamera = false;

  }
  
  // Update is called once per frame
  void LateUpdate() 
  {
    if (isshakeCamera)
    {
        if (myTimer > 0)
        {
            myTimer -= Time.deltaTime;
            if (myTimer <= 0)
            {
                Reset();
            }
            else
            {
                frameTime += Time.deltaTime;
                // Example: at fps 11, a new target is picked once frameTime exceeds about 0.091 s.
                if (frameTime > 1.0 / fps)
                {
                    frameTime = 0;
                    if (_cameraType == MyCameraType.CAMERA2D)
                    {
                        _LaterVT = new Vector3(shakeDelta * (-1 + 2 * Random.value),
                                               shakeDelta * (-1 + 2 * Random.value),
                                               0);

                    }
                    else
                    {
                        // Progress runs from 0 at the start toward 1 at the end; with shakeTime 1
                        // and 0.25 s left it is 0.75, and the curve value there scales the offset.
                        float temp = (shakeTime - myTimer) / shakeTime;
                        float temp1 = falloffCurve.Evaluate(temp);
                        _LaterVT = new Vector3(Mathf.Sin(Random.Range(-3.14f, 3.14f))*temp1 * shakeDelta,
                                               originPos.y,
                                               originPos.z + Mathf.Cos(Random.Range(-3.14f, 3.14f))*temp1 * shakeDelta);
                    }

                }
                // Moves by deltaTime * _speed of the gap each frame; with _speed 10 at 60 fps,
                // that is about a sixth of the remaining distance.
                cam.transform.localPosition = Vector3.Lerp(cam.transform.localPosition, _LaterVT, Time.deltaTime * _speed);
            }
        }
    }
    else
    {
        if (_cameraType == MyCameraType.CAMERA2D)
        {
            // A factor of deltaTime * 0.2 makes the return slow, about 0.33% of the gap per frame
            // at 60 fps.
            cam.transform.localPosition = Vector3.Lerp(cam.transform.localPosition, Vector3.zero, Time.deltaTime*0.2f);
        }
        else
        {
            cam.transform.localPosition = Vector3.Lerp(cam.transform.localPosition, originPos,Time.deltaTime*0.2f);
        }
    }



  }

}
