// The engine's part: lays out the scene in code and plays frames.
using UnityEngine;

public static class Program
{
	static CharacterDamage enemy;

	/// <summary>
	/// Creates an object at (0, 0, z) with the given tag; with no parent it stays top-level because
	/// SetParent receives null.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, float z = 0, string tag = "Untagged")
	{
		var made = new GameObject(name) { tag = tag, transform = { position = new Vector3(0, 0, z) } };
		made.transform.SetParent(parent?.transform);
		return made;
	}

	/// <summary>
	/// Builds the scene the example and tests share: an enemy at z 20 and a rock tagged
	/// "Envirenment" at z 40, each with a sphere collider, plus the gun and its parts.
	/// </summary>
	public static MiniGun_FireScript_Handler LayOutScene()
	{
		Make("Player", tag: "Player");
		var sounds = Make("Sounds");
		sounds.AddComponent<AudioSource>();
		sounds.AddComponent<SoundManager_Script>().miniGunFireSound = new AudioClip();
		for (int i = 0; i < 3; i++)
			Make("Channel", sounds).AddComponent<AudioSource>();
		var target = Make("Enemy", null, 20, "Enemy");
		target.AddComponent<SphereCollider>();
		enemy = target.AddComponent<CharacterDamage>();
		Make("Head", target, 20);
		Make("Rock", null, 40, "Envirenment").AddComponent<SphereCollider>();
		var gun = Make("MiniGun").AddComponent<MiniGun_FireScript_Handler>();
		Make("Muzzle", gun.gameObject, 100);
		gun.startPosition = Make("Start").transform;
		gun.miniGun_FrontSideRotator = Make("Barrel");
		// Status reads the flash through barrel.GetChild(0), so it must stay the barrel's first
		// child.
		Make("Flash", gun.miniGun_FrontSideRotator).AddComponent<MeshRenderer>();
		(gun.bulletTracer = Make("Tracer")).AddComponent<ParticleSystem>();
		gun.emptyShellSpawn_location = Make("Ejector", null, 1);
		gun.emptyShellSpawn_locationForGun2 = Make("Ejector2", null, 2);
		// Prefabs and later views start out of play.
		foreach (var off in new[] { gun.emptyshells = Make("Shell", tag: "Shell"), gun.fireParticle = Make("Impact", tag: "Impact"),
			gun.scanner = Make("Scanner"), gun.targetLocked = Make("Locked") })
			off.SetActive(false);
		gun.barrelRotationSpeed = 600;
		gun.gunOne = true;
		return gun;
	}

	static string Count(string tag)
	{
		var found = GameObject.FindGameObjectsWithTag(tag);
		// found[^1] is the newest active match in scene order, giving for example "10 at z 19.5",
		// or "0" when nothing matches.
		return found.Length > 0 ? $"{found.Length} at z {found[^1].transform.position.z:0.0}" : "0";
	}

	/// <summary>
	/// Reads enemy hit points from the static field LayOutScene set, which still answers after the
	/// enemy is destroyed.
	/// </summary>
	public static string Status(MiniGun_FireScript_Handler gun)
	{
		var barrel = gun.miniGun_FrontSideRotator.transform;
		return $"enemy hit points {enemy.hitPoints}, " +
			$"shells {Count("Shell")}, impacts {Count("Impact")}, barrel {barrel.rotation.eulerAngles.z:0}°, locked {gun.isTargetLocked}, " +
			$"flash {barrel.GetChild(0).GetComponent<MeshRenderer>().enabled}, tracer {gun.bulletTracer.GetComponent<ParticleSystem>().emission.enabled}, " +
			$"sound {SoundManager_Script._instance?.GetComponent<AudioSource>().isPlaying}";
	}

	public static void Main()
	{
		// The first 0.05 s frame runs Start on every behaviour; then frames 1 to 40 hold fire and
		// frame 41 releases, printing every fourth frame (0.25 s, 0.45 s and so on) and the last,
		// at 2.10 s.
		var gun = LayOutScene();
		PlayerLoop.PlayFrame(0.05f);
		for (int frame = 1; frame <= 41; frame++)
		{
			MiniGun_FireScript_Handler.mfh.fireButton_State(frame <= 40);
			PlayerLoop.PlayFrame(0.05f);
			if (frame % 4 == 0 || frame > 40)
				System.Console.WriteLine($"{Time.time:0.00} s: {Status(gun)}");
		}
	}
}
