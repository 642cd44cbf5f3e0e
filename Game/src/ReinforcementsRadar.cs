/*
 * A one-shot trigger: the first player soldier to enter it sets radarActivated, starts the radar
 * animation and calls the reinforcement sequence on the truck tagged ReinforcementTruck. It also
 * plays the optional activation sound at the radar's position and starts the particle effect.
 * Later entries and non-player soldiers do nothing.
 */
using UnityEngine;

public class ReinforcementsRadar : MonoBehaviour {

    private bool radarActivated;
    private ParticleSystem activatedParticleEffect;

    [SerializeField]
    private AudioClip activatedSound;

    private Spawner_Truck truck;


    void Awake() {
        truck = GameObject.FindGameObjectWithTag("ReinforcementTruck").GetComponent<Spawner_Truck>();

        activatedParticleEffect = GetComponentInChildren<ParticleSystem>();
        // The effect stays stopped until activation.
        activatedParticleEffect.Stop();
    }

    void OnTriggerEnter(Collider other) {
        if(!radarActivated) {
            if(other.CompareTag("Soldier")) {
                if(other.GetComponent<SoldierController>().isPlayer) {
                    this.radarActivated = true;

                    GetComponentInChildren<Animator>().SetBool("RadarActive", true);
                    truck.CallReinforcementSequence();

                    if(activatedSound) {
                        SoundManager.PlaySFX(activatedSound, true, 0, SoundManager.GetVolumeSFX() * 1, 1, this.transform.position);
                    }

                    activatedParticleEffect.Play();
                }
            }
        }
    }
}
