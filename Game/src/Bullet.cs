/*
 * A pooled projectile that returns itself to the "PoolManager" pool in either of two cases: when
 * it gets farther than distanceDespawn from firingSoldier, or when it hits something. On a hit it
 * deals 1 damage to a Soldier-tagged Health or a Spawner-tagged Spawner_Structure. It also plays
 * pooled particles and a randomly chosen clip. OnEnable and OnDisable toggle isAlive and zero the
 * Rigidbody, so each reuse starts fresh.
 */
using UnityEngine;
using PathologicalGames;

public class Bullet : MonoBehaviour 
{
	[HideInInspector()]
	public Transform firingSoldier;

	/// <summary>
	/// Gates the range check in Update; it is true only between OnEnable and OnDisable.
	/// </summary>
	private bool 					isAlive				= false;
	[SerializeField()]
	private GameObject 				hitSoldierParticles;
	[SerializeField()]
	private GameObject 				hitOtherParticles;
	[SerializeField()]
	private AudioClip[] 			hitSoldierAudio;
	[SerializeField()]
	private AudioClip[] 			hitOtherAudio;

	[SerializeField()]
	private float 					distanceDespawn		= 100f;

	void Update (){
		if(this.isAlive){
			float dist = Vector3.Distance(this.transform.position,firingSoldier.position);

			if(dist > this.distanceDespawn){
				// Despawns only while active, so an instance the pool has already deactivated is
				// not returned again.
				if( this.gameObject.activeInHierarchy){
					PoolManager.Pools["PoolManager"].Despawn(this.transform);
				}
			}
		}
	}

	void OnEnable (){
		this.isAlive = true;
	}

	void OnDisable (){
		this.isAlive = false;

		// Clears leftover motion so a respawned bullet does not carry its previous flight.
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
	}

	void OnCollisionEnter ( Collision col  ){
		if(col.transform.CompareTag("Soldier")){
			col.transform.GetComponent<Health>().TakeDamage(1);
			CallEffects(true);
		}else{
			CallEffects(false);
		}

		// Checked separately from the Soldier case, so a Spawner hit also plays the non-soldier
		// effects.
		if(col.transform.CompareTag("Spawner")){
			col.transform.GetComponent<Spawner_Structure>().TakeDamage(1);
		}
			
		if(this.gameObject.activeInHierarchy){
			PoolManager.Pools["PoolManager"].Despawn(this.transform);
		}
	}

	private void CallEffects ( bool isSoldier  ){
		if(isSoldier){
			if(this.hitSoldierParticles){
				Transform spawn = PoolManager.Pools["PoolManager"].Spawn(hitSoldierParticles , this.transform.position , this.transform.rotation);

				// Hands the particle instance back to the pool once its main duration has elapsed.
				PoolManager.Pools["PoolManager"].Despawn(spawn, spawn.GetComponent<ParticleSystem>().main.duration);
			}

			if(hitSoldierAudio.Length > 0){
				SoundManager.PlaySFX(hitSoldierAudio[Random.Range(0,this.hitSoldierAudio.Length)] , false , 0 , SoundManager.GetVolumeSFX() * 1f , Random.Range(0.8f,1f) , this.transform.position);
			}
		}else{

			if(this.hitOtherParticles){
				Transform spawn = PoolManager.Pools["PoolManager"].Spawn(hitOtherParticles , this.transform.position , this.transform.rotation);

				PoolManager.Pools["PoolManager"].Despawn(spawn, spawn.GetComponent<ParticleSystem>().main.duration);
			}

			if(hitOtherAudio.Length > 0){
				// Non-soldier hits play at 0.7 of the SFX volume, while soldier hits play at full
				// volume; both use a random pitch of 0.8 to 1.
				SoundManager.PlaySFX(hitOtherAudio[Random.Range(0,this.hitOtherAudio.Length)] , false , 0 , SoundManager.GetVolumeSFX() * 0.7f , Random.Range(0.8f,1f) , this.transform.position);
			}
		}
	}
}
