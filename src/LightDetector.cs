/*
 * Each frame it finds the nearest tile light, targets maxLightness if that light is on or
 * minLightness if not, and moves lightness toward the target by one unit per fadeTime seconds,
 * passing every change to Music.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class LightDetector : MonoBehaviour {
	public float minLightness, maxLightness = 1f, fadeTime = 1f;
	Music _music;
	List<TileLight> _lights;
	float _desiredLightness, _currentLightness;

	void Start() {
		_music = GetComponent<Music>();
		GameObject[] lightObjects = GameObject.FindGameObjectsWithTag("Tile Light");
		_lights = new List<TileLight>();
		foreach (GameObject lightObject in lightObjects) {
			_lights.Add(lightObject.GetComponent<TileLight>());
		}
	}

	void Update() {
		float closestDistance = float.PositiveInfinity;
		TileLight closestLight = null;
		foreach (TileLight tileLight in _lights) {
			float distance = (tileLight.transform.position - transform.position).sqrMagnitude;
			if (distance < closestDistance) {
				closestDistance = distance;
				closestLight = tileLight;
			}
		}
		// Needs at least one Tile Light object, or closestLight is null here.
		_desiredLightness = closestLight.on ? maxLightness : minLightness;
		if (_desiredLightness > _currentLightness) {
			// Clamped so it never overshoots; with fadeTime 2, going from 0 to 1 takes 2 seconds.
			_currentLightness = Mathf.Min(_desiredLightness, _currentLightness + Time.deltaTime / fadeTime);
			_music.lightness = _currentLightness;
		} else if (_desiredLightness < _currentLightness) {
			_currentLightness = Mathf.Max(_desiredLightness, _currentLightness - Time.deltaTime / fadeTime);
			_music.lightness = _currentLightness;
		}
	}

	public float lightness {
		get { return _currentLightness; }
	}
}
