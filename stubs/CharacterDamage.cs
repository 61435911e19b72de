// A small working replacement for the enemies' damage component from outside code.
using UnityEngine;

public class CharacterDamage : MonoBehaviour
{
	public float hitPoints = 100;

	public void ApplyDamage(float damage, Vector3 direction, Vector3 from, Transform attacker, bool byPlayer,
		bool explosion, object part, float force)
	{
		hitPoints -= damage;
		if (hitPoints <= 0)
			Destroy(gameObject);
	}
}
