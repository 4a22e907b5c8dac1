/*
 * Contract for damageable objects, with a full hit and a background-hit variant.
 */
using UnityEngine;

public interface CanTakeDamage
{
	bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost=false);
	bool TakeDamageBg(int damage, float attackNum, bool ifShowNumber=false);
}
