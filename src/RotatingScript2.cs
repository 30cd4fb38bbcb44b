using UnityEngine;

public class RotatingScript2 : MonoBehaviour {
	
	// Update is called once per frame
	void Update()
	{     
		// Per-frame step opposite direction, 1 degree each frame, frame-rate dependent.
		transform.Rotate (0, 0, -1);
	}
}
