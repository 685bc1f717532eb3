/*
 * Spawns Prefab copies under this object, at positions drawn without repeats from Positions,
 * optionally at a fixed z and with short-lived particles. In automatic mode, enabling clears the
 * earlier copies and spawns Count of them Delay seconds apart. In manual mode, copies appear only
 * through SpawnNext.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;

public class ItemSpawner : MonoBehaviour
{
	public GameObject Prefab;
	public GameObject SpawnParticles;
	public int Count = 1;
	public float Delay = 1f;
	public float OffsetZ = -3f;
	public bool IsUseOffsetZ = true;
	public List<Vector3> Positions = new List<Vector3>();
	public bool IsSpawnManually;
	private int _currentCount;
	public List<Vector3> CurrentPositions;
	private Transform _transform;

	public void Awake()
	{
		if (!_transform)
		{
			_transform = GetComponent<Transform>();
		}
	}

	public void OnEnable()
	{
		if (!IsSpawnManually)
		{
			foreach (Transform child in _transform)
			{
				Destroy(child.gameObject);
			}
		}

		// Works on a copy refilled on each enable, so removals leave Positions intact.
		CurrentPositions = Positions.ToList();
		Activate();
	}

	public void Activate()
	{
		_currentCount = 0;
		if (!IsSpawnManually)
		{
			StartCoroutine(Spawn());
		}
	}

	public void Reset()
	{
		if (!_transform)
		{
			_transform = GetComponent<Transform>();
		}

		foreach (Transform child in _transform)
		{
			Destroy(child.gameObject);
		}
	}

	public void SpawnNext()
	{
		// Falls back to this object's own position once the copy runs out.
		Vector3 position = _transform.position;

		if (CurrentPositions != null && CurrentPositions.Count > 0)
		{
			position = CurrentPositions[Random.Range(0, CurrentPositions.Count)];
			// Remove drops only the first equal entry, so a duplicated position can be drawn
			// again.
			CurrentPositions.Remove(position);
		}

		if (IsUseOffsetZ)
		{
			position.z = OffsetZ;
		}

		if (SpawnParticles)
		{
			GameObject particles = Instantiate(SpawnParticles, position, Quaternion.identity, transform);
			Destroy(particles, 1f);
		}

		GameObject spawn = Instantiate(Prefab, position, Quaternion.identity, transform);
		spawn.SetActive(true);

		_currentCount++;
	}

	private IEnumerator Spawn()
	{
		SpawnNext();

		yield return new WaitForSeconds(Delay);

		// A copy is spawned before the check, so Count 3 spawns at 0, Delay and 2×Delay, and a
		// Count of 1 or less still spawns one.
		if (_currentCount < Count)
		{
			StartCoroutine(Spawn());
		}
	}
}
