/*
 * Plays a timed prologue. Story labels under Prologue appear one by one, and two full-screen
 * interludes break in after the fifth and seventh labels. A click starts loading and enters the
 * first battle, but only once the sequence has ended.
 */
using UnityEngine;
using System.Collections;

public class ChapterPrologue : MonoBehaviour 
{
	private bool finish = false;

	IEnumerator Start () 
	{
		GameObject prologue = transform.Find("Prologue").gameObject;
		UILabel[] stroys = prologue.GetComponentsInChildren<UILabel>();
		foreach(UILabel label in stroys)
			label.gameObject.SetActive(false); 

		GameObject huangjin = transform.Find("HuangJin").gameObject;
		huangjin.SetActive(false);

		GameObject shu = transform.Find("Shu").gameObject;
		shu.SetActive(false);

		int index = 1;
		while(index < 11)
		{
			// Children must be named "1" to "10", and each reveal is followed by a 0.8-second
			// pause.
			prologue.transform.Find(index.ToString()).gameObject.SetActive(true); 
			yield return new WaitForSeconds(0.8f); 

			if(index == 5)
			{
				prologue.SetActive(false);
				huangjin.SetActive(true);
				yield return new WaitForSeconds(2f); 
				prologue.SetActive(true);
				huangjin.SetActive(false);
			}

			if(index == 7)
			{
				prologue.SetActive(false);
				shu.SetActive(true);
				yield return new WaitForSeconds(2f); 
				prologue.SetActive(true);
				shu.SetActive(false);
			}

			index++;
		}

		finish = true;
		yield return null;
	}
	
	void Update () 
	{

	}

	void OnClick()
	{
		// Clicks during the sequence are ignored because finish turns true only after the tenth
		// label.
		if(finish == true)
		{
			Loading.Begin();
			PlayerData.EnterFirstBattle();
		}
	}
}
