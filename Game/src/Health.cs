/*
 * Tracks a soldier's hit points. When damage brings them to zero or below, it may spawn a random
 * pooled death decal one unit above the soldier, then has the SoldierController handle player
 * death or disable the soldier.
 */
using UnityEngine;

using PathologicalGames;

public class Health : MonoBehaviour {

    [SerializeField]
    private GameObject[] deathDecals;
    private SoldierController soldier;

    public int currentHealth = 5;

    void Awake() {
        soldier = GetComponent<SoldierController>();
    }

    public void TakeDamage(int damage) {
        currentHealth -= damage;

        // Any further hit while at or below zero calls CallDeath again.
        if(currentHealth <= 0) {
            //Death!
            CallDeath();
        }
    }

    void CallDeath() {
        if(deathDecals.Length > 0) {
            PoolManager.Pools["PoolManager"].Spawn(deathDecals[Random.Range(0, deathDecals.Length)], this.transform.position + Vector3.up, Quaternion.identity);
            
        }

        if (soldier.isPlayer) {
            soldier.CallPlayerDeath();
        } else {
            soldier.DisableSoldier();
        }
    }

}
