using UnityEngine;

public class RotatingScript : MonoBehaviour {

    // Update is called once per frame
    void Update()
	{     
		// Per-frame step, so the speed depends on frame rate: 2 degrees each frame.
		transform.Rotate (0, 0, 2);
	}
}
