/*
 * On a click while highlighted and not already turning, plays its sound, starts its pipe's quarter
 * turn over spinTime, and spins the pivot about axis at spinSpeed degrees per second for that
 * time; with the defaults the pivot turns about 180 degrees.
 */
using UnityEngine;

public partial class Wheel : MonoBehaviour {
	public Pipe pipe;
	public GameObject pivot;
	public float spinTime = 1f, spinSpeed = 180f;
	public Vector3 axis = Vector3.forward;
	Highlight _highlight;
	AudioSource _audioSource;
	bool _spinning;
	float _timeLeftToSpin;

	void Start() {
		_highlight = GetComponent<Highlight>();
		_audioSource = GetComponent<AudioSource>();
	}

	void Update() {
		if (Input.GetMouseButtonDown(0) && _highlight.highlighted && !_spinning) {
			_spinning = true;
			_timeLeftToSpin = spinTime;
			_audioSource.Play();
			pipe.Rotate(spinTime);
		}
		if (_spinning) {
			pivot.transform.rotation = pivot.transform.rotation * Quaternion.AngleAxis(spinSpeed * Time.deltaTime, axis);
			_timeLeftToSpin -= Time.deltaTime;
			if (_timeLeftToSpin <= 0f) {
				_spinning = false;
			}
		}
	}
}
