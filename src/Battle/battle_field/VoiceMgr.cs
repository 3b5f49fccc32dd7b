using UnityEngine;

// Plays the heroes' voices in battle (entering, dying, skill shouts). One voice at a time:
// a new voice replaces the one still playing. Voices are clips under Resources/<voicePath>.
public class VoiceMgr : MonoBehaviour
{
    public string voicePath = "Sound/Voice/";

    private AudioSource mSource;
    private string mCurrentVoice;

    void Awake()
    {
        mSource = gameObject.AddComponent<AudioSource>();
        mSource.loop = false;
    }

    public void PlayHeroVoice(string key)
    {
        play(key);
    }

    // Skill shouts have a male and a female voice (sex 2 is female).
    public void PlaySkillShout(int sex, string voice)
    {
        play(string.Format("{0}{1}", sex == 2 ? "Female" : "Male", voice));
    }

    private void play(string key)
    {
        if (string.IsNullOrEmpty(key)) return;

        mCurrentVoice = key;
        mSource.Stop();
        mSource.clip = Resources.Load(voicePath + key) as AudioClip;
        if (mSource.clip != null)
        {
            mSource.Play();
        }
    }
}
