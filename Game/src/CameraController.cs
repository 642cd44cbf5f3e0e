/*
 * Follows the player soldier found in Awake by lerping toward a helper transform placed at the
 * target plus targetOffset. It slerps to look at the target in FixedUpdate. Update layers a random
 * shake onto localPosition until the timer started by CameraShake runs out.
 */
using UnityEngine;

public class CameraController : MonoBehaviour 
{
	[Header("General Configuration")]
	public Transform target;
	private Transform followTarget;

	[HideInInspector]
	public float playerSpeed;
	public Vector3 targetOffset = new Vector3(0f, 3.5f, 7f);
	[SerializeField()]
	private float dynamicZoomSpeed = 0.15f;
	[SerializeField()]
	private float minZoom = 30f;
	public float maxZoom = 40f;
	public float followSpeed = 6f;

	private bool camShakePlay;
	private float camShakeLength;
	private float camShakeStrength;
	private float lastCamShakeStrength;

	void Awake (){
		GameObject[] soldierList = GameObject.FindGameObjectsWithTag("Soldier");

		for(int i =0 ;i < soldierList.Length;i++){
			// If several soldiers are flagged as player, the last one found wins.
			if(soldierList[i].GetComponent<SoldierController>().isPlayer == true){
				target = soldierList[i].transform;
			}
		}

		this.followTarget = new GameObject().transform;
		this.followTarget.name = "Camera Target"; 
	}

	void Update (){
		if(camShakePlay){
			this.transform.localPosition += Random.insideUnitSphere * camShakeStrength;
			camShakeLength -= Time.deltaTime;
		
			if(camShakeLength <= 0){
				lastCamShakeStrength = 0;
				camShakePlay = false;
			}
		}
	}
		
	void FixedUpdate (){
		if( target){
			SmoothFollow();
			SmoothLookAt();
		}
	}

	private void SmoothFollow (){
		followTarget.position = target.position; 

		// The height is written back, so it accumulates across steps; the default 3.5 is clamped
		// to 30 on the first step. Example: 35 with playerSpeed 1.2, 0.02 s step and 0.15 speed
		// gives about 35.02.
		float newYOffset = Mathf.Lerp(targetOffset.y, targetOffset.y * playerSpeed , Time.deltaTime * dynamicZoomSpeed);
		newYOffset =  Mathf.Clamp(newYOffset,this.minZoom,this.maxZoom);
		targetOffset.y = newYOffset;

		// followTarget's rotation is never changed here, so the offset is applied along world
		// axes.
		followTarget.Translate(targetOffset,Space.Self); 

		// At followSpeed 6 and a 0.02 s step, the camera closes 12% of the remaining gap.
		this.transform.position = Vector3.Lerp(transform.position, followTarget.position, followSpeed * Time.deltaTime);
	}

	private void SmoothLookAt (){
		Quaternion wantedRotation = Quaternion.LookRotation(target.position - transform.position);
		this.transform.rotation = Quaternion.Slerp(transform.rotation, wantedRotation, followSpeed * Time.deltaTime);
	}

	public void CameraShake( float shakeStrength , float shakeLength ){
		// A weaker request is ignored while a shake plays; equal or stronger ones restart it.
		if(camShakePlay == true && lastCamShakeStrength > shakeStrength ){ return; }

		camShakeLength = shakeLength;
		camShakeStrength = shakeStrength;
		lastCamShakeStrength = camShakeStrength;
		camShakePlay = true;
	}

	private void UpdateOffsetY(float yValue){
		this.targetOffset = new Vector3(this.targetOffset.x,yValue,this.targetOffset.z);
	}
}
