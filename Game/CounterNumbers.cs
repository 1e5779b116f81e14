/*
 * Asset holding a sprite list that counters index by digit value, taking element n to show n.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Numbers", menuName = "Counter Numbers")]
public class CounterNumbers : ScriptableObject
{
    public Sprite[] sprites;
}
