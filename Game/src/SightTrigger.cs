/*
 * Keeps the parent SoldierController's targetsInSight list in step with this trigger. An entering
 * soldier of another team, or a spawner whose team number differs, is added, and any soldier or
 * spawner that leaves is removed. The Contains checks stop the same transform from being listed
 * twice.
 */
using UnityEngine;

public class SightTrigger : MonoBehaviour {

    private SoldierController soldier;

    void Awake() {
        // This object must be a child of the soldier it reports to.
        soldier = this.transform.parent.GetComponent<SoldierController>();
    }

    void OnTriggerEnter(Collider other) {
        if(other.CompareTag("Soldier") && !soldier.targetsInSight.Contains(other.transform)) {
            if(other.GetComponent<SoldierController>().soldierTeam != soldier.soldierTeam) {
                soldier.targetsInSight.Add(other.transform);
            }
        }

        if(other.CompareTag("Spawner") && !soldier.targetsInSight.Contains(other.transform)) {
            if(other.GetComponent<Spawner_Structure>().spawnerTeamInt != soldier.soldierTeamInt) {
                soldier.targetsInSight.Add(other.transform);
            }
        }
    }

    void OnTriggerExit(Collider other) {
        if(other.CompareTag("Soldier") || other.CompareTag("Spawner")) {
            if(soldier.targetsInSight.Contains(other.transform)) {
                soldier.targetsInSight.Remove(other.transform);
            }
        }
    }
}
