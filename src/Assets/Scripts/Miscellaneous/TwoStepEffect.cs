/*
 * Plays a two-stage visual effect at a source object: an intro effect first, then, preTime seconds
 * later, a loop effect. Start creates a placeholder source at the origin when none was given, then
 * begins the intro, and Invoke schedules the second stage. An adjustor set before Start applies to
 * both stages, and the handler from AddEffectEventHandler is attached to the intro effect whenever
 * both exist. Unless keepLooping is set, this object destroys itself right after spawning the loop
 * effect and passes loopTime to the generator.
 */
using UnityEngine;

public class TwoStepEffect : MonoBehaviour {
    public GameObject preEffectPrefab;
    public GameObject loopEffectPrefab;
    public float preTime = 1f;
    public float loopTime = 5f;
    public float scale = 1f;
    public Vector3 offsetPos = Vector3.zero;
    public bool keepLooping = false;
    
    public GEffect.EffectAdjustor ownAdjustor;
    public GEffect.EffectAdjustor oppAdjustor;
    private GEffect.EffectAdjustor mAdjustor;

    public bool followParentTransform = false;

    private GameObject mSrc;
    public GameObject Src {
        get { return mSrc; }
        set { mSrc = value; }
    }
   
    private GEffect mPreEffect;
    
    private GEffect mLoopEffect;

    private GEffect.EffectEventHandler mOnSfxFinished;
    void Start() {
        if(mSrc == null) {
            mSrc = new GameObject("DefaultSrc");
            mSrc.transform.position = Vector3.zero;
        }

        play();
    }
   
    public void SetAdjustor(bool isActive) {
        if(isActive) {
            mAdjustor = ownAdjustor;
        } else {
            mAdjustor = oppAdjustor;
        }
    }

    public void SetAdjustor(GEffect.EffectAdjustor adjustor) {
        mAdjustor = adjustor;
    }

    private void play() {
		mPreEffect = GEffectGenerator.Instantiate(mSrc, preEffectPrefab, followParentTransform, -1f);
        if(mAdjustor != null) mPreEffect.ApplyAdjustor(mAdjustor);

        if(mPreEffect != null && mOnSfxFinished != null)
            mPreEffect.EffectEvent += mOnSfxFinished;
            
        // Invoked by method name; Unity drops the call if this object is destroyed before preTime
        // runs out.
        Invoke("playLoopEffect", preTime);
    }

    private void playLoopEffect() {
        // The looping branch keeps this object alive, so Stop can later stop both effects.
        if(keepLooping) {
	        mLoopEffect = GEffectGenerator.Instantiate(mSrc, loopEffectPrefab, followParentTransform, 10001f);
            if(mAdjustor != null) mLoopEffect.ApplyAdjustor(mAdjustor);
        } else {
	        mLoopEffect = GEffectGenerator.Instantiate(mSrc, loopEffectPrefab, followParentTransform, loopTime);
            if(mAdjustor != null) mLoopEffect.ApplyAdjustor(mAdjustor);
        
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Either effect may still be null here, e.g. when called before preTime has passed.
    /// </summary>
    public void Stop() {
        if(mPreEffect != null) mPreEffect.Stop();
        if(mLoopEffect != null) mLoopEffect.Stop();

        Destroy(this.gameObject);
    }

    /// <summary>
    /// Detaches the previous handler from the intro effect first, so it is not attached twice; if
    /// called before Start, the handler is kept and attached in play.
    /// </summary>
    public void AddEffectEventHandler(GEffect.EffectEventHandler handler) {
        if( mOnSfxFinished != null && mPreEffect != null) {
            mPreEffect.EffectEvent -= mOnSfxFinished;
		}

        mOnSfxFinished = handler;
        if(mPreEffect != null && mOnSfxFinished != null)
            mPreEffect.EffectEvent += mOnSfxFinished;
	}
}
