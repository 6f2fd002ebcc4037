/*
 * Pickup that hides itself and refills the player's fuel when an object on layer 8 enters its 2D
 * trigger.
 */
using UnityEngine;

public class FuelReFill : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    void OnTriggerEnter2D(Collider2D col)
    {
        print("Triggered for fuelRefill" + col.gameObject.name);
        if (col.gameObject.layer == 8) {
            gameObject.SetActive(false);
            TrainController.player.RefillFuel();
        }
    }


}
