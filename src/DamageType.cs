/*
 * Three damage kinds that are passed to IHealth.ApplyDamage.
 */
using UnityEngine;

public enum DamageType
{
    Kinetic, Energy, Explosive
}
