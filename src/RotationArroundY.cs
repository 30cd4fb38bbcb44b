using UnityEngine;

public class RotationArroundY : MonoBehaviour {
	
	// Update is called once per frame
	void Update()
	{     
		// Per-frame step of 1 degree around local Y, so speed tracks frame rate.
		transform.Rotate (0, 1, 0);
	}
}
