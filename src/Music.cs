/*
 * Plays the light and dark clips together on two added sources in a repeating cycle: silent wait,
 * fade in over fadeTime, full volume for a random play time, fade out, stop. Within that envelope
 * the two are crossfaded by lightness, which LightDetector sets.
 */
using UnityEngine;

public partial class Music : MonoBehaviour {
	public AudioClip light, dark;
	public float minWaitTime, maxWaitTime, minPlayTime, maxPlayTime, fadeTime = 1f, lightness;
	AudioSource _lightAudioSource, _darkAudioSource;
	float _countdown;
	int _state;

	void Start() {
		_lightAudioSource = gameObject.AddComponent<AudioSource>();
		_lightAudioSource.playOnAwake = false;
		_lightAudioSource.clip = light;
		_darkAudioSource = gameObject.AddComponent<AudioSource>();
		_darkAudioSource.playOnAwake = false;
		_darkAudioSource.clip = dark;
		_countdown = Random.Range(minWaitTime, maxWaitTime);
	}

	void Update() {
		_countdown -= Time.deltaTime;
		_countdown = Mathf.Max(0f, _countdown);
		switch (_state) {
		case 0:
			if (AdvanceCountdown(1, fadeTime)) {
				// Volumes are zeroed before Play so the fade-in starts from silence, and both
				// sources start together to stay in step.
				_lightAudioSource.volume = 0f;
				_darkAudioSource.volume = 0f;
				_lightAudioSource.Play();
				_darkAudioSource.Play();
			}
			break;
		case 1:
			AdjustVolumes(1f - _countdown / fadeTime);
			AdvanceCountdown(2, Random.Range(minPlayTime, maxPlayTime));
			break;
		case 2:
			AdjustVolumes(1f);
			AdvanceCountdown(3, fadeTime);
			break;
		case 3:
			AdjustVolumes(_countdown / fadeTime);
			if (AdvanceCountdown(0, Random.Range(minWaitTime, maxWaitTime))) {
				_lightAudioSource.Stop();
				_darkAudioSource.Stop();
			}
			break;
		}
	}

	bool AdvanceCountdown(int argNextState, float argNextCountdown) {
		if (_countdown <= 0f) {
			_state = argNextState;
			_countdown = argNextCountdown;
			return true;
		}
		return false;
	}

	void AdjustVolumes(float argIntensity) {
		// With lightness 0.25 and intensity 0.5, light plays at 0.125 and dark at 0.375.
		_lightAudioSource.volume = lightness * argIntensity;
		_darkAudioSource.volume = (1f - lightness) * argIntensity;
	}
}
