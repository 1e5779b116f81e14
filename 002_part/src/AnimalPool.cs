using UnityEngine;

/// <summary>
/// All pets a player can get. An animal's ID is its index in Animals; 0 is the starting pet.
/// </summary>
public class AnimalPool : MonoBehaviour {

    public static AnimalPool instance;

    public AnimalInfo[] Animals;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Returns null for an ID outside Animals.
    /// </summary>
    public AnimalInfo GetAnimalWithID(int id)
    {
        if (Animals == null || id < 0 || id >= Animals.Length) {
            Debug.Log("AnimalPool: no animal with ID " + id);
            return null;
        }

        return Animals[id];
    }
}
