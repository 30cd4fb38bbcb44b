/*
 * Renders the scene around this object into a cube render texture and gives it to the _Cube
 * property of its child renderers' materials, only while PlayerPrefs HighQualityCars is 1.
 * CheckFunction runs from Start and then every LateUpdate. With CreateOnce it renders all six
 * faces once; otherwise it renders again each frame, either every face or one face per frame.
 * UpdateCubemap builds the hidden camera and texture on first use, and OnDisable and Regenerate
 * destroy them so they are rebuilt.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
internal class RenderCubemapReflection : MonoBehaviour
{
	public bool oneFacePerFrame;
	public int cubemapSize = 128;
	public LayerMask layerMask;
	public float nearClip = 0.01f;
	public float farClip = 150f;
	private Camera cam;
	private RenderTexture rtex;
	public bool CubeMapCreated;
	public bool CreateOnce = true;
	private int AddCubeMapTim;

	public bool UseStaticMap = false;
	public Cubemap StaticMap;

	public Material[] mats;
	private int reftim;

	private void Start()
	{

		if (PlayerPrefs.GetInt ("HighQualityCars") == 0) {
			this.enabled = false;
		}
		CubeMapCreated = false;
		if (Application.loadedLevelName == "CustomizeMenu") {
			UseStaticMap = false;
		} else { 
			UseStaticMap = false;

		}
		CheckFunction ();
	}

	public void Regenerate(){
		CubeMapCreated = false;
		DestroyImmediate(this.cam);
		DestroyImmediate(this.rtex);
		// Both objects are destroyed first so UpdateCubemap rebuilds them and binds the new
		// texture to the materials; 63 sets all six face bits.
		UpdateCubemap(63);
	}

	// After the scene has moved each frame, so the per-frame modes below render every frame.
	private void LateUpdate()
	{
		CheckFunction ();
	}

	private void CheckFunction()
	{
		if (PlayerPrefs.GetInt ("HighQualityCars") == 1) {
			if (!CubeMapCreated && CreateOnce && !UseStaticMap) {
				DestroyImmediate (this.cam);
				DestroyImmediate (this.rtex);
				this.UpdateCubemap (63);
				CubeMapCreated = true;
			} 
		
			if (!CreateOnce) {
				if (this.oneFacePerFrame) {
					// Cycles one face per frame: frame 8 gives 8 % 6 = 2 and a mask of 1 << 2 = 4,
					// so six frames refresh the whole cubemap.
					int faceMask = 1 << (Time.frameCount % 6);
					this.UpdateCubemap (faceMask);
				} else {
					this.UpdateCubemap (63);
				}
			}	
		}
	}

	private void UpdateCubemap(int faceMask)
	{
		if (PlayerPrefs.GetInt ("HighQualityCars") == 1) {
			if (!cam) {
				GameObject go = new GameObject("CubemapCamera", new Type[]{
					typeof(Camera)
				});
				go.hideFlags = HideFlags.HideAndDontSave;
				go.transform.position = transform.position;
				go.transform.rotation = Quaternion.identity;
				this.cam = go.GetComponent<Camera>();
				this.cam.cullingMask = this.layerMask;
				this.cam.nearClipPlane = this.nearClip;
				this.cam.farClipPlane = this.farClip;
			
				// The camera stays disabled so it draws only when RenderToCubemap is called.
				this.cam.enabled = false;
			}
			if (!this.rtex) {
				this.rtex = new RenderTexture (this.cubemapSize, this.cubemapSize, 16);
				this.rtex.isPowerOfTwo = true;
				this.rtex.isCubemap = true;
				this.rtex.hideFlags = HideFlags.HideAndDontSave;
				// Materials are bound only when the texture is new, and the edits go to shared
				// materials, so other renderers using them show the same map.
				if (!UseStaticMap) {
					Renderer[] componentsInChildren = GetComponentsInChildren<Renderer> ();

					for (int i = 0; i < componentsInChildren.Length; i++) {
						Renderer renderer = componentsInChildren [i];
						Material[] sharedMaterials = renderer.sharedMaterials;
						for (int j = 0; j < sharedMaterials.Length; j++) {
							Material material = sharedMaterials [j];
							if (material.HasProperty ("_Cube")) {
								material.SetTexture ("_Cube", rtex);	
							}
						}
					}

				} else {
					Renderer[] componentsInChildren = GetComponentsInChildren<Renderer> ();

					for (int i = 0; i < componentsInChildren.Length; i++) {
						Renderer renderer = componentsInChildren [i];
						Material[] sharedMaterials = renderer.sharedMaterials;
						for (int j = 0; j < sharedMaterials.Length; j++) {
							Material material = sharedMaterials [j];
							if (material.HasProperty ("_Cube")) {
								material.SetTexture ("_Cube", StaticMap);
							}
						}
					}
				
				}
			}
			// The camera moves to the object's current position before each render so the
			// reflection follows it.
			this.cam.transform.position = transform.position;
			this.cam.RenderToCubemap (this.rtex, faceMask);
		}
	}

	private void OnDisable()
	{
		DestroyImmediate(this.cam);
		DestroyImmediate(this.rtex);
	}
}
