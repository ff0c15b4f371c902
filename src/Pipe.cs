/*
 * Works out which pipes carry flow. Each pipe records the others within 5 units and its nearest
 * tile light; once every pipe has started, UpdateOn spreads on from the root pipe through
 * neighbours whose connectors touch. Rotate, called by Wheel, turns a pipe a quarter turn about
 * its local y axis over a given time, recomputing the network when the turn starts and ends. Each
 * frame a pipe passes its state to its tile light.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class Pipe : MonoBehaviour {
	public bool root;
	public PipeConnector[] connectors;
	static List<Pipe> _allPipes;
	static GameObject[] _allPipeObjects;
	static int _pipesCreated;
	static Pipe _root;
	bool _on, _spinning;
	List<Pipe> _connectingPipes;
	TileLight _tileLight;
	float _timeLeftToSpin, _spinTime;
	Quaternion _startRotation, _destRotation;

	void Start() {
		// The static lists are filled by the first pipe of each level to start and shared by its
		// pipes; statics outlive a level load, so a full count means the last level's pipes.
		if (_allPipes == null || _pipesCreated == _allPipeObjects.Length) {
			_allPipes = new List<Pipe>();
			_allPipeObjects = GameObject.FindGameObjectsWithTag("Pipe");
			_pipesCreated = 0;
		}
		_on = root;
		if (root) {
			_root = this;
		}
		_connectingPipes = new List<Pipe>();
		// Compared with squared distance, so neighbours lie within 5 units.
		float connectDistance = 25f;
		foreach (GameObject pipeObject in _allPipeObjects) {
			if (pipeObject != gameObject) {
				Pipe otherPipe = pipeObject.GetComponent<Pipe>();
				_allPipes.Add(otherPipe);
				float distance = (pipeObject.transform.position - transform.position).sqrMagnitude;
				if (distance <= connectDistance) {
					_connectingPipes.Add(otherPipe);
				}
			}
		}
		GameObject[] lightObjects = GameObject.FindGameObjectsWithTag("Tile Light");
		float closestDistance = float.PositiveInfinity;
		foreach (GameObject lightObject in lightObjects) {
			float distance = (lightObject.transform.position - transform.position).sqrMagnitude;
			if (distance < closestDistance) {
				closestDistance = distance;
				_tileLight = lightObject.GetComponent<TileLight>();
			}
		}
		_pipesCreated++;
		// Only the last pipe to start runs UpdateOn, when every pipe's neighbour list and
		// connectors exist.
		if (_pipesCreated == _allPipeObjects.Length) {
			UpdateOn();
		}
	}

	void Update() {
		if (_spinning) {
			_timeLeftToSpin -= Time.deltaTime;
			_timeLeftToSpin = Mathf.Max(_timeLeftToSpin, 0f);
			// The fraction of time left runs from 1 to 0, so the rotation moves from start to
			// destination; with spinTime 1 and 0.25 left it is three quarters of the way.
			transform.rotation = Quaternion.Lerp(_destRotation, _startRotation, _timeLeftToSpin / _spinTime);
			if (_timeLeftToSpin <= 0f) {
				_spinning = false;
				UpdateOn();
			}
		}
		_tileLight.setOn(_on);
	}

	public void Rotate(float argTime) {
		_spinTime = argTime;
		_timeLeftToSpin = argTime;
		_startRotation = transform.rotation;
		_destRotation = transform.rotation * Quaternion.AngleAxis(90f, Vector3.up);
		_spinning = true;
		UpdateOn();
	}

	static void UpdateOn() {
		List<Pipe> onPipes = new List<Pipe>();
		onPipes.Add(_root);
		while (true) {
			bool added = false;
			List<Pipe> newPipes = new List<Pipe>();
			foreach (Pipe pipe in onPipes) {
				foreach (Pipe otherPipe in pipe._connectingPipes) {
					// A pipe that is turning is skipped, so it and anything reached only through
					// it count as off; each pipe joins at most once.
					if (!otherPipe._spinning && !onPipes.Contains(otherPipe) && !newPipes.Contains(otherPipe)) {
						bool connected = false;
						foreach (PipeConnector connector in pipe.connectors) {
							foreach (PipeConnector otherConnector in otherPipe.connectors) {
								// Two pipes join when any of their connectors lie within 1 unit.
								if ((connector.transform.position - otherConnector.transform.position).sqrMagnitude <= 1f) {
									newPipes.Add(otherPipe);
									connected = true;
									added = true;
									break;
								}
							}
							if (connected) {
								break;
							}
						}
					}
				}
			}
			onPipes.AddRange(newPipes);
			if (!added) {
				break;
			}
		}
		foreach (Pipe pipe in _allPipes) {
			pipe._on = onPipes.Contains(pipe);
		}
	}

	public bool on {
		get { return _on; }
	}
}
