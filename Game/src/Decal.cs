using UnityEngine;
using PathologicalGames;

public class Decal : MonoBehaviour 
{
	[SerializeField()]
	private LayerMask spawnMask;

	void OnEnable (){
		// Starts at zero scale so the decal grows in from nothing.
		this.transform.localScale = Vector3.zero;

		RaycastHit hit;
		// If nothing on spawnMask lies within 10 units below, the decal stays where it spawned.
		if (Physics.Raycast (this.transform.position, Vector3.down, out hit, 10, spawnMask)) {
			this.transform.position = hit.point;
			this.transform.up = Vector3.up;
			this.transform.rotation = Quaternion.Euler (new Vector3 (0,Random.Range (0f, 359f), 0));
		}

		float randomScale = Random.Range(3f,5f);
		// Only x and z grow, to a random 3–5; y ends at 1.
		LeanTween.scale(this.gameObject, new Vector3(randomScale,1,randomScale), 2f).setEase(LeanTweenType.easeInQuad);
	}

	// IMPORTANT!! If you clear decals that are activeInHierarchy = true - it'll cause bugs!! So disable the decals once theyre done!
	void OnDisable (){
		// Stops any running tween so a reused decal doesn't keep scaling from an earlier spawn.
		LeanTween.cancel(this.gameObject);
		this.transform.localScale = Vector3.one;
	}
}
