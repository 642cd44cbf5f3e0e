using System.Collections.Generic;
using MovementEffects;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// Soldier of either team. The player moves with the axes and fires while Fire is held; any other
/// soldier turns to and fires at the first target in sight, or else walks the level's nav points
/// from the nearest one in its moveDirInt direction and stops after the last.
/// </summary>
public class SoldierController : MonoBehaviour
{
    public enum team
    {
        Allies,
        Terrorists
    }

    public SoldierController.team soldierTeam;
    [HideInInspector]
    public int soldierTeamInt = 0;
    public bool isPlayer;
    [HideInInspector]
    public int moveDirInt = 1;
    [HideInInspector]
    public List<Transform> targetsInSight = new List<Transform>();

    [SerializeField] private GameObject bulletPrefab;
    [SerializeField] private float moveSpeed = 4f;
    [SerializeField] private float fireDelay = 0.5f;
    [SerializeField] private float bulletSpeed = 30f;
    [SerializeField] private float bulletSpawnDistance = 1f;
    [SerializeField] private float navPointReachDistance = 1f;
    [SerializeField] private float deathShakeStrength = 0.3f;
    [SerializeField] private float deathShakeLength = 0.5f;

    private Rigidbody body;
    private float fireTimer;
    private List<GameObject> navPoints;
    private int navIndex = -1;

    private void Awake()
    {
        body = GetComponent<Rigidbody>();
        // Numbered as the spawners number their teams, so SightTrigger can compare the two.
        soldierTeamInt = soldierTeam == team.Allies ? 0 : 1;
    }

    private void Start()
    {
        // Counted here rather than in OnEnable, which the pause runs again on unpause.
        if (soldierTeam == team.Allies)
        {
            GlobalManager.instance.UpdateAllies(true);
        }
        else
        {
            GlobalManager.instance.UpdateTerrorists(true);
        }

        if (!isPlayer)
        {
            navPoints = GameObject.FindGameObjectWithTag("LevelManager").GetComponent<LevelManager>().navPoints;
            // The walk starts at the nearest point; with none, navIndex stays -1 and the soldier stands.
            float nearest = float.MaxValue;
            for (int i = 0; i < navPoints.Count; i++)
            {
                float dist = Vector3.Distance(transform.position, navPoints[i].transform.position);
                if (dist < nearest)
                {
                    nearest = dist;
                    navIndex = i;
                }
            }
        }
    }

    private void Update()
    {
        if (!GlobalManager.instance.gameStarted)
        {
            // Stands still while the game isn't running.
            Move(Vector3.zero);
            return;
        }

        targetsInSight.RemoveAll(IsGone);
        fireTimer -= Time.deltaTime;

        if (isPlayer)
        {
            Vector3 input = new Vector3(Input.GetAxis("Horizontal"), 0f, Input.GetAxis("Vertical"));
            if (input.sqrMagnitude > 1f)
            {
                input = input.normalized;
            }

            Move(input);

            if (Input.GetButton("Fire"))
            {
                Fire();
            }

            CameraController cam = Camera.main.GetComponent<CameraController>();
            if (cam)
            {
                cam.playerSpeed = input.magnitude;
            }
        }
        else if (targetsInSight.Count > 0)
        {
            Vector3 target = targetsInSight[0].position;
            Move(Vector3.zero);
            transform.LookAt(new Vector3(target.x, transform.position.y, target.z));
            Fire();
        }
        else if (navIndex >= 0 && navIndex < navPoints.Count)
        {
            Vector3 toPoint = navPoints[navIndex].transform.position - transform.position;
            toPoint.y = 0f;
            if (toPoint.magnitude <= navPointReachDistance)
            {
                navIndex += moveDirInt;
            }
            else
            {
                Move(toPoint.normalized);
            }
        }
        else
        {
            Move(Vector3.zero);
        }
    }

    // Destroyed, deactivated (dead soldiers) and ruined spawners are no longer targets.
    private bool IsGone(Transform target)
    {
        return !target || !target.gameObject.activeInHierarchy
            || (target.CompareTag("Spawner") && !target.GetComponent<Spawner_Structure>().spawnerActive);
    }

    // Sets the flat velocity (gravity's y is kept) so the pause can freeze it, and faces the way moved.
    private void Move(Vector3 direction)
    {
        body.velocity = new Vector3(direction.x * moveSpeed, body.velocity.y, direction.z * moveSpeed);
        if (direction.sqrMagnitude > 0f)
        {
            transform.rotation = Quaternion.LookRotation(direction);
        }
    }

    private void Fire()
    {
        if (fireTimer > 0f)
        {
            return;
        }

        fireTimer = fireDelay;
        Transform bullet = PoolManager.Pools["PoolManager"].Spawn(bulletPrefab, transform.position + transform.forward * bulletSpawnDistance, transform.rotation);
        // Bullet reads firingSoldier first in its Update, so setting it right after Spawn is in time.
        bullet.GetComponent<Bullet>().firingSoldier = transform;
        bullet.GetComponent<Rigidbody>().velocity = transform.forward * bulletSpeed;
    }

    public void DisableSoldier()
    {
        if (soldierTeam == team.Allies)
        {
            GlobalManager.instance.UpdateAllies(false);
        }
        else
        {
            GlobalManager.instance.UpdateTerrorists(false);
        }

        Timing.RunCoroutine(GlobalManager.instance.CheckCurrentLevelStatus());
        // Inactive, it takes no more hits, so it is counted out once.
        gameObject.SetActive(false);
    }

    public void CallPlayerDeath()
    {
        Camera.main.GetComponent<CameraController>().CameraShake(deathShakeStrength, deathShakeLength);
        DisableSoldier();
    }
}
