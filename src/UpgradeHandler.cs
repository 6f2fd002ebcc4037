/*
 * Drives the vehicle selection screen: it browses cars, shows their stat bars, and buys or unlocks
 * them with coins. Unlock flags live in a static bool array saved through PlayerPrefsX, which
 * Update reads each frame to choose between the play and buy buttons. Next and Prev move
 * selectedBike between 0 and totalBikes and swap car models with tweens. PlayGame keeps the
 * loading canvas alive and loads the level scene. The static UnlockAll can run with no instance
 * present.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class UpgradeHandler : MonoBehaviour
{
    /// <summary>
    /// Indexed by selectedBike; Awake and UnlockAll load it with 20 entries that default to false.
    /// </summary>
    public static bool[] unlocked=null;

    [SerializeField]Button buyBtn,socialBtn;
    [SerializeField]GameObject playbtn;
    [SerializeField] Text priceTxt,socialTxt,carnameTxt;
    /// <summary>
    /// Indexed by selectedBike, so entry 0 is the price of the first car.
    /// </summary>
    int[] prices = new int[28] { 
        100, //racer 
        5000, //bolt 
        10000, //devil 
        15000,  //brimstone
        20000, //furiosa
        25000, //blink
        30000, //fireband
        40000, //drake
        50000, //bruno
        55000,  //mark
        60000, //high fidelity
        70000, //kane
        80000, //rambo
        85000, //hansolo
        200,
        300,
        100,
        400,
    
        450,
    
        500,
    
        250,
        400,
    450,
    350,
    350,
    300,
    500,
    400

    };
    [SerializeField] Button unlockAllBtn;
    string[] carNames = new string[14] { "RACER", "BOLT", "DEVIL", "BRIMSTONE", "FURIOSA", "BLINK", "FIREBRAND", "DRAKE", "BRUNO", "MISTER FANTASTIC", "HIGH FIDELITY", "KANE", "RAMBO","HANSOLO" };
    [SerializeField] GameObject[] socialIcons;
    /// <summary>
    /// Each array gives stat bar fill amounts in the range 0 to 1, indexed by selectedBike.
    /// </summary>
    float[] speeds = new float[13] { 0.5f,0.6f,0.7f,0.75f,0.75f ,0.8f,0.85f,0.8f,0.9f,1f,1f,1f,1f }, handlings = new float[16] { 0.5f, 0.6f, 0.7f, 0.75f, 0.75f, 0.8f, 0.8f, 0.8f, 0.85f, 0.9f,0.95f,1f ,1f ,1f ,1f ,1f}, suspentions = new float[15] { 0.3f, 0.3f ,0.3f , 0.6f, 0.7f, 0.75f, 0.8f, 0.7f, 0.7f, 0.75f, 0.8f, 0.85f, 0.85f, 0.9f,0.9f };
    public static UpgradeHandler Instance;
    [SerializeField] Image blackScreen;
    private void Awake()
    {
        Instance = this;
        unlocked = PlayerPrefsX.GetBoolArray(GameEnums.charactersBought, false, 20);
        // The first car is always marked owned and saved before any other read.
        unlocked[0] = true;
        PlayerPrefsX.SetBoolArray(GameEnums.charactersBought, unlocked);
        ShareIconsCheck();
        selectedBike = 0;

    }
    private void Start()
    {
        // Cleared so the next level spawns goods through GoodsCreator rather than the save-point
        // path in Boggie.
        GameManager.startFromSavePoint = false;
    }
    private void OnEnable()
    {
        blackScreen.enabled = true;
        blackScreen.color = Color.black;
        // The screen starts fully black, waits one second, then fades to clear over one second.
        blackScreen.DOFade(0, 1f).SetDelay(1);
        Debug.Log("isUnlocked " + IsAllUnlocked());
        unlockAllBtn.interactable = !IsAllUnlocked();
    }

    public void CloseMe()
    {
        blackScreen.DOFade(1, 0.1f);
    }
    void ShareIconsCheck()
    {
        for (int i = 0; i < unlocked.Length; i++)
        {
        }
    }
    public static int selectedBike;
    [SerializeField] Transform upgradeCamera;
    [SerializeField] Image[] stats;
    [SerializeField] Transform[] cars;
    [SerializeField] Canvas loadingPage;
    public void Next()
    {
        // Snaps every other car to the hidden spot, so a tween left over from fast clicks cannot
        // leave one showing.
        for (int i = 0; i < cars.Length; i++)
        {
            if (i!= selectedBike)
            {
                cars[i].localPosition = new Vector3(2f, cars[i].localPosition.y, -15f);
            }
        }
        // DOKill(true) finishes running tweens at once before the slide-out begins.
        cars[selectedBike].DOKill(true);
        cars[selectedBike].DOLocalMoveZ(-15f, 0.3f);
        selectedBike++;
        // Clamping keeps the index between 0 and 8; pressing Next at 8 gives 9, clamped back to 8,
        // so the same car slides out and returns.
        selectedBike = Mathf.Clamp(selectedBike, 0, totalBikes);
        // The 0.3-second delay lets the old car finish leaving before the new one arrives at z 2.
        cars[selectedBike].DOLocalMoveZ(2f, 0.4f).SetDelay(0.3f);
        stats[0].fillAmount = speeds[selectedBike];
        stats[1].fillAmount = handlings[selectedBike];
        stats[2].fillAmount = suspentions[selectedBike];
    }
    public void Prev()
    {

        for (int i = 0; i < cars.Length; i++)
        {
            if (i != selectedBike)
            {
                cars[i].localPosition = new Vector3(2f, cars[i].localPosition.y, -15f);
            }
        }
        cars[selectedBike].DOKill(true);
        cars[selectedBike].DOLocalMoveZ(-15f, 0.3f);
        // At index 0 this gives -1, which is clamped back to 0.
        selectedBike--;
        selectedBike =Mathf.Clamp( selectedBike,0,totalBikes);
        cars[selectedBike].DOLocalMoveZ(2f, 0.4f).SetDelay(0.3f);
        stats[0].fillAmount = speeds[selectedBike];
        stats[1].fillAmount = handlings[selectedBike];
        stats[2].fillAmount = suspentions[selectedBike];
    }

    public void PlayGame()
    {
        // The canvas is kept across the scene load, and is only shown for Loop and challenge
        // modes.
        DontDestroyOnLoad(loadingPage.gameObject);
        if (GameManager._mode == GameMode.Loop)
        {
            loadingPage.enabled = true;
        }
        else if (GameManager._mode == GameMode.challenge)
        {
            loadingPage.enabled = true;
        }
        else if (GameManager._mode == GameMode.multiplay)
        {
        }
        SceneManager.LoadScene("All Levels");
        UIHandlerBase.StartPageIndex = 0;
    }
    public void BuyChar()
    {
        Debug.Log("Current char " + selectedBike);
        // On success the coins are deducted before Unlock runs; with too few coins, a purchase
        // request goes to AdManager when one exists.
        if (StoreManager.GetCoins()>=prices[selectedBike])
        {
            StoreManager.DeductCoins(prices[selectedBike]);
            StartCoroutine(Unlock(selectedBike,0f));
        }
        else
        {
            Debug.Log("Not enough coins");
            if (AdManager.instance)
            {
                AdManager.instance.BuyItem(1, true, gameObject);
            }
        }
    }
    /// <summary>
    /// Waits the given delay, then sets and saves the single flag.
    /// </summary>
    public IEnumerator Unlock(int i,float delay)
    {
        yield return new WaitForSeconds(delay);
        unlocked[i] = true;
        PlayerPrefsX.SetBoolArray(GameEnums.charactersBought, unlocked);
        ShareIconsCheck();
    }
    public static void UnlockAll()
    {
        // Reloads from storage rather than using the static array, so it works before any Awake
        // has run.
        unlocked = PlayerPrefsX.GetBoolArray(GameEnums.charactersBought, false, 20);
         
        for (int i = 0; i < unlocked.Length; i++)
        {
            unlocked[i] = true;
        }
        PlayerPrefsX.SetBoolArray(GameEnums.charactersBought, unlocked);
        Debug.Log("Unlock all trains");
        if (Instance)
        {
            Instance.unlockAllBtn.interactable = !Instance.IsAllUnlocked();
        }
    }
    public bool IsAllUnlocked()
    {
        // True only when every flag is set; an empty array also gives true.
        bool checkAll = true;
        for (int i = 0; i < unlocked.Length; i++)
        {
            if (!unlocked[i])
            {
                checkAll = false;
            }
        }
        return checkAll;
    }

    [SerializeField] Button prevBtn, nxtBtn;
    /// <summary>
    /// The last index reachable by Next, so only the first nine cars can be browsed.
    /// </summary>
    int totalBikes = 8;
    private void Update()
    {
        // The social button is hidden in both branches; the price shows only for a locked car.
        if (unlocked[selectedBike])
        {
            playbtn.SetActive(true);
            buyBtn.gameObject.SetActive(false);
            socialBtn.gameObject.SetActive(false);
            carnameTxt.text = carNames[selectedBike];
        }
        else
        {
            buyBtn.gameObject.SetActive(true);
            playbtn.SetActive(false);
            socialBtn.gameObject.SetActive(false);
            priceTxt.text = prices[selectedBike].ToString();
            carnameTxt.text = carNames[selectedBike];
        }
        // Each browse button is turned off at its end of the range, so clamping is rarely reached.
        if (selectedBike<=0)
        {
            prevBtn.interactable = false;
        }
        else
        {
            prevBtn.interactable =true;
        }

        if (selectedBike >=totalBikes)
        {
            nxtBtn.interactable = false;
        }
        else
        {
            nxtBtn.interactable = true;
        }
        
    }
}
