// A plain stand-in for the in-app store; not the real thing. UIManager.OnPlayButton sends
// PurchaseSkin(skin) to the main camera for a locked skin; put this component on the camera to
// receive it. The store records the skin asked for (Requests) and answers unpaid: nothing changes
// and the skin stays locked.
using System.Collections.Generic;
using UnityEngine;

public class StoreStandIn : MonoBehaviour
{
    // Stand-in only: every skin asked for, in order.
    public static readonly List<int> Requests = new List<int>();

    void PurchaseSkin(int skin)
    {
        Requests.Add(skin);
        Debug.Log("Store: purchase of skin " + skin + " answered unpaid; it stays locked");
    }
}
