/*
 * Every targetTime seconds of scaled time, so never while the time scale is 0, tries to spawn a
 * random virus prefab as a child of a random spawn point. The try is skipped if any collider lies
 * within 1 unit of that point, and the timer restarts either way.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawner : MonoBehaviour {
    public float targetTime = 3f;

    public List<GameObject> SpawnPoints;
    public List<GameObject> Viruses;

    GameManager GameManager;

    float Timer;

    void Start() {
        GameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        Timer = targetTime;
    }

    void Update() {
        Timer -= Time.deltaTime;
        if (Timer <= 0f) {
            timerEnded();
        }
    }

    void timerEnded() {
        // The int overload of Random.Range excludes the maximum, so the index is always valid;
        // an empty list throws.
        int indexOfSpawnPoint = Random.Range(0, SpawnPoints.Count);
        int indexofVirus = Random.Range(0, Viruses.Count);

        // A blocked point is not swapped for another; the next attempt waits a full interval.
        Collider[] overlappingColliders = Physics.OverlapSphere(SpawnPoints[indexOfSpawnPoint].transform.position, 1f);

        if (overlappingColliders.Length == 0) {
            Instantiate(Viruses[indexofVirus], SpawnPoints[indexOfSpawnPoint].transform);
        }

        Timer = targetTime;
    }
}
