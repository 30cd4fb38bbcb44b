// Stand-in for the Standard Assets car and camera scripts. The car scripts hold only their enabled state;
// the camera rig follows its target's position each frame.
using UnityEngine;

public class CarController : MonoBehaviour { }
public class CarUserControl : MonoBehaviour { }
public class CarAudio : MonoBehaviour { }

public class AutoCam : MonoBehaviour
{
	public Transform Target;

	public void SetTarget(Transform newTransform) { Target = newTransform; }

	void FixedUpdate()
	{
		if (Target != null)
			transform.position = Target.position;
	}
}

public class ProtectCameraFromWallClip : MonoBehaviour
{
	public float originalDist;
}
