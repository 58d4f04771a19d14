/*
 * Two enemy states, Passive and Active.
 */
using UnityEngine;

public enum EnemyState
{
    Passive, Active
}
