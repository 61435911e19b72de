/*
 * Each test rebuilds the shared scene; Play sets the fire button once, steps frames of a given
 * length and returns the Status text to match. The tests cover firing and releasing, shell timing
 * per ejector, which collider is hit, and scanning into a lock.
 */
using UnityEngine;
using Xunit;

public class MiniGunTests
{
	readonly MiniGun_FireScript_Handler gun;

	/// <summary>
	/// xUnit makes a new instance per test, and Clear empties the static scene and clock first.
	/// </summary>
	public MiniGunTests()
	{
		PlayerLoop.Clear();
		gun = Program.LayOutScene();
	}

	string Play(int frames, bool fire, float step = 0.1f)
	{
		gun.fireButton_State(fire);
		for (int i = 0; i < frames; i++)
			PlayerLoop.PlayFrame(step);
		return Program.Status(gun);
	}

	[Fact]
	public void HoldingFireSpinsAndHitsAndLettingGoStopsIt()
	{
		Assert.Matches("points (65|[78][05]),.*barrel 300°.*flash True, tracer True, sound True", Play(1, true, 0.5f));
		Assert.Contains("impacts 10 at z 19.5, barrel 840°", Play(9, true));
		// Play began at 0.5 s and the clock now reads 1.4 s, so 0.9 shows the sound was not
		// restarted after the first frame.
		Assert.Equal(0.9f, SoundManager_Script._instance.GetComponent<AudioSource>().time, 3);
		Assert.Matches("impacts 0, barrel 840°.*flash False, tracer False, sound False", Play(11, false));
		SoundManager_Script._instance = null;
		Assert.Contains("impacts 1 at", Play(1, true));
	}

	[Theory]
	[InlineData(true, "1.0")]
	[InlineData(false, "2.0")]
	public void ShellsComeEveryTenthOfASecondUntilRelease(bool gunOne, string ejectorZ)
	{
		gun.gunOne = gunOne;
		Play(10, true);
		Assert.Contains($"shells 10 at z {ejectorZ},", Play(3, false));
	}

	[Fact]
	public void TheFirstColliderOnTheLineIsHitAndOnlySceneryGetsEffects()
	{
		var rock = GameObject.FindGameObjectWithTag("Envirenment");
		rock.transform.position = new Vector3(0, 0, 10);
		Play(1, true);
		rock.tag = "Untagged";
		Assert.Matches("points 100,.*impacts 1 at z 9.5,", Play(1, true));
		Assert.False(gun.scanner.activeSelf);
		rock.tag = "Envirenment";
		rock.transform.position = new Vector3(0, 0, 40);
		// With one hit point the next hit destroys the enemy, so a later line reaches the rock's
		// front at z 39.5.
		GameObject.FindGameObjectWithTag("Enemy").GetComponent<CharacterDamage>().hitPoints = 1;
		Assert.Contains("at z 39.5,", Play(2, true));
	}

	[Fact]
	public void AimingAtAnEnemyScansThenLocksIt()
	{
		Play(1, false);
		Assert.True(gun.scanner.activeSelf);
		Assert.Contains("locked True", Play(6, false));
		Assert.True(gun.targetLocked.activeSelf && !gun.scanner.activeSelf);
	}
}
