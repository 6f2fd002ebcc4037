/*
 * Runs a 50-second level countdown on a UI text and, when it reaches zero, crashes the player's
 * train and shows the fail screen.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class LevelTimer : MonoBehaviour
{
    TimeSpan tsp;
    [SerializeField] Text timerTxt;
    void Start()
    {
        InitTimer();
    }

    void InitTimer()
    {
        tsp = new TimeSpan(0, 0, 50);
        timerTxt.text = tsp.ToString();
        // The first tick comes 6 seconds in and shows 49, so zero is reached at the 50th tick, 55
        // seconds after start.
        InvokeRepeating("RunTimer",6f,1);
    }

    void RunTimer()
    {
        TimeSpan ts = TimeSpan.FromSeconds(1);
        tsp = tsp.Subtract(ts);
        timerTxt.text = tsp.ToString();

        if (tsp.TotalSeconds <= 0)
        {
            Debug.Log("timer finished");
            CancelInvoke("RunTimer");
            TrainController.player.Crash();
            UIHandlerBase.Instance.ShowFail("Try Again");
        }
        else
        {

        }
    }

    void Update()
    {

    }
}
