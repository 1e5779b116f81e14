using UnityEngine;

/// <summary>
/// One pet of the AnimalPool. stackCount is the highscore that unlocks it.
/// </summary>
[System.Serializable]
public class AnimalInfo
{
    public GameObject prefab;
    public AudioClip flyingSound;
    public int stackCount;
}
