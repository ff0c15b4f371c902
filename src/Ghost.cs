/*
 * Each frame the ghost faces the player and passes the player's light level and its own fade,
 * which GhostSpawner sets, to all child materials; touching the player while fully faded in shows
 * the Lose renderer and loads Home two seconds later.
 */
using UnityEngine;

public partial class Ghost : MonoBehaviour {
	public float fade;
	Material[] _materials;
	LightDetector _detector;
	GameObject _player;
	MeshRenderer _lose;
	bool _ending;
	float _countdown;

	void Start() {
		MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
		_materials = new Material[renderers.Length];
		for (int i = 0; i < renderers.Length; i++) {
			// Reading material gives each renderer its own material instance, so shader values set
			// here affect only this ghost.
			_materials[i] = renderers[i].material;
		}
		_detector = GameObject.FindGameObjectWithTag("Player").GetComponent<LightDetector>();
		_player = GameObject.FindGameObjectWithTag("Player");
		_lose = GameObject.FindGameObjectWithTag("Lose").GetComponent<MeshRenderer>();
	}

	void Update() {
		transform.rotation = Quaternion.LookRotation(_player.transform.position - transform.position, Vector3.up);
		foreach (Material material in _materials) {
			material.SetFloat("_Lightness", _detector.lightness);
			material.SetFloat("_Fade", fade);
		}
		if (_ending) {
			_countdown -= Time.deltaTime;
			if (_countdown <= 0f) {
				Application.LoadLevel("Home");
			}
		}
	}

	public void OnTriggerEnter(Collider argCollider) {
		if (fade >= 1f && argCollider.gameObject == _player) {
			_lose.enabled = true;
			_ending = true;
			_countdown = 2f;
		}
	}
}
