using UnityEngine;
using System;

public class CallFuncDelay : MonoBehaviour 
{
	public delegate void CallBackFunc(GameObject go);
	public event CallBackFunc callBackFunc;

	public delegate void CallBackShakeFunc(  BattleEffectMgr.ShakeLevel _level );
	public event CallBackShakeFunc callBackShakeFunc;

	// call the function after delayTime
	public float delayTime = 0.0f;

	// the parameter of the call function
	public GameObject paramGo = null;

	public BattleEffectMgr.ShakeLevel _ShakeLevel;

	private float mTimer = 0.0f;
	private bool mExecuted = false;

	/// <summary>
	/// Call the specified func, paramGo and delayTime.
	/// Generate a object with this cs,
	/// and call the func after delayTime secs.
	/// func needs a parameter paramGo.
	/// </summary>
	/// <param name="func">Func.</param>
	/// <param name="paramGo">Parameter of func.</param>
	/// <param name="delayTime">Delay time.</param>
	public static void Call(CallBackFunc func, GameObject paramGo, float delayTime)
	{
		// Each call gets its own host object, which removes itself one Update after its callback
		// has run.
		GameObject obj = new GameObject("callBack");
		obj.hideFlags = HideFlags.HideInHierarchy;

		CallFuncDelay cfd = obj.AddComponent<CallFuncDelay>();
		cfd.delayTime = delayTime;
		cfd.paramGo = paramGo;
		cfd.callBackFunc += func;
	}

	public static void CallShake( CallBackShakeFunc func , BattleEffectMgr.ShakeLevel _level , float delayTime = 0 )
	{
		GameObject obj = new GameObject("callBackShake");
		obj.hideFlags = HideFlags.HideInHierarchy;

		CallFuncDelay cfd = obj.AddComponent<CallFuncDelay>();
		cfd.delayTime = delayTime;
		cfd._ShakeLevel = _level;
		cfd.callBackShakeFunc += func;
	}

	void Start()
	{
		mTimer = delayTime;
		mExecuted = false;
	}
	
	void Update()
	{
		if(mExecuted == true)
		{
			Destroy(gameObject);
			return;
		}

		// The timer is decremented after this check, so even with a delay of 0 the callback fires
		// on the second Update, and the object is destroyed on the third.
		if(mTimer < 0.0f && mExecuted == false)
		{
			if(callBackFunc != null)
			{
				callBackFunc(paramGo);
				// mExecuted is set only when a delegate was present, and both delegates fire in
				// the same frame if both are set.
				mExecuted = true;
			}

			if( callBackShakeFunc != null )
			{
				callBackShakeFunc( _ShakeLevel );
				mExecuted = true;
			}
		}

		mTimer -= Time.deltaTime;
	}
}
