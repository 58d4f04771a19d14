/*
 * Serializable pair of a file name and a flag marking it as needing an update.
 */
using UnityEngine;


[System.Serializable]
public struct CloudData
{
    public string filename;
    public bool needUpdate;
}
