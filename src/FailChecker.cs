/*
 * Sorts the player's 2D trigger contacts into save points, the finish, parking zones, coins and
 * everything else, which crashes the player. Staying in parking for one second completes the
 * level, and a crash goes through TrainController.Crash, with the fail UI shown a second later.
 */
using UnityEngine;

public class FailChecker : MonoBehaviour
{

    private bool isParked = false;
    private float duration;
    void Start()
    {
        UIHandlerBase.Instance.SetParkingProgress(0);
    }
    void OnTriggerEnter2D(Collider2D col)
    {
        if (GameManager.levelFinished)
        {
            return;
        }

        if (col.CompareTag("Savepoint1"))
        { 
            // Disabling the collider makes each save point or finish act once.
            col.enabled = false;
           CarRotationCalc.lastSafePos = col.transform.position;

         FindObjectOfType<UiHandler>().SavePointPresentation();
        }
        else if (col.CompareTag("FinishPoint"))
        {
            col.enabled = false;
            GameManager.Instance.LevelComplete();
            return;
        }
        if (col.CompareTag("Parking"))
        {
            Debug.Log("is Parking");
            isParked = true;
        }
        if (col.CompareTag("Coin"))
        {
            col.enabled = false;
            Destroy(col.gameObject);
            GameManager.coinsCollected++;
            UIHandlerBase.Instance.UpdateCoins();
            return;
        }
        // Contacts that reach here, unless on layer 12 or 14, fail the run while a player is
        // registered.
        if (col.gameObject.layer == 12 || col.gameObject.layer == 14)
        {
            return;
        }
        if (TrainController.player) {
            Fail();
            Debug.LogError("Failed hits " + col.name);
        }
    }

    void Update()
    {
        if (isParked)
        {
            duration += Time.deltaTime;
            UIHandlerBase.Instance.SetParkingProgress(duration);
            // duration is not reset on exit, so time spent in parking adds up across visits.
            if (duration >= 1)
            { GameManager.Instance.LevelComplete();
                isParked = false;
            }
        }

    }

    void OnTriggerExit2D(Collider2D col2d)
    {
        if (GameManager.isPause)
        {
            return;
        }
        if (col2d.CompareTag("Parking"))
        {
            Debug.Log("is Parking away");
            isParked = false;
        }

    }

    public void Fail()
    {
        // Crash sets GameManager.isPause, so repeat calls stop here.
        if (GameManager.isPause)
        {
            return;
        }
        TrainController.player.Crash();
        Invoke("ShowCrashUI", 1);
    }

    void ShowCrashUI()
    {
        UIHandlerBase.Instance.ShowFail("Failed");
    }

}
