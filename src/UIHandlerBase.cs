using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the scene's UI pages (by index) and the HUD, complete and fail texts.
/// </summary>
public class UIHandlerBase : MonoBehaviour
{
    public static UIHandlerBase Instance;
    /// <summary>
    /// The page opened when the next scene wakes.
    /// </summary>
    public static int StartPageIndex;
    public static int totalRetrys;

    [SerializeField]
    GameObject[] pages;
    [SerializeField]
    Text coinsTxt, goodsTxt, scoreTxt, scoreCoinsTxt, flipsTxt, failTxt;
    [SerializeField]
    Image parkingBar;

    public virtual void Awake()
    {
        Instance = this;
        ShowPage(StartPageIndex);
        // A save-point restart keeps the coins collected, so the HUD shows them from the start.
        if (coinsTxt)
        {
            UpdateCoins();
        }
    }

    /// <summary>
    /// Opens that page after the delay and closes the others.
    /// </summary>
    public void ShowPage(int index, float delay = 0)
    {
        StartCoroutine(OpenPage(index, delay));
    }

    IEnumerator OpenPage(int index, float delay)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i].SetActive(i == index);
        }
    }

    public virtual void SetWarnings(int count)
    {
    }

    public void SetParkingProgress(float progress)
    {
        parkingBar.fillAmount = progress;
    }

    public void UpdateCoins()
    {
        coinsTxt.text = GameManager.coinsCollected.ToString();
    }

    public void UpdateGoodsStatus(string status)
    {
        goodsTxt.text = status;
    }

    /// <summary>
    /// Page 3: Retry (OnlyRetry) and Continue (GameManager.Contiue).
    /// </summary>
    public void ShowFail(string reason)
    {
        failTxt.text = reason;
        ShowPage(3);
    }

    /// <summary>
    /// Fills the complete page and credits the coins collected to the wallet.
    /// </summary>
    public void ShowScores()
    {
        scoreTxt.text = GameManager.Score.ToString();
        scoreCoinsTxt.text = GameManager.coinsCollected.ToString();
        flipsTxt.text = GameManager.stuntFlips.ToString();
        StoreManager.AddCoins(GameManager.coinsCollected);
    }

    public IEnumerator ShowRetryPage(int delay)
    {
        yield return new WaitForSeconds(delay);
        ShowPage(3);
    }
}
