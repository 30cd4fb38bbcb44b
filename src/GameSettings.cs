using UnityEngine;

public class GameSettings : MonoBehaviour
{
	/// <summary>
	/// The vehicle each parking of a level starts as: 1 vehicle, 2 truck, 3 forklift.
	/// </summary>
	[System.Serializable]
	public class StartVehicles
	{
		public int[] v;
	}

	public bool Traffic;
	public bool MakeSpotsVisible;
	// Indexed by level minus one.
	public StartVehicles[] StartAsVehicle;
}
