using UnityEngine;

public class DirectionalArrow : MonoBehaviour
{
	public Transform Target;

	/// <summary>
	/// Takes the parking spot now shown as the target.
	/// </summary>
	public void Choose ()
	{
		GameObject[] spots = GameObject.FindGameObjectsWithTag ("ParkingSpot");
		if (spots.Length > 0)
		{
			Target = spots[0].transform;
		}
	}

	void Update ()
	{
		if (Target != null)
		{
			// Turns the yaw toward the target, keeping the arrow's tilt.
			Vector3 dir = Target.position - transform.position;
			Vector3 angles = transform.eulerAngles;
			angles.y = Mathf.Atan2 (dir.x, dir.z) * Mathf.Rad2Deg;
			transform.eulerAngles = angles;
		}
	}
}
