// Stand-in for Unity's value types and static services: Vector3, Quaternion (kept as Euler angles), Color,
// Plane, Bounds, GeometryUtility, LayerMask, Mathf, Random, Time, Input, Debug, Application, Resources,
// PlayerPrefs (a text file in the working folder) and SceneManager.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 positiveInfinity { get { return new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity); } }
		public float sqrMagnitude { get { return Dot(this, this); } }
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0}, {2:0.0})", x, y, z); }
	}

	public struct Quaternion
	{
		Vector3 euler;
		public static Quaternion identity { get { return new Quaternion(); } }
		public Vector3 eulerAngles { get { return euler; } }
		public static Quaternion Euler(float x, float y, float z) { return new Quaternion { euler = new Vector3(Wrap(x), Wrap(y), Wrap(z)) }; }
		static float Wrap(float a) { a %= 360; return a < 0 ? a + 360 : a; }
	}

	public struct Color
	{
		public float r, g, b, a;
	}

	public struct Bounds
	{
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
	}

	public struct Plane
	{
		public Vector3 normal;
		public float distance;
		public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal; distance = -Vector3.Dot(inNormal, inPoint); }
		public float GetDistanceToPoint(Vector3 point) { return Vector3.Dot(normal, point) + distance; }
	}

	public static class GeometryUtility
	{
		// The six planes of the camera's view (normals inward), from its position, yaw and pitch.
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Vector3 p = camera.transform.position;
			// Roll is ignored, unlike Unity, which builds the planes from the camera's full
			// rotation and projection.
			float pitch = camera.transform.eulerAngles.x * Mathf.Deg2Rad, yaw = camera.transform.eulerAngles.y * Mathf.Deg2Rad;
			Vector3 forward = new Vector3((float)(Math.Sin(yaw) * Math.Cos(pitch)), (float)-Math.Sin(pitch), (float)(Math.Cos(yaw) * Math.Cos(pitch)));
			Vector3 right = new Vector3((float)Math.Cos(yaw), 0, (float)-Math.Sin(yaw));
			Vector3 up = Vector3.Cross(forward, right);
			double v = camera.fieldOfView * Mathf.Deg2Rad / 2, h = Math.Atan(Math.Tan(v) * camera.aspect);
			Vector3 Side(Vector3 axis, double half) { return axis * (float)Math.Cos(half) + forward * (float)Math.Sin(half); }
			return new[] {
				new Plane(Side(right, h), p), new Plane(Side(right * -1, h), p),
				new Plane(Side(up, v), p), new Plane(Side(up * -1, v), p),
				new Plane(forward, p + forward * camera.nearClipPlane), new Plane(forward * -1, p + forward * camera.farClipPlane)
			};
		}

		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			foreach (Plane plane in planes)
			{
				Vector3 n = plane.normal, e = bounds.extents;
				Vector3 corner = bounds.center + new Vector3(n.x < 0 ? -e.x : e.x, n.y < 0 ? -e.y : e.y, n.z < 0 ? -e.z : e.z);
				if (plane.GetDistanceToPoint(corner) < 0)
					return false;
			}
			return true;
		}
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
	}

	public enum HideFlags { None = 0, HideAndDontSave = 61 }
	public enum KeyCode { Space = 32 }

	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180), Rad2Deg = (float)(180 / Math.PI);
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
	}

	public static class Random
	{
		static System.Random source = new System.Random();
		public static int Range(int min, int max) { return source.Next(min, max); }
	}

	public static class Time
	{
		public static int frameCount;
		/// <summary>
		/// Fixed at 0.02 s in every call; in Unity, deltaTime inside Update follows the real frame
		/// time.
		/// </summary>
		public static float deltaTime { get { return 0.02f; } }
		/// <summary>
		/// Counts 0.02 s per frame, so frame 1500 is 30 s.
		/// </summary>
		public static float time { get { return (float)(frameCount * 0.02); } }
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Engine.down.Contains(key); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Application
	{
		public static string bundleIdentifier = "com.company.game";
		public static string loadedLevelName { get { return Engine.scene; } }

		// The scene's objects are destroyed at the end of the frame; there are no scene files to load.
		public static void LoadLevel(string name)
		{
			Console.WriteLine("Loading scene " + name);
			Engine.loading = name;
		}

		public static void OpenURL(string url) { Console.WriteLine("Opening URL " + url); }
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>For the host: the object is taken out of the scene and served under the path.</summary>
		public static void Register(string path, GameObject asset)
		{
			TakeOut(asset.transform);
			assets[path] = asset;
		}

		static void TakeOut(Transform t)
		{
			Engine.objects.Remove(t.gameObject);
			foreach (Transform child in t.children)
				TakeOut(child);
		}

		/// <summary>
		/// The type argument is ignored; Unity gives null when the asset is not of that type.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance) { return assets.TryGetValue(path, out Object asset) ? asset : null; }
	}

	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.txt";
		static Dictionary<string, string> prefs;

		static Dictionary<string, string> Prefs()
		{
			if (prefs == null)
				prefs = File.Exists(FileName) ? File.ReadAllLines(FileName).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
			return prefs;
		}

		static void Save() { File.WriteAllLines(FileName, Prefs().Select(p => p.Key + "=" + p.Value)); }

		/// <summary>
		/// Every value is text, so a key set with SetString that holds digits reads back as an int;
		/// Unity's GetInt gives the default for a key stored as a string.
		/// </summary>
		public static int GetInt(string key, int defaultValue = 0) { return Prefs().TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Prefs().TryGetValue(key, out string v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
		public static void SetString(string key, string value) { Prefs()[key] = value; Save(); }
		public static void DeleteAll() { Prefs().Clear(); Save(); }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { name = Engine.scene }; }
	}
}
