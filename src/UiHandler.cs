/*
 * Drives the in-game UI on top of UIHandlerBase. Pause and resume switch the shared pause flag,
 * the train controller and the on-screen controls canvas together. Retry and next-level reload
 * scenes, a save-point icon plays a drop-and-fade animation, and warning icons mirror the
 * lost-goods count.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UiHandler : UIHandlerBase
{
    [SerializeField]
    public GameObject[] _warnings;

    [SerializeField]
    Transform savePoint;
    Vector3 orgPos = Vector3.zero;

    public override void Awake()
    {
        base.Awake();
        if (savePoint)
        {
            orgPos = savePoint.localPosition;
            // The icon's resting position is recorded, and the icon is hidden until a save point
            // is reached.
            SPPresentFinish();
        }
        if (SceneManager.GetActiveScene().name.Contains("Levels"))
        {
            SetWarnings(0);
        }
    }

    public void ShowMenu()
    {
        UIHandlerBase.Instance.ShowPage(0, 0.5f);
    }

    public void PauseGame()
    {
        GameManager.isPause = true;
        GameManager.Instance._mainCar.GetComponentInChildren<TrainController>().Pause();
        ShowPage(4);
        MobileControls.instance.GetComponent<Canvas>().enabled = false;
    }

    public void ResumeGame()
    {
        ShowPage(0);
        GameManager.isPause = false;
        GameManager.Instance._mainCar.GetComponentInChildren<TrainController>().PauseExit();
        MobileControls.instance.GetComponent<Canvas>().enabled = true;
    }

    public void NextLevel()
    {
        // A level is unlocked only when the highest unlocked one is finished: with 3 unlocked,
        // finishing index 2 raises it to 4, while finishing index 0 changes nothing.
        if ((LevelSelectionHandler.currentLevel >= (LevelSelectionHandler.unlockedLevels - 1)))
        {
            LevelSelectionHandler.unlockedLevels++;
        }

        PlayerPrefs.SetInt(GameEnums.levelsCompleted, LevelSelectionHandler.unlockedLevels);

        // The menu opens on page 4; GameManager's Awake sets the index back to 0.
        UIHandlerBase.StartPageIndex = 4;
        SceneManager.LoadScene("Menu");
    }

    public void SavePointPresentation()
    {
        Debug.Log("Show Save Point");
        // Completing a running drop first puts the icon back, so its resting place is kept.
        savePoint.DOKill(true);
        orgPos = savePoint.localPosition;
        savePoint.gameObject.SetActive(true);
        // Alpha is set to full first, so the fade-in below has a visible end value.
        savePoint.GetComponent<Image>().DOFade(1f, 0.0f);
        // The icon drops from 40 units above its position with a bounce over 0.6 s, then
        // SPPresentOut fades it out and SPPresentFinish restores and hides it.
        savePoint.DOLocalMoveY(savePoint.transform.localPosition.y + 40, 0.6f).From().OnComplete(SPPresentOut).SetEase(Ease.InOutBounce);
        savePoint.GetComponent<Image>().DOFade(0.0f, 0.6f).From().SetEase(Ease.InOutBounce).SetDelay(0.2f);
    }

    void SPPresentOut()
    {
        savePoint.GetComponent<Image>().DOFade(0.0f, 0.3f).SetEase(Ease.InBounce).SetDelay(0.5f).OnComplete(SPPresentFinish);
    }

    void SPPresentFinish()
    {
        savePoint.localPosition = orgPos;
        savePoint.gameObject.SetActive(false);
    }



    public void OnlyRetry()
    {
        UIHandlerBase.totalRetrys++;
        // Clearing the flag makes the reload reset the score, flips, coins and intro.
        GameManager.startFromSavePoint = false;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void ExitGame()
    {
        StartCoroutine(ShowRetryPage(0));
    }

    public override void SetWarnings(int count)
    {
        base.SetWarnings(count);
        foreach (var item in _warnings)
        {
            item.SetActive(false);
        }
        // The first count icons are shown: count 2 lights the first two. count must not exceed the
        // number of icons.
        for (int i = 0; i < count; i++)
        {
            _warnings[i].SetActive(true);
        }
    }
}
