/*
 * Opens a settings popup under the UIRoot, creating it from a prefab when none exists. Start loads
 * the stored music volume and audio switch into the controls and binds the quit button, which
 * returns to the loader. The sound toggle saves the flag and mutes or unmutes all audio through
 * AudioListener.volume. OnMusicVolumeChange saves the slider value and applies it to the BGMusic
 * object.
 */
using UnityEngine;
using System;

public class SettingPanel : MonoBehaviour {
    private UISlider musicSlider;

    public static SettingPanel Instance
    {
        // Reuses an existing panel found in the scene; otherwise it instantiates a new one.
        get
        {
            SettingPanel panel = UnityEngine.Object.FindObjectOfType<SettingPanel>();
            if (panel == null)
                panel = Create();
            return panel;
        }
    }
    
	public static  SettingPanel Create()
	{
        UnityEngine.Object prefab = Resources.Load("Prefabs/UI/Main/SettingPanel");
		GameObject panel = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
        panel.transform.parent = UnityEngine.Object.FindObjectOfType<UIRoot>().transform;
        // Reparenting can change the scale, so it is reset to one after setting the parent.
        panel.transform.localScale = Vector3.one;
        return panel.GetComponent<SettingPanel>();
    }
    
	void Start () {
        musicSlider = transform.FindChild("MainPanel/Music/Slider").GetComponent<UISlider>();
        musicSlider.value = GameSetting.MusicVolume;

        MusicToggle musicToggle = transform.FindChild("MainPanel/Sound/Toogle").GetComponent<MusicToggle>();
        musicToggle.onToggle = OnSoundToggle;
        musicToggle.Init(GameSetting.EnableAudio);

		UIEventListener.Get(GameObject.Find("ButtonQuit")).onClick = onButtonQuitClick; 
    }
	
	void onButtonQuitClick(GameObject button)
    {
        GApplication.BackToLoader(true);
    }
    public void Hide()
    {
        PopupScale.ScaleDownAndDestory(GetComponentInChildren<PopupScale>().gameObject, gameObject);
    }

    void OnSoundToggle(bool on)
    {
        GameSetting.EnableAudio = on;
        
        if (on == true)
        {
            // AudioListener.volume is global, so the toggle mutes every sound, not only music.
            AudioListener.volume = 1;
        }
        else
        {
            AudioListener.volume = 0;
        }
    }

    public void OnMusicVolumeChange()
    {
        float volumn = musicSlider.value;
        GameSetting.MusicVolume = volumn;
        // FindObjectOfType looks up the BGMusic object on every change.
        FindObjectOfType<BGMusic>().Volume = volumn;
    }
}
