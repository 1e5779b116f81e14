// A plain stand-in for the in-app store; not the real thing. UIManager.OnPlayButton sends
// PurchaseSkin(skin) to the main camera for a locked skin; put this component on the camera to
// receive it. The store answers unpaid: nothing changes and the skin stays locked. Only when a
// test sets AnswerPaid does it answer paid and keep PlayerPrefs "purchasedSkin#N" = 1.
using System.Collections.Generic;
using UnityEngine;

public class StoreStandIn : MonoBehaviour
{
    // Stand-in only: set by tests alone; when true a purchase is answered paid.
    public static bool AnswerPaid = false;

    // Stand-in only: every skin asked for, in order.
    public static readonly List<int> Requests = new List<int>();

    void PurchaseSkin(int skin)
    {
        Requests.Add(skin);
        if (!AnswerPaid)
        {
            Debug.Log("Store: purchase of skin " + skin + " answered unpaid; it stays locked");
            return;
        }
        PlayerPrefs.SetInt("purchasedSkin#" + skin, 1);
        Debug.Log("Store: purchase of skin " + skin + " answered paid");
    }
}
