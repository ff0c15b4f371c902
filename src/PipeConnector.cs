/*
 * Empty marker whose world position Pipe compares to join pipes.
 */
using UnityEngine;

public class PipeConnector : MonoBehaviour {
	void Start() {
	}

	void Update() {
	}
}
