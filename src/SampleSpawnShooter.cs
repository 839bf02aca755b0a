/*
 * When space is released, spawns a random prefab two units ahead of this object, facing its way,
 * and pushes it forward with a single impulse.
 */
using UnityEngine;

public class SampleSpawnShooter : MonoBehaviour
{
	public GameObject[] m_SpawnPrefabs;
	public float m_InitialForce = 15.0f;

	void Update() {
		if(m_SpawnPrefabs.Length > 0 && Input.GetKeyUp("space")) {
			GameObject go = Instantiate(m_SpawnPrefabs[Random.Range(0, m_SpawnPrefabs.Length)], transform.position + transform.rotation * Vector3.forward * 2.0f, transform.rotation) as GameObject;
			go.rigidbody.AddRelativeForce(Vector3.forward * m_InitialForce, ForceMode.Impulse);
		}
	}
}
