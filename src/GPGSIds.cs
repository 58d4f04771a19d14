/*
 * Holds an achievement identifier as a string constant.
 */
using UnityEngine;


public static class GPGSIds
{
    public const string achievement_hello_world = "ACHIEVEMENT_ID_PLACEHOLDER";
}
