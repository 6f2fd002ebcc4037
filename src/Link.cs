/*
 * When destroyed, passes its own game object to removeMeFromList if a callback is set.
 */
using UnityEngine;

public class Link : MonoBehaviour {

    public System.Action<GameObject> removeMeFromList;

    public void OnDestroy() {
        if (removeMeFromList != null) {
            removeMeFromList(gameObject);
        }
    }
}
