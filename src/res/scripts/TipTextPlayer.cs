/*
 * Shows random tip texts on a child UILabel in a repeating cycle. Play builds the text list, and
 * showNext then picks a text at random, fades the label in and schedules fadeout. The fade-out
 * tween calls showNext again when it completes. The cycle runs until Stop, which is also called on
 * disable, cancels the pending invoke and halts the tween.
 */
using UnityEngine;
//using Utility;
using System;
using System.Collections.Generic;

public class TipTextPlayer : MonoBehaviour 
{
	private const float FADE_TIME = 1.0f;

	private UILabel mLabel;

	public float	timeInterval	= 10.0f;

	// Random
	int[] textIDList = new int[]{	19001,
									19002,
									19003,
									19004,
									19005,
									19006,
									19007,
									19008,
									19009,
									19010,
									19011,
									19012,
									19013,
									19014,
									19015,
									19016,
									19017,
									19018,
									19019,
									19020,
									19021,
									19022,
									19023,
									19024,
									19025,
									19026,
									19027,
									19028,
									19029,
									19030,
	};

	List<string>	mTextList = new List<string>();

	void Awake()
	{
		mLabel = GetComponentInChildren<UILabel>();
		// The label starts hidden, and showNext fades it in.
		mLabel.alpha = 0.0f;
	}

	private void initTextList()
	{
		mTextList.Clear();

		int isInit = 0;

		// In PVE the stage's own tip ids are used when it has any; otherwise the fixed textIDList
		// is used.
		if(Battle.Instance.IsPVE)
		{
			GameConfig.StageData data = GameConfig.Prop.propStage.Get(Battle.Instance.FieldId);
			if(data != null)
			{
				if(data.Tips != null && data.Tips.Length >0)
				{
					isInit = 1;

					foreach(int id in data.Tips)
					{
						string text = GameConfig.Prop.GetText(id);
						mTextList.Add(text);
					}
				}
			}
		}
		

		if(isInit == 0)
		{
			for(int i = 0 ; i < textIDList.Length ; i++ )
			{
				string text = GameConfig.Prop.GetText(textIDList[i]);
				mTextList.Add(text);
			}
		}
		
	}

	public void Play()
	{
		initTextList();
		showNext();

	}

	void OnDisable()
	{
		Stop();
	}

	public void Stop()
	{
		CancelInvoke();

		// The fade-out started by fadeout carries showNext as its completion callback, so the
		// tween is halted here as well as this component's invokes.
		TweenColorAnim colorAnim = mLabel.gameObject.GetComponent<TweenColorAnim>();
		if( colorAnim != null )
		{
			colorAnim.CancelInvoke();
			colorAnim.StopAllCoroutines();
			colorAnim.enabled = false;
		}
	}

	private void showNext()
	{
		if(mTextList.Count == 0)
			return;

		int count = mTextList.Count;
		int randomIndex = 0;

		if(count == 1)
			randomIndex = 0;
		else
		    randomIndex = UnityEngine.Random.Range(0,count);

		string text = mTextList[randomIndex];

		mLabel.text = text;

		TweenColorAnim ta = NGUITools.AddMissingComponent<TweenColorAnim>(mLabel.gameObject);
		ta.enabled = true;
		ta.PlayAlphaOnly(0.0f, 1.0f, FADE_TIME, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));

		// With the defaults the fade-in takes 0 to 1 s, fade-out starts at 9 s and ends at 10 s,
		// so each tip lasts timeInterval in all.
		Invoke("fadeout",timeInterval - FADE_TIME);

	}

	private void fadeout()
	{
		TweenColorAnim ta = NGUITools.AddMissingComponent<TweenColorAnim>(mLabel.gameObject);
		ta.PlayAlphaOnly(1.0f, 0.0f, FADE_TIME, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN), NGUIHelper.EventDelegate(showNext));
	}


}
