/*
 * Plays Child's default animation whenever this object's UIToggle is switched on.
 */
using UnityEngine;

public class ScaleToggleSprite : MonoBehaviour {
	public GameObject CheckMark;
	public GameObject Child;
	
	public void ScaleChild () {
		bool selected = gameObject.GetComponent<UIToggle>().value;
		if(selected)
		{
			Child.animation.Play();
		}
	}
}
