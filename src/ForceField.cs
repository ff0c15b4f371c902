/*
 * Mirrors the on state of the nearest pipe: when on, the field is drawn and its box collider is
 * onHeight deep; when off, it is hidden and offHeight deep. Once a countdown runs out it also
 * turns a quarter turn about its local z axis.
 */
using UnityEngine;

public partial class ForceField : MonoBehaviour {
	public float spinTime = 1f, onHeight = 1f, offHeight;
	float _countdown;
	bool _lastOn = true;
	Pipe _pipe;
	BoxCollider _collider;
	MeshRenderer _renderer;

	void Start() {
		// Drains by spinTime per second below, so it reaches zero after about one second for any
		// positive spinTime.
		_countdown = spinTime;
		GameObject[] pipeObjects = GameObject.FindGameObjectsWithTag("Pipe");
		float closestDistance = float.PositiveInfinity;
		GameObject closestPipe = null;
		foreach (GameObject pipeObject in pipeObjects) {
			float distance = (pipeObject.transform.position - transform.position).sqrMagnitude;
			if (distance < closestDistance) {
				closestDistance = distance;
				closestPipe = pipeObject;
			}
		}
		_pipe = closestPipe.GetComponent<Pipe>();
		_collider = gameObject.GetComponent<BoxCollider>();
		_renderer = gameObject.GetComponent<MeshRenderer>();
	}

	void Update() {
		_countdown -= spinTime * Time.deltaTime;
		if (_countdown <= 0f) {
			transform.localRotation = transform.localRotation * Quaternion.AngleAxis(90f, Vector3.forward);
		}
		if (_pipe.on != _lastOn) {
			_lastOn = _pipe.on;
			_renderer.enabled = _lastOn;
			_collider.size = new Vector3(_collider.size.x, _collider.size.y, _lastOn ? onHeight : offHeight);
			_collider.enabled = _collider.size.z > 0f;
		}
	}
}
