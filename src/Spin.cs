/*
 * Turns about its local z axis at rate degrees per second.
 */
using UnityEngine;

public partial class Spin : MonoBehaviour {
	public float rate = 90f;

	void Start() {
	}

	void Update() {
		transform.rotation = transform.rotation * Quaternion.AngleAxis(rate * Time.deltaTime, Vector3.forward);
	}
}
