/*
 * Puts one of five textures, chosen at random, on the renderer's material at start.
 */
using UnityEngine;

public class RandomCarTexture : MonoBehaviour {
	public Texture2D Tex1;
	public Texture2D Tex2;
	public Texture2D Tex3;
	public Texture2D Tex4;
	public Texture2D Tex5;

	// Use this for initialization
	void Start () {
		
		int I = Random.Range (1, 6);
		if (I == 0)
			I = 1;
		if (I == 6)
			I = 5;
		Debug.Log (I);
		// The public field is looked up by name, so for example I = 3 reads Tex3.
		GetComponent<Renderer> ().material.mainTexture = (Texture2D)GetType ().GetField ("Tex" + I).GetValue(this);
		   
		
	}
	
}
