/*
 * Runs as a coroutine from Start. It activates each listed object, then enables each listed
 * component, waiting 0.1 s after every step, and finally sets done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DelayActive : MonoBehaviour {

	public List<GameObject> delayActiveObjects;
	public List<MonoBehaviour> delayEnableComponent;

    public bool done;

	IEnumerator Start()
	{
		for (int i = 0; i < delayActiveObjects.Count; ++i)
		{
			delayActiveObjects[i].SetActive(true);
			yield return new WaitForSeconds(0.1f);
		}

		for (int i = 0; i < delayEnableComponent.Count; ++i)
		{
			delayEnableComponent[i].enabled = true;
			yield return new WaitForSeconds(0.1f);
		}

		this.done = true;
	}
}
