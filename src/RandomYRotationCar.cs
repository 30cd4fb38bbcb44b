/*
 * Turns the object half a turn about Y at start, or leaves it, at random.
 */
using UnityEngine;

public class RandomYRotationCar : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Values 0 and 2 both turn it, so about two starts in three face the other way.
		int I = Random.Range (0, 3);
		if (I == 0) {
			transform.Rotate (0, 180, 0);
		} else if (I == 1) {
			transform.Rotate (0, 0, 0);

		} else {
			transform.Rotate (0, 180, 0);
		}
		
	}
	
}
