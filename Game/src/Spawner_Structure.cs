/*
 * Runs one team's soldier spawner. While the spawner is active and the game has started, it counts
 * down a delay and then instantiates a random soldier prefab, giving it this spawner's move
 * direction. Awake adds the spawner to GlobalManager's count for its team. TakeDamage lowers
 * health and tints the materials by the fraction of health left. At zero or below, CallDestroy
 * stops spawning, plays pooled effects and sound, lowers that team count, asks GlobalManager to
 * re-check the level status and swaps in the destroyed model.
 */
using System;
using MovementEffects;
using PathologicalGames;
using UnityEngine;

public class Spawner_Structure : MonoBehaviour
{
    public enum team
    {
        Allies,
        Terrorists
    }

    [Header("Soldier Configuration")]
    public Spawner_Structure.team spawnerTeam;
    [HideInInspector]
    public int spawnerTeamInt = 0;
    [HideInInspector]
    public bool spawnerActive = true;
    /// <summary>
    /// Set in Awake for the Terrorists team, and it decides which GlobalManager counter CallDestroy
    /// lowers.
    /// </summary>
    private bool isEnemySpawner = false;
    [SerializeField] private GameObject[] characters;
    [SerializeField] private Transform spawnTransform;
    [SerializeField] private GameObject destroyedModel;
    [SerializeField] private int spawnerHealth = 15;
    /// <summary>
    /// Start overwrites this with the inspector health, and it is the denominator of the tint
    /// percentage.
    /// </summary>
    private int startingHealth = 15;
    [SerializeField] private int soldierMoveDir = 1;
    
    [SerializeField] private float spawnDelay = 3f;
    /// <summary>
    /// Seconds left until the next spawn, reset to spawnDelay after each spawn and on destruction.
    /// </summary>
    private float tempSpawnDelay = 3f;
    
    [Header("Effects")]
    [SerializeField] private GameObject destroyParticles;
    [SerializeField] private AudioClip[] destroySounds;
    [SerializeField] private ParticleSystem[] smokeParticles;
    [SerializeField] private ParticleSystem debrisParticles;
    
    [Header("Damaged Colors")] 
    [SerializeField] private Color threeQuarterColor = Color.gray;
    [SerializeField] private Color halfColor = Color.gray;
    [SerializeField] private Color quarterColor = Color.gray;

    private MeshRenderer mesh;
    
    private void Awake()
    {
        mesh = GetComponent<MeshRenderer>();
        
        // The destroyed model, debris and smoke stay hidden or stopped until CallDestroy shows
        // them.
        destroyedModel.SetActive(false);
        
        debrisParticles.Stop();
        for (int i = 0; i < smokeParticles.Length; i++)
        {
            smokeParticles[i].Stop();
        }
        
        if (spawnerTeam == team.Allies)
        {
            GlobalManager.instance.alliedSpawnersInLevel++;
            spawnerTeamInt = 0;
        }

        if (spawnerTeam == team.Terrorists)
        {
            GlobalManager.instance.enemySpanwersInLevel++;
            isEnemySpawner = true;
            spawnerTeamInt = 1;
        }
    }

    private void Start()
    {
        startingHealth = spawnerHealth;
        tempSpawnDelay = spawnDelay;
    }

    private void Update()
    {
        if (spawnerActive && GlobalManager.instance.gameStarted)
        {
            tempSpawnDelay -= Time.deltaTime;
            if (tempSpawnDelay < 0)
            {
                // The countdown is reset as soon as it drops below zero, so one soldier appears
                // per spawnDelay interval.
                tempSpawnDelay = spawnDelay;
                GameObject go =  Instantiate(characters[UnityEngine.Random.Range(0, characters.Length)], spawnTransform.position, spawnTransform.rotation);
                // Each prefab in characters must carry a SoldierController, or this line has
                // nothing to set.
                go.GetComponent<SoldierController>().moveDirInt = soldierMoveDir;
            }
        }
    }

    public void TakeDamage(int damage)
    {
        spawnerHealth -= damage;
        
        CheckCurrentHealth();
        
        if (spawnerHealth <= 0)
        {
            CallDestroy();
        }
    }

    private void CallDestroy()
    {
        spawnerActive = false;
        tempSpawnDelay = spawnDelay;
        
        if (destroyParticles) // play destroy particles
        {
            // The effect comes from the pool rather than being instantiated, and it is despawned
            // once its particle system's main duration has passed.
            Transform destroyEffect = PoolManager.Pools["PoolManager"].Spawn(destroyParticles, transform.position, Quaternion.Euler(new Vector3(90, 0, 0)));
            PoolManager.Pools["PoolManager"].Despawn(destroyEffect, destroyEffect.GetComponent<ParticleSystem>().main.duration);
        }

        if (destroySounds.Length != 0) // play destoy sounds
        {
            SoundManager.PlaySFX(destroySounds[UnityEngine.Random.Range(0, destroySounds.Length)], false, 0.0f, SoundManager.GetVolumeSFX() * 1f, 1f, transform.position, null, SoundDuckingSetting.DoNotDuck, 0f, 1f);
        }

        if (isEnemySpawner)
        {
            // The count is lowered before the status check below, so the coroutine sees the
            // updated number of spawners.
            GlobalManager.instance.enemySpanwersInLevel -= 1;
        }
        else
        {
            GlobalManager.instance.alliedSpawnersInLevel -= 1;
        }

        Timing.RunCoroutine(GlobalManager.instance.CheckCurrentLevelStatus());
        
        debrisParticles.Play();
        // switch models
        GetComponent<Renderer>().enabled = false;
        GetComponent<Collider>().enabled = false;

        destroyedModel.SetActive(true);
        for (int i = 0; i < smokeParticles.Length; i++)
        {
            smokeParticles[i].Play();
        }
    }

    private void CheckCurrentHealth()
    {
        // With startingHealth 15 and spawnerHealth 10, the result is 10 / 15 * 100 ≈ 66.7, which
        // picks threeQuarterColor. Above 75, or at 0 and below, the color is left as it was.
        var currentHealth = spawnerHealth / 100f;
        var startHealth = startingHealth / 100f;
        var healthPercentage = currentHealth / startHealth * 100;

        if (healthPercentage > 50 && healthPercentage <= 75)
        {
            SetDamagedColor(threeQuarterColor);
        }
        if (healthPercentage > 25 && healthPercentage <= 50)
        {
            SetDamagedColor(halfColor);
        }
        if (healthPercentage > 0 && healthPercentage <= 25)
        {
            SetDamagedColor(quarterColor);
        }
    }

    private void SetDamagedColor(Color damageColor)
    {
        // Every material on the renderer gets the same damage color.
        for (int i = 0; i < mesh.materials.Length; i++)
        {
            mesh.materials[i].color = damageColor;
        }
    }
}
