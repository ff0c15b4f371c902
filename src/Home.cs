/*
 * Loads the scene named Level when the left mouse button is pressed.
 */
using UnityEngine;

public class Home : MonoBehaviour {
	void Start() {
	}

	void Update() {
		if (Input.GetMouseButtonDown(0)) {
			Application.LoadLevel("Level");
		}
	}
}
