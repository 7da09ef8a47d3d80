using UnityEngine;

/// <summary>
/// Spawns its enemy at its own place and tells it who spawned it; when the enemy dies a new one
/// comes after RespawnTime seconds.
/// </summary>
public class EnemySpawner : MonoBehaviour
{
	public GameObject EnemyPrefab;
	public float RespawnTime = 10.0f;
	public bool UsedInBowChallenge = false;

	void Start()
	{
		Spawn();
	}

	void Spawn()
	{
		GameObject pEnemy = (GameObject)Instantiate(EnemyPrefab, transform.position, transform.rotation);
		pEnemy.SendMessage("SetSpawner", this);
	}

	public void EnemyDied(GameObject pEnemy)
	{
		Invoke("Spawn", RespawnTime);
	}
}
