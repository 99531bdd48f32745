/*
 * Spawns a wave each time the cooldown elapses, picking a bad or a normal wave prefab by a random
 * roll against badWaveChance. Each spawned wave is given the game manager and is parented under a
 * container object made in Start. The server sprite turns red or blue to match the kind of wave
 * just sent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WaveGeneratorController : MonoBehaviour
{

    public GameManagerController gameManager;

    private enum BuffType
    {
        BiggerReceptor,
        MoreSpeedReceptor,
        LessSpeedWave,
        MaxQueuePlusOne,
        SmallerReceptor,
        LessSpeedReceptor,
        MoreSpeedWave,
        MaxQueueMinusOne,
    };

    public GameObject wave;
    public GameObject badWave;
    public Sprite serverBlue;
    public Sprite serverRed;
    public float coolDown;

    public float badWaveChance;

    private SpriteRenderer serverSprite;
    private float spawnTime;
    private GameObject stackWaves;

    void Start()
    {
        serverSprite = gameObject.GetComponent<SpriteRenderer>();
        spawnTime = Time.time;

        // Empty child object that holds every spawned wave.
        stackWaves = new GameObject();
        stackWaves.transform.parent = gameObject.transform;
    }

    void Update()
    {
        // With coolDown 2 and the last spawn at 10, the next spawn happens on the first frame
        // where Time.time is at least 12.
        if (spawnTime <= Time.time - coolDown)
        {
            GameObject waveSpawned;
            float chanceBadWave = UnityEngine.Random.Range(0f, 1f);
            // A badWaveChance of 0.25 makes about one wave in four a bad one, and 1 makes every
            // wave bad.
            if (chanceBadWave <= badWaveChance)
            {
                waveSpawned = Instantiate(badWave, transform.position, Quaternion.identity);
                waveSpawned.GetComponent<WaveController>().SetGameManager(gameManager);
                serverSprite.sprite = serverRed;
            }
            else
            {
                waveSpawned = Instantiate(wave, transform.position, Quaternion.identity);
                waveSpawned.GetComponent<WaveController>().SetGameManager(gameManager);
                serverSprite.sprite = serverBlue;
            }
            // Resets the timer to the current frame's time, so a late frame also delays the next
            // spawn.
            spawnTime = Time.time;
            waveSpawned.transform.parent = stackWaves.transform;
        }
    }
}
