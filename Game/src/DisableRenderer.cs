/*
 * Disables the attached MeshRenderer in Awake, hiding the mesh from the start.
 */
using UnityEngine;

public class DisableRenderer : MonoBehaviour {

    void Awake() {
        GetComponent<MeshRenderer>().enabled = false;
    }
	
}
