// Stand-in for the ads / in-app purchase service: a billing stand-in that answers unpaid, so nothing is ever bought.
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public static AdManager instance;

    void Awake()
    {
        instance = this;
    }

    public void BuyItem(int itemId, bool consumable, GameObject caller)
    {
        Debug.Log("Purchase of item " + itemId + " not completed: unpaid");
    }
}
