/*
 * Contract for things with health that take damage of a given DamageType.
 */
using UnityEngine;

public interface IHealth
{
    int Health { get; }
    void ApplyDamage(int damage, DamageType damageType);
}
