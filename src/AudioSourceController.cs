/*
 * A lazily created singleton that holds the global and sound volumes, read from PlayerPrefs on
 * first access with defaults of 0.5 and 1.
 */
using UnityEngine;

public class AudioSourceController {
	public float totalVolume;
	public float soundVolume;
	public string lastSceneName;
	private AudioSourceController() {
		totalVolume = PlayerPrefs.GetFloat ("totalVolume", 0.5f);
		soundVolume = PlayerPrefs.GetFloat ("soundVolume", 1f);

	}
	private static AudioSourceController _instance = null;
  
    public static AudioSourceController Instance{
		get{
			return _instance ?? (_instance = new AudioSourceController());
		}
	}
}
