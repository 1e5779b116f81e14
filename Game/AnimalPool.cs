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

    public AnimalInfo GetAnimalWithID(int id)
    {
        return Animals[id];
    }
}
