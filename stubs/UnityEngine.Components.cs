// Stand-in for Unity's built-in components and assets: Camera, Renderer, Material, textures, audio and
// physics parts. They hold plain state; what a device would show (a sound, a rendered cube face) is printed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public int cullingMask = -1;
		public float nearClipPlane = 0.3f, farClipPlane = 1000, fieldOfView = 60, aspect = 16f / 9;

		/// <summary>The enabled camera tagged MainCamera.</summary>
		public static Camera main { get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); } }

		/// <summary>
		/// Draws nothing and always returns true; Unity renders the faces and can return false.
		/// </summary>
		public bool RenderToCubemap(RenderTexture cubemap, int faceMask)
		{
			Console.WriteLine("Rendered cube faces, mask " + faceMask);
			return true;
		}
	}

	public class Material : Object
	{
		Dictionary<string, Texture> textures;

		/// <summary>Made with the texture properties its shader has.</summary>
		public Material(string name, params string[] properties)
		{
			this.name = name;
			textures = properties.ToDictionary(p => p, p => (Texture)null);
		}

		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public bool HasProperty(string name) { return textures.ContainsKey(name); }
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Texture GetTexture(string name) { return textures.TryGetValue(name, out Texture t) ? t : null; }
	}

	public class Renderer : Behaviour
	{
		public Material[] sharedMaterials = new Material[0];
		/// <summary>
		/// Gives the shared material itself; Unity makes and returns a copy for this renderer.
		/// </summary>
		public Material material { get { return sharedMaterials[0]; } set { sharedMaterials[0] = value; } }
		/// <summary>A unit box at the object's position.</summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.one); } }
	}

	public class MeshRenderer : Renderer { }

	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class Cubemap : Texture { }

	public class RenderTexture : Texture
	{
		public bool isPowerOfTwo, isCubemap;
		public RenderTexture(int width, int height, int depth) { }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, minDistance = 1, dopplerLevel = 1;
		public bool loop;

		public void Play() { }
		public void PlayOneShot(AudioClip clip) { Console.WriteLine("Sound " + clip.name + " played at volume " + volume); }
	}

	public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

	public class Rigidbody : Component
	{
		public RigidbodyConstraints constraints;
		public bool useGravity = true, isKinematic;
	}

	public class BoxCollider : Behaviour { }
	public class WheelCollider : Behaviour { }

	public struct JointSpring
	{
		public float spring, damper;
	}

	public struct JointLimits
	{
		public float min, max;
	}

	public class HingeJoint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 axis;
		public bool useSpring, useLimits;
		public JointSpring spring;
		public JointLimits limits;
	}
}
