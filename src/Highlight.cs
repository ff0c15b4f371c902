/*
 * Shows this object's renderer only while the main camera's forward ray first hits this object's
 * own collider within 2 units; Wheel reads highlighted to accept clicks.
 */
using UnityEngine;

public partial class Highlight : MonoBehaviour {
	MeshRenderer _renderer;
	Camera _camera;
	bool _highlighted;

	void Start() {
		Screen.showCursor = false;
		Screen.lockCursor = true;
		_renderer = gameObject.GetComponent<MeshRenderer>();
		_renderer.enabled = false;
		_camera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
	}

	void Update() {
		RaycastHit hit;
		bool highlightedNow = false;
		if (Physics.Raycast(_camera.transform.position, _camera.transform.forward, out hit) && hit.distance <= 2f && hit.collider.gameObject == gameObject) {
			highlightedNow = true;
		}
		// The renderer is touched only when the state changes.
		if (highlightedNow != _highlighted) {
			_highlighted = highlightedNow;
			_renderer.enabled = _highlighted;
		}
	}

	public bool highlighted {
		get { return _highlighted; }
	}
}
