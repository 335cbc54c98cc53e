/*
 * Drives one AudioSource for gameplay music and keeps a MusicProcessBar in step with it; Pause
 * leaves the bar untouched.
 */
using UnityEngine;

public class GamePlayAudioModel : MonoBehaviour {

	public AudioSource _audioSource;
	public MusicProcessBar timeBar;

	public void SetClip(AudioClip clip) {
		_audioSource.clip = clip;
		timeBar.initBar (GetPlayingTime (), MaxMusicTime ());
	}

	public void Play() {
	    // Time above zero means a clip paused earlier, which resumes in place; at zero the global
	    // volume is reapplied before a fresh start.
	    if ((_audioSource.time) > 0) {
	    	_audioSource.UnPause();
	    } else {
	    	_audioSource.volume = AudioSourceController.Instance.totalVolume;
			_audioSource.Play ();
	    }
		this.timeBar.updateBar (true);
	}

	public void Stop() {
		this.timeBar.updateBar (false);
		_audioSource.Stop ();
	}

	public void Pause() {
		_audioSource.Pause();
	}

	public float GetPlayingTime() {
		return _audioSource.time;
	}

	public bool IsPlaying() {
		return _audioSource.isPlaying;
	}

	public float MaxMusicTime() {
		return _audioSource.clip.length;
	}
}
