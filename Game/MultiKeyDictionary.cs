/*
 * Two-level dictionary: the indexer adds an empty inner dictionary on the first read of a key,
 * while the two-key ContainsKey only looks up.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>> {
    /// <summary>
    /// Hides the base indexer only when called through this type.
    /// </summary>
    public new Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            if (!ContainsKey(key))
            {
                Add(key, new Dictionary<T2, T3>());
            }

            Dictionary<T2, T3> dictionary;
            TryGetValue(key, out dictionary);
            return dictionary;
        }
    }

    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> tempDictionary;
        TryGetValue(key1, out tempDictionary);

        if (tempDictionary == null)
        {
            return false;
        }

        return tempDictionary.ContainsKey(key2);
    }
}
