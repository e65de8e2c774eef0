/*
 * Keeps up to 50 enemies alive. Awake fills the count at once from random prefab and spawn-point
 * picks, then adds one every spawnTime seconds while below the cap. A dying enemy lowers the count
 * through GameManager.subEnemyCnt.
 */
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
    public GameObject[] enemies;
    public Transform[] spawnPoints;

    public float spawnTime = 10f;      
    /// <summary>
    /// Enemies spawned minus those reported dead through SubEnemy.
    /// </summary>
    private int enemyCnt;
    
    void Awake()
    {
        Spawn();
        InvokeRepeating("SpawnOne",spawnTime,spawnTime);                            
    }
    void Spawn ()
    {
        while (enemyCnt < 50)
        {
            SpawnOne();
        }
    }

    void SpawnOne()
    {
        if (enemyCnt < 50)
        {
	    	int spawnPointIndex = Random.Range(0, spawnPoints.Length);
			int spawnIndex = Random.Range(0, enemies.Length);
			Instantiate(enemies[spawnIndex], spawnPoints[spawnPointIndex].position, spawnPoints[spawnPointIndex].rotation);
            enemyCnt++;
        }
    }

    void Update()
    {
        
    }

    public int GetEnemyCnt()
    {
        return enemyCnt;
    }

    public void SubEnemy()
    {
        enemyCnt--;
    }
}
