/*
 * Plays background clips from an inspector-filled list through this object's AudioSource and keeps
 * the object alive across scene loads. PlayMusic either switches clips at once or stores the next
 * clip, which Update fades in by lowering the volume each frame until it reaches zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class BGMusic : MonoBehaviour
{
    public enum MusicIndex {Main, Battle, CardSet, Win, Lose, Vs}
    public List<AudioClip> BMGs;
    private AudioSource audioSource;
    /// <summary>
    /// A non-null value means a fade-and-switch is pending, and Update clears it once the new clip
    /// starts.
    /// </summary>
    private AudioClip next;
    private float volume = 0.6f;
    private bool loop = true;

    public float Volume
    {
        get { return audioSource.volume; }
        set { audioSource.volume = value; }
    }

	// Use this for initialization
	private void Start()
    {
        DontDestroyOnLoad(this.gameObject);
        audioSource = this.gameObject.GetComponent<AudioSource>();
        audioSource.volume = GameSetting.MusicVolume;
	}
	
	// Update is called once per frame
	private void Update()
    {
        if (next != null)
        {
            if (audioSource.volume > 0)
            {
                // At 0.02 per frame, a volume of 0.6 reaches zero in about 30 frames before the
                // switch.
                audioSource.volume -= 0.02f;
            }
            else
            {
                audioSource.volume = this.volume;
                audioSource.clip = next;
                audioSource.loop = loop;
                audioSource.Play();
                next = null;
            }       
        }
	}

    public void  PlayMusic(MusicIndex index, bool loopPlay = true, bool immediate = false)
    {
        // The enum value indexes BMGs directly, so the list order must match MusicIndex.
        var clip = BMGs[(int)index];
        // Asking for the clip that is already assigned does nothing and leaves playback and the
        // loop setting unchanged.
        if (audioSource.clip != clip)
        {
            if (audioSource.clip != null && !immediate)
            {
                this.next = clip;
                volume = GameSetting.MusicVolume;
                this.loop = loopPlay;
            }
            else
            {
                audioSource.clip = clip;
                audioSource.loop = loopPlay;
                audioSource.Play();
            }
        }
    }

    public void StopMusic(bool stop)
    {
        if (stop)
        {
            audioSource.Stop();
        }
        else
        {
            audioSource.Play();
        }
    }
}
