/*
 * Moves a homing object toward a target in FixedUpdate. Each step it turns toward the target, but
 * it only moves forward once homingTime has run out, and its speed then grows by acceleration. If
 * the target is gone it reports LOST_TARGET, and within HIT_DIST it reports HIT; either way it
 * destroys itself after remainTime. MissileEventBoom fires at once, while MissileEvent can be held
 * back by delayTime through a coroutine.
 */
using System.Collections;
using UnityEngine;

public class Missile : MonoBehaviour
{
	public enum MissileEventType
	{
		HIT,
		LOST_TARGET
	}

	private const float HIT_DIST = 1.0f;
	private const float HIT_DIST_ACCURATE = 1.0f;
	public GameObject target;
	public float acceleration = 0.0f;
	public float homingTime = 1.0f;
	public float startSpeed = 15.0f;
	public float sensitivity = 0.1f;
	public float remainTime = 0.0f;
	public float autoDestroyTime = 60.0f;
	public float delayTime = 0.0f;
	private float mSpeed = 0.0f;
	private float mLastDist = 10000.0f;
	private bool mHit = false;
	public Vector3 initialRotation = Vector3.zero;

	public delegate void MissileEventHandler(Missile missile, MissileEventType eventType);
	public event MissileEventHandler MissileEvent;
	public event MissileEventHandler MissileEventBoom;

	void Start()
	{
		transform.Rotate(initialRotation, Space.Self);
		mSpeed = startSpeed;

	}
    void FixedUpdate()
    {
		if (!mHit)
		{
			if (target == null)
			{
				// Setting mHit first makes every later step skip, so each event fires only once.
				mHit = true;

				if(MissileEventBoom != null)
					MissileEventBoom(this, MissileEventType.LOST_TARGET);

				if(MissileEvent != null)
				   MissileEvent(this, MissileEventType.LOST_TARGET);

				Destroy (gameObject, remainTime);
			}
			else
			{
				Vector3 sight = target.transform.position - transform.position;
				mHit = hitTest();

				if (!mHit)
				{
					Quaternion targetRotation = Quaternion.LookRotation(sight);
					// sensitivity is the fraction of the remaining angle closed each step; 0.1
					// turns a tenth of the way toward the target.
					transform.rotation = Quaternion.Slerp(transform.rotation,
					                                 targetRotation,
					                                 sensitivity);
	
					// While homingTime is still positive the missile only rotates in place. With
					// homingTime 1 it stays put for about one second.
					if (homingTime <= 0.0f)
					{
						mSpeed += acceleration * Time.deltaTime;
						transform.Translate(0, 0, mSpeed * Time.deltaTime, Space.Self);
					}
					homingTime -= Time.deltaTime;
				}
			}
        }
    }


	private bool hitTest()
	{
		if (mHit)
			return true;

		Vector3 sight = target.transform.position - transform.position;
		float dist	  = sight.magnitude;
		bool hit	  = false;

		// 全て命中する
		if(dist < HIT_DIST)
			hit = true;

		if (dist < HIT_DIST && dist > mLastDist)
			hit = true;

		if(hit)
		{
			mHit = true;

			// AutoDestroy
			Destroy (gameObject, remainTime);
		
			// With a delay, only MissileEventBoom fires now and MissileEvent follows from
			// DelayPlayEvent.
			if(delayTime > 0.0f)
			{
				if(MissileEventBoom != null)
					MissileEventBoom(this, MissileEventType.HIT);

				StartCoroutine("DelayPlayEvent");
			}else
			{
				if(MissileEventBoom != null)
					MissileEventBoom(this, MissileEventType.HIT);

				if(MissileEvent != null)
				   MissileEvent(this, MissileEventType.HIT);
			}
		}

		mLastDist = dist;
		return hit;
	}

	private IEnumerator DelayPlayEvent()
	{
		yield return new WaitForSeconds(delayTime);

		if(MissileEvent != null)
			MissileEvent(this, MissileEventType.HIT);		
	}

	void OnDestory()
	{
		if(delayTime > 0.0f)
			StopCoroutine("DelayPlayEvent");
	}
}
