/*
 * Gives the object a random whole-degree heading about Y at start, keeping its X and Z tilt.
 */
using UnityEngine;

public class RandomYRotation : MonoBehaviour {
	// Use this for initialization
	void Start () {
		transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, Random.Range(0,360), transform.rotation.eulerAngles.z);
	}
	
}
