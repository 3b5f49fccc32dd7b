/*
 * Drives an NGUI UISpriteAnimation on this object's UISprite in one of four modes. Each Play
 * method sets the mode, adds or reuses the animation, sets frame rate and looping, and then calls
 * play, which activates the object and starts the animation. Update ends each run. LOOP counts
 * mTimer down and ONCE waits for the animation to stop; both then deactivate the object and fire
 * onAnimFinished. PLAYSTOPPLAY_FOREVER hides the sprite, waits mWaitTime in WaitDelay and plays
 * again. LOOP_FOREVER has no end handling.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using System.Collections;


[RequireComponent(typeof(UISprite))]
public class SpriteAnim : MonoBehaviour {

	public enum PlayMode
	{
		ONCE,
		LOOP,
		LOOP_FOREVER,
		PLAYSTOPPLAY_FOREVER
	}

	[HideInInspector]
	public List<EventDelegate> onAnimFinished = new List<EventDelegate>();

	private PlayMode mPlayMode;
	private float mLoopTime = -1;
	private float mTimer = 0;
	private bool mIsPlaying = false;

	private float mWaitTime = -1;

	private UISpriteAnimation mSpriteAnim;
	private UISprite mSprite;

	/// <summary>
	/// Only for playing than once
	/// </summary>
	public void PlayOnce(int frameRate, EventDelegate ed = null)
	{
		mPlayMode = PlayMode.ONCE;

		mSpriteAnim = addNGUISpriteAnim();

		mSpriteAnim.framesPerSecond = frameRate;
		mSpriteAnim.loop = false;

		// Clearing drops any callback left from an earlier call, so only ed runs when this play
		// ends.
		onAnimFinished.Clear();
		if(ed != null)
		{
			onAnimFinished.Add(ed);
		}

		play();
	}

	/// <summary>
	/// Loop, control the play time by yourself
	/// </summary>
	/// <param name="frameRate">Frame rate.</param>
	/// <param name="playTime">Play time.</param>
	/// <param name="ed">Event after played.</param>
	public void PlayLoop(int frameRate, float playTime, EventDelegate ed = null)
	{
		mPlayMode = PlayMode.LOOP;

		mLoopTime = playTime;

		mSpriteAnim = addNGUISpriteAnim();

		mSpriteAnim.framesPerSecond = frameRate;
		mSpriteAnim.loop = true;

		onAnimFinished.Clear();
		if(ed != null)
		{
			onAnimFinished.Add(ed);
		}

		play();
	}

	/// <summary>
	/// Loop forever.
	/// </summary>
	public void PlayLoopForever(int frameRate)
	{
		mPlayMode = PlayMode.LOOP_FOREVER;
		
		mSpriteAnim = addNGUISpriteAnim();
		
		mSpriteAnim.framesPerSecond = frameRate;
		mSpriteAnim.loop = true;
		
		play();
	}

	public void PlayStopPlayForever(int frameRate, float _waitTime)
	{
		mPlayMode = PlayMode.PLAYSTOPPLAY_FOREVER;

		mWaitTime = _waitTime;

		mSpriteAnim = addNGUISpriteAnim();
		
		mSpriteAnim.framesPerSecond = frameRate;
		mSpriteAnim.loop = false;
		
		play();
	}

	void Update()
	{
		if(mPlayMode == PlayMode.LOOP)
		{
			// play loads mTimer from mLoopTime, and the loop ends once it reaches zero or below. A
			// playTime of 0 or less ends it on the first Update.
			if(mTimer > 0)
			{
				if(!mIsPlaying)
					mIsPlaying = true;

				mTimer -= Time.deltaTime;
			}else
			{
				if(mIsPlaying)
				{
					mIsPlaying = false;
					gameObject.SetActive(false);

					EventDelegate.Execute( onAnimFinished );
				}
			}
		}else if(mPlayMode == PlayMode.ONCE)
		{
			if(mIsPlaying)
			{
				if(!mSpriteAnim.isPlaying)
				{
					mIsPlaying = false;
					gameObject.SetActive(false);

					EventDelegate.Execute( onAnimFinished );
				}
			}
		}else if(mPlayMode == PlayMode.PLAYSTOPPLAY_FOREVER)
		{
			if(mIsPlaying)
			{
				if(!mSpriteAnim.isPlaying)
				{
					mIsPlaying = false;
					// The sprite and animation are disabled rather than the object, so the object
					// stays active and this component can still run the WaitDelay coroutine.
					mSprite.enabled = false;
					mSpriteAnim.enabled = false;
					StartCoroutine("WaitDelay");
				}
			}
		}else
		{
		}
	}
	
	private void play(){
	
		if(mSpriteAnim != null)
		{
			gameObject.SetActive(true);
			
			mIsPlaying = true;
			
			if(mPlayMode == PlayMode.LOOP)
			{
				mTimer = mLoopTime;
			}
			
			mSpriteAnim.Play();
		}
	}

	private UISpriteAnimation addNGUISpriteAnim()
	{
		mSprite = gameObject.GetComponent<UISprite>();
		
		UISpriteAnimation sa = NGUITools.AddMissingComponent<UISpriteAnimation>(gameObject);

		// The frame prefix is the leading run of letters and underscores in the current sprite
		// name. For example, "fire_01" gives "fire_", so every sprite starting with "fire_"
		// becomes a frame.
		Match m = Regex.Match(mSprite.spriteName,@"([A-Za-z_]*)");
		
		sa.namePrefix = m.Groups[1].Value;

		return sa;
	}


	IEnumerator WaitDelay()
	{
		yield return new WaitForSeconds(mWaitTime);

		mIsPlaying = true; 
		
		mSprite.enabled = true;
		mSpriteAnim.enabled = true;
		
		mSpriteAnim.Play();
	}



}
