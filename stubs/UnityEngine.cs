// A plain stand-in for the Unity engine: a scene, a player loop, and only the members called here.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public record struct Vector3(float x, float y, float z)
{
	public static Vector3 zero => default;
	public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f, a.z * f);
	public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
}

public struct Quaternion { public Vector3 eulerAngles; }

public struct Color { public static Color red; }

public record struct RaycastHit(Transform transform, Vector3 point);

public static class Debug { public static void DrawLine(Vector3 start, Vector3 end, Color color) { } }

public static class Random
{
	static readonly System.Random random = new();
	public static int Range(int min, int max) => random.Next(min, max);
}

public static class Time { public static float time, deltaTime; }

public class WaitForSeconds(float seconds) { internal float due = Time.time + seconds; }

public class Object
{
	public string name;

	/// <summary>
	/// Copies just name, tag and pose, with no components or children; Unity clones the whole
	/// object.
	/// </summary>
	public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) =>
		new(original.name) { tag = original.tag, transform = { position = position, rotation = rotation } };

	public static void Destroy(GameObject obj, float t = 0) => obj.destroyAt = Time.time + t;
}

public class GameObject : Object
{
	internal static readonly List<GameObject> scene = new();
	internal readonly List<Component> components = new();
	internal float destroyAt = float.PositiveInfinity;
	public string tag = "Untagged";
	public bool activeSelf = true;
	public Transform transform { get; }

	public GameObject(string name)
	{
		this.name = name;
		transform = AddComponent<Transform>();
		scene.Add(this);
	}

	public void SetActive(bool value) => activeSelf = value;

	public T AddComponent<T>() where T : Component, new()
	{
		var component = new T { gameObject = this };
		components.Add(component);
		(component as MonoBehaviour)?.Call("Awake");
		return component;
	}

	public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
	internal static List<T> All<T>() => scene.SelectMany(g => g.components.OfType<T>()).ToList();

	/// <summary>
	/// Checks only the object's own activeSelf; Unity skips any object inactive in its hierarchy.
	/// </summary>
	public static GameObject[] FindGameObjectsWithTag(string tag) => scene.Where(g => g.activeSelf && g.tag == tag).ToArray();
	public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
}

public class Component : Object
{
	public GameObject gameObject { get; internal set; }
	public Transform transform => gameObject.transform;
	public string tag => gameObject.tag;
	public bool CompareTag(string tag) => this.tag == tag;
	public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
	public Vector3 position;
	public Quaternion rotation;
	readonly List<Transform> children = new();
	public Transform GetChild(int index) => children[index];
	public void SetParent(Transform parent) => parent?.children.Add(this);
	/// <summary>
	/// Angles add up without wrapping, so 840° stays 840°; Unity's eulerAngles reads back within 0
	/// to 360.
	/// </summary>
	public void Rotate(float x, float y, float z) => rotation.eulerAngles += new Vector3(x, y, z);
}

public class SphereCollider : Component { public float radius = 0.5f; }

public class MeshRenderer : Component { public bool enabled = true; }

public class AudioClip : Object { }

public class AudioSource : Component
{
	public AudioClip clip;
	public bool isPlaying;
	float start;
	public float time => Time.time - start;
	public void Play() => (isPlaying, start) = (true, Time.time);
	public void Stop() => isPlaying = false;
}

public class ParticleSystem : Component
{
	bool emitting = true;
	public EmissionModule emission => new() { system = this };

	public struct EmissionModule
	{
		internal ParticleSystem system;
		public bool enabled { get => system.emitting; set => system.emitting = value; }
	}
}

public static class Physics
{
	public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit)
	{
		hit = default;
		float nearest = 2;
		var d = end + start * -1;
		// Colliders of inactive objects still count here, unlike Unity, which ignores them.
		foreach (var collider in GameObject.All<SphereCollider>())
		{
			var m = start + collider.transform.position * -1;
			float a = Vector3.Dot(d, d), b = Vector3.Dot(m, d), r = collider.radius;
			float disc = b * b - a * (Vector3.Dot(m, m) - r * r), t = (-b - System.MathF.Sqrt(disc)) / a;
			if (disc >= 0 && t >= 0 && t < nearest)
				(nearest, hit) = (t, new(collider.transform, start + d * t));
		}
		return nearest <= 1;
	}
}

public class MonoBehaviour : Component
{
	internal static readonly List<IEnumerator> routines = new();
	internal bool started;

	internal object Call(string method) =>
		GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);

	public void StartCoroutine(string methodName)
	{
		var routine = (IEnumerator)Call(methodName);
		// Only WaitForSeconds yields work, since PlayFrame casts each Current to it; Unity also
		// accepts null and other yields.
		if (routine.MoveNext())
			routines.Add(routine);
	}
}

public static class PlayerLoop
{
	public static void PlayFrame(float deltaTime)
	{
		Time.time += Time.deltaTime = deltaTime;
		var behaviours = GameObject.All<MonoBehaviour>();
		foreach (var behaviour in behaviours.Where(b => !b.started))
		{
			behaviour.started = true;
			behaviour.Call("Start");
		}
		foreach (var routine in MonoBehaviour.routines.Where(r => ((WaitForSeconds)r.Current).due <= Time.time).ToList())
			if (!routine.MoveNext())
				MonoBehaviour.routines.Remove(routine);
		behaviours.ForEach(b => b.Call("LateUpdate"));
		GameObject.scene.RemoveAll(g => g.destroyAt <= Time.time);
	}

	public static void Clear()
	{
		GameObject.scene.Clear();
		MonoBehaviour.routines.Clear();
		Time.time = 0;
	}
}
