/*
 * Runs one level session. Awake either resets the static score counters for a fresh start or keeps
 * them after a save-point reload, then plays the one-time help sequence (tracked in PlayerPrefs)
 * or starts at once. Starting spawns the car at the last safe position; on a fresh start it also
 * hangs the car under the chopper for a scripted drop before physics takes over. A few seconds
 * later the level's Goods objects are counted, and a one-second poll tracks losses, fails the
 * level at three and freezes the draining time score through the shared pause flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static bool levelFinished;
    public static bool isPause;
    public static bool startFromSavePoint;
    public static int Score;
    public static int coinsCollected;
    public static int stuntFlips;
    public static GameMode _mode;
    [SerializeField]
    GameObject[] _mainCarReffs;
    [SerializeField]
    public GameObject _mainCar;
    [SerializeField]
    public GameObject chopper;
    [SerializeField]
    Transform _introCamPosition;
    private bool isIntro;
    /// <summary>
    /// Static, so a save-point reload keeps the drained value; only a fresh start refills it to
    /// 5000.
    /// </summary>
    private static float _score = 5000.0f;
    Vector3 _gameStartPosition;
    Vector3 startRotation;
    public static GameManager Instance;
    [SerializeField]
    public static bool needIntro;
    public GameObject finishEffect;

    private void Awake()
    {
        Instance = this;
        isPause = false;
        if (!startFromSavePoint)
        {
            stuntFlips = 0;
            _score = 5000.0f;
            Score = 0;
            coinsCollected = 0;
            needIntro = true;
        }
        else
        {
            needIntro = false;
            // Counts the goods now, but the cancel at the end of Awake stops this poll; the
            // delayed call from BeginGame counts again and restarts it.
            CalculateGoodsCarrying();
        }

        if (PlayerPrefs.GetInt(GameEnums.helpShowed) == 0)
        {
            StartCoroutine(ShowHelp());
            chopper.SetActive(false);
        }
        else
        {
            BeginGame();
        }
        UIHandlerBase.StartPageIndex = 0;
        if (GameObject.Find("LoadingCanvas"))
        {
            Destroy(GameObject.Find("LoadingCanvas").gameObject);
        }
        CancelInvoke("CalculateGoodsPending");
    }

    [SerializeField]
    Transform[] controls;
    [SerializeField]
    GameObject helpPanel;
    [SerializeField]
    GameObject _title;
    [SerializeField]
    GameObject[] helps;

    IEnumerator ShowHelp()
    {
        helpPanel.SetActive(true);
        foreach (var help in helps)
        {
            help.SetActive(false);
        }
        // From() makes the title slide in from y 700 to its placed position over one second.
        _title.transform.DOLocalMoveY(700, 1.0f).From();
        yield return new WaitForSeconds(3.0f);
        var count = 0;
        while (count < helps.Length)
        {
            foreach (var help in helps)
            {
                help.SetActive(false);
            }
            helps[count].SetActive(true);
            // Moving the matching control to the last sibling draws it above its siblings;
            // controls must hold at least as many entries as helps.
            controls[count].SetSiblingIndex(controls[count].parent.childCount - 1);
            count++;
            yield return new WaitForSeconds(2.0f);
        }
        PlayerPrefs.SetInt(GameEnums.helpShowed, 1);
        helpPanel.SetActive(false);
        foreach (var help in helps)
        {
            help.SetActive(false);
        }
        BeginGame();
        // Goods are filled here only on the help path, after the game has begun.
        var gcs = FindObjectsOfType<GoodsCreator>();
        foreach (var gc in gcs)
        {
            gc.FillupGoods();
        }
    }

    private void BeginGame()
    {
        if (!startFromSavePoint)
        {
            // On a fresh start the spawn point is the prefab's own position; a save-point reload
            // keeps the stored position instead.
            CarRotationCalc.lastSafePos = _mainCarReffs[0].transform.position;
        }
        CreatePlayer();

        if (needIntro)
        {
            chopper.SetActive(true);
            _mainCar.transform.SetParent(chopper.transform);
            _mainCar.transform.localPosition = Vector3.zero;
            // The car ends up 6 units below the chopper's origin, and it is made kinematic so
            // gravity and collisions don't pull it off while carried.
            _mainCar.transform.localPosition -= Vector3.up * 6.0f;
            _mainCar.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            isIntro = true;
            StartCoroutine(FinishIntro());
            CarRotationCalc.Instance.EmitColorSmoke();
        }
        else
        {
            chopper.SetActive(false);
        }
        Invoke("CalculateGoodsCarrying", 4.0f);
    }

    private void CalculateGoodsCarrying()
    {
        var goss = FindObjectsOfType<Goods>();
        targetGoods = goss.Length;
        Debug.Log("targetGoods "+targetGoods);
        InvokeRepeating("CalculateGoodsPending", 1.0f, 1.0f);
    }

    private void CalculateGoodsPending()
    {
        var goss = FindObjectsOfType<Goods>();
        // Lost goods are the target minus the remaining count: with a target of 12 and 10 left,
        // two warnings show and the status reads "10/12". At 3 lost, both branches run, and the
        // level fails.
        if (targetGoods - goss.Length <= 3)
        {
            UIHandlerBase.Instance.SetWarnings(targetGoods - goss.Length);
        }
        if (targetGoods - goss.Length >= 3)
        {
            CancelInvoke("CalculateGoodsPending");
            FindObjectOfType<FailChecker>().Fail();
        }
        UIHandlerBase.Instance.UpdateGoodsStatus(goss.Length + "/" + targetGoods);
    }

    private IEnumerator FinishIntro()
    {
        yield return new WaitForSeconds(4.0f);
        CarRotationCalc.Instance.StopColorSmoke();
        yield return new WaitForSeconds(1.0f);
        // Unparenting keeps the world position, so the car drops from where the chopper holds it,
        // now under dynamic physics.
        _mainCar.transform.parent = null;
        _mainCar.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        chopper.transform.DOBlendableMoveBy(Vector3.right * 500f, 4.0f).OnComplete(DestroyChopper);
        isIntro = false;
        yield return new WaitForSeconds(1.0f);
    }

    void DestroyChopper()
    {
        chopper.SetActive(false);
    }

    public void Contiue()
    {
        // The reload keeps the static counters, and Awake skips both the reset and the intro.
        startFromSavePoint = true;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    private void CreatePlayer()
    {
        var obj = Instantiate(_mainCarReffs[0], CarRotationCalc.lastSafePos, Quaternion.identity);
        _mainCar = obj;
        CarRotationCalc.lastSafePos = obj.transform.position;
    }

    private void Update()
    {
        if (isPause)
        {
            return;
        }
        // The score drops 2 points per unpaused second, so 100 seconds take 5000 to 4800. The
        // clamp keeps the displayed value between 0 and 5000.
        _score -= Time.deltaTime * 2.0f;
        Score = (int)_score;
        Score = Mathf.Clamp(Score, 0, 5000);
    }

    public void LevelComplete()
    {
        // A second call does nothing, since the first sets the pause flag; a call while paused is
        // ignored too.
        if (isPause)
        {
            return;
        }
        isPause = true;
        UIHandlerBase.Instance.ShowPage(2, 3.0f);
        Follow.Instance.follow = false;
        StartCoroutine(lcEffects());
        UIHandlerBase.Instance.ShowScores();
        MobileControls.instance.GetComponent<Canvas>().enabled = false;
        // Clearing the flag makes the next load of a level a fresh start.
        startFromSavePoint = false;
    }

    public int targetGoods;
    IEnumerator lcEffects()
    {
        yield return new WaitForSeconds(1);
        // The finish effects were found and hidden by LevelHandler's Awake.
        LevelHandler.finisheffects.SetActive(true);
    }
    [SerializeField]
    GameObject[] effects;
    [SerializeField]
    GameObject celebEffect;
    [SerializeField]
    Transform effectPos;

    public void StuntEffect()
    {
        // The effect is parented under effectPos and removed after 3 seconds.
        var eff = Instantiate(celebEffect, effectPos);
        Destroy(eff, 3);
    }
}
