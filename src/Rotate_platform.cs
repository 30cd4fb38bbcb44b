using UnityEngine;

public class Rotate_platform : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Frame-rate independent: 15 degrees per second around world up.
		transform.Rotate (Vector3.up * Time.deltaTime * 15, Space.World);
	}
}
