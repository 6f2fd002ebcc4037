/*
 * Turns on-screen button and slider events into throttle and lean values, which TrainController
 * reads through GetAcc and GetLean. The press and release handlers only set flags, and FixedUpdate
 * turns those flags into values each physics step. It also shows the out-of-fuel marker and fires
 * alternating flip stunts.
 */
using UnityEngine;
using UnityEngine.UI;

public class MobileControls : MonoBehaviour
{
    public static MobileControls instance;
    float throttle;
    float lean;
    bool acc, brake, leftlean, rightlean;
    public GameObject acclr, brke, llean, rlean;
    public Image stuntsBtn;
    [SerializeField]
    private Image fuelui;
    private int playerfuel;

    [SerializeField]
    private Text stuntsTxt;

    [SerializeField]
    private Slider _slider;

    void Awake()
    {
        instance = this;
        stuntsTxt.text = string.Empty;
    }

    public void SetPlayerFuelGUI(float fuell)
    {
    }

    public void ShowOutofFuelUI()
    {
        // Shows the fuel image's first child and schedules ShowCrashOnFuel three seconds later.
        fuelui.transform.GetChild(0).gameObject.SetActive(true);
        Invoke("ShowCrashOnFuel", 3);
    }

    public void HideOutofFuelUI()
    {
        fuelui.transform.GetChild(0).gameObject.SetActive(false);
    }

    void ShowCrashOnFuel()
    {
    }

    public float GetAcc()
    {
        return throttle;
    }

    public float GetLean()
    {
        return lean;
    }

    public void Accelerate()
    {
        acc = true;
    }

    public void AccRelease()
    {
        acc = false;
    }

    public void AccSlider()
    {
        // FixedUpdate overwrites this value while accelerating or braking.
        throttle = _slider.value;
    }

    public void BrakePressed()
    {
        brake = true;
        _slider.value = 0;
    }

    public void BrakeRelease()
    {
        brake = false;
        // Clearing throttle here keeps it from staying at the -1 set while braking.
        throttle = 0;
    }

    public void LeftLeanPress()
    {
        leftlean = true;
    }

    public void LeftLeanRelease()
    {
        leftlean = false;
    }

    public void RightLeanPress()
    {
        rightlean = true;
    }

    public void RightLeanRelease()
    {
        rightlean = false;
    }

    bool switchFlip;

    public void CarFilpStunt()
    {
        // Calls alternate Flip1, Flip2, Flip1 and so on, and each call adds one stunt to the count
        // shown.
        switchFlip = !switchFlip;

        if (switchFlip)
        {
            GameManager.Instance._mainCar.GetComponent<TrainController>().Flip1();
        }
        else
        {
            GameManager.Instance._mainCar.GetComponent<TrainController>().Flip2();
        }
        GameManager.stuntFlips++;
        stuntsTxt.text = "StuntsX" + GameManager.stuntFlips;
        GameManager.Instance.StuntEffect();
    }


    void FixedUpdate()
    {
        if (acc)
        {
            // Throttle climbs 0.1 a step, so going from 0 to full takes 10 steps; braking jumps
            // straight to -1.
            throttle += 0.1f;
            if (throttle > 1f)
            {
                throttle = 1f;
            }
        }
        else if (brake)
        {
            throttle = -1;
            if (throttle < -1f)
            {
                throttle = -1f;
            }

        }

        if (leftlean)
        {
            // A step of 3 always lands past the clamp, so lean is -1, 0 or 1 after each step.
            lean -= 3;
            if (lean < -1)
            {
                lean = -1;
            }
        }
        else if (rightlean)
        {
            lean += 3;
            if (lean > 1)
            {
                lean = 1;
            }
        }
        else
        {
            lean = 0;
        }
    }
}
