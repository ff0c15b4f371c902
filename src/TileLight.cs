/*
 * Fades a light between off and its authored intensity: setOn records a change and a target, and
 * Update ramps intensity toward it over onTime seconds, switching the light off once it reaches
 * zero.
 */
using UnityEngine;

public partial class TileLight : MonoBehaviour {
	public float onTime = 1f;
	Light _light;
	float _onIntensity, _targetIntensity;
	bool _lastOn;

	void Start() {
		_light = gameObject.GetComponent<Light>();
		_light.enabled = false;
		_onIntensity = _light.intensity;
		_light.intensity = 0f;
	}

	void Update() {
		if (_light.enabled && _light.intensity != _targetIntensity) {
			if (_targetIntensity > _light.intensity) {
				_light.intensity = Mathf.Min(_targetIntensity, _light.intensity + Time.deltaTime * _onIntensity / onTime);
			} else {
				_light.intensity = Mathf.Max(0f, _light.intensity - Time.deltaTime * _onIntensity / onTime);
				if (_light.intensity <= 0f) {
					_light.enabled = false;
				}
			}
		}
	}

	public void setOn(bool argOn) {
		if (argOn != _lastOn) {
			_lastOn = argOn;
			_light.enabled = true;
			_targetIntensity = _lastOn ? _onIntensity : 0f;
		}
	}

	public bool on {
		// Reports the last requested state, not the current brightness.
		get { return _lastOn; }
	}
}
