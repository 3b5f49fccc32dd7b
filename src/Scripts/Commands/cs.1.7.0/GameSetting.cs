/*
 * Persists the audio switch and music volume through PlayerPrefs and holds the device quality
 * level in memory. All three are reached through static properties backed by one instance created
 * on first use. The constructor reads both stored values and mutes the global AudioListener when
 * audio is stored off. The setters write to PlayerPrefs at once.
 */
using UnityEngine;

public class GameSetting {
  public enum Level {
    BASE =0,
    MID,
    HIGH
  }

  private const string KEY_AUDIO = "Settings/Audio";
  private const int DEFAULT_AUDIO = 1;
  private const string KEY_MUSIC_VOLOMN = "Settings/MusicVolume";
  private const float DEFAULT_MUSIC_VOLOMN = 0.75f;

  private static GameSetting instance;

  public GameSetting() {
    int isOpen = PlayerPrefs.GetInt(KEY_AUDIO, DEFAULT_AUDIO);
    // Any stored value other than 0 counts as on.
    enableAudio = (isOpen == 0) ? false : true;
    if (!enableAudio) {
      AudioListener.volume = 0;
    }
    musicVolume = PlayerPrefs.GetFloat(KEY_MUSIC_VOLOMN, DEFAULT_MUSIC_VOLOMN);
  }

  public static GameSetting Instance {
    get
    {
      if (instance == null) {
        instance = new GameSetting();
      }
      return instance;
    }
  }

  /// <summary>
  /// Not persisted, so it starts at BASE on every run.
  /// </summary>
  private Level devcieAspect = Level.BASE;

  private bool enableAudio = true;

  public static Level DeviceAspect {
    get{
      return Instance.devcieAspect;
    }
    set{
      Instance.devcieAspect = value;
    }
  }

  public static bool EnableAudio {
    get {
      return Instance.enableAudio;
    }
    set {
      Instance.enableAudio = value;
      PlayerPrefs.SetInt(KEY_AUDIO, value? 1 : 0);
    }
  }

  private float musicVolume = 0.75f;

  public static float MusicVolume {
    get {
      return Instance.musicVolume;
    }
    set {
      Instance.musicVolume = value;
      PlayerPrefs.SetFloat(KEY_MUSIC_VOLOMN, value);
    }
  }
}
