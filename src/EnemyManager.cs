/*
 * Keeps a running enemy count capped at 50. Awake fills the scene up to that cap, then every
 * spawnTime seconds one enemy is added if the count has fallen below it. SubEnemy lowers the count
 * so that later spawns can replace enemies that were lost.
 */
using System;
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
    public GameObject[] enemies;
    public Transform[] spawnPoints;

    private int enemyCnt;
    public float spawnTime = 10.0f;

    private void Awake()
    {
        Spawn();
        InvokeRepeating("SpawnOne", spawnTime, spawnTime);
    }

    private void Spawn()
    {
        while(enemyCnt < 50)
        {
            SpawnOne();
        }
    }
     
    private void SpawnOne()
    {
        if(enemyCnt < 50)
        {
            // The integer Range excludes its upper bound, so every index is valid; an empty array
            // would leave no valid index.
            int spawnPointIndex = UnityEngine.Random.Range(0, spawnPoints.Length);
            int enemyIndex = UnityEngine.Random.Range(0, enemies.Length);

            Instantiate(enemies[enemyIndex], spawnPoints[spawnPointIndex].position, spawnPoints[spawnPointIndex].rotation);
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
