/*
 * Runs one countdown through four states: wait, fade a ghost in over fadeTime, hold it for a
 * random active time, fade it out, then destroy it and wait a random time.
 */
using UnityEngine;

public partial class GhostSpawner : MonoBehaviour {
	public GameObject ghostPrefab;
	public float minWaitTime, maxWaitTime, minActiveTime, maxActiveTime, fadeTime = 1f, height;
	float _countdown;
	Transform _player;
	int _state;
	Ghost _ghost;

	void Start() {
		_countdown = Random.Range(0f, minWaitTime);
		_player = GameObject.FindGameObjectWithTag("Player").transform;
	}

	void Update() {
		_countdown -= Time.deltaTime;
		_countdown = Mathf.Max(0f, _countdown);
		switch (_state) {
		case 0:
			float distance = (_player.position - transform.position).sqrMagnitude;
			// 64 is 8 squared, so a ghost spawns only with the player over 8 units away; while
			// closer, the spent countdown stays at zero and spawning waits.
			if (distance > 64f && AdvanceCountdown(1, fadeTime)) {
				_ghost = ((GameObject)Instantiate(ghostPrefab, transform.position + new Vector3(0f, height, 0f), Quaternion.identity)).GetComponent<Ghost>();
			}
			break;
		case 1:
			// With fadeTime 2 and 0.5 left, fade is 0.75.
			_ghost.fade = 1f - _countdown / fadeTime;
			AdvanceCountdown(2, Random.Range(minActiveTime, maxActiveTime));
			break;
		case 2:
			AdvanceCountdown(3, fadeTime);
			break;
		case 3:
			_ghost.fade = _countdown / fadeTime;
			if (AdvanceCountdown(0, Random.Range(minWaitTime, maxWaitTime))) {
				Destroy(_ghost.gameObject);
				_ghost = null;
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
}
