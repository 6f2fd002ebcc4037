/*
 * Loads the goods onto the player's wagon at level start and holds the train until they settle.
 * FillupGoods spawns one kinematic good, slides this object down from local y 20, and pauses the
 * train. When the tween ends, ActivateGoods frees every body in goodsList, which also holds goods
 * that Boggie adds. One second later, StartGameNow resumes the train and sets the final camera
 * offsets.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GoodsCreator : MonoBehaviour
{
    public static GoodsCreator Instance;

    Transform goodParent;

    int created;
    [SerializeField]int totalGoods = 3;

    [SerializeField]
    float _dealyCreation = 1.0f;
    public List<Rigidbody2D> goodsList = new List<Rigidbody2D>();

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // When help has not been shown (0), or the tutorial has already loaded this wagon, nothing is
        // loaded here, so the train is not paused from this path.
        if (PlayerPrefs.GetInt(GameEnums.helpShowed) == 0 || created > 0)
        {
        }
        else
        {
            FillupGoods();
        }
    }

    public void FillupGoods()
    {
        CrateGood(true);
        // From() makes the move start at local y 20 and end at the current position over 2
        // seconds, after a 1-second delay.
        transform.DOLocalMoveY(20, 2).From().SetDelay(1).OnComplete(() => ActivateGoods());
        if (TrainController.player)
        {
            TrainController.player.Pause();
        }
    }

    void CrateGood(bool deactiveFirst)
    {
        // From a save point nothing is spawned here, because Boggie spawns the goods itself.
        if (GameManager.startFromSavePoint)
        {
        }
        else
        {
            created++;
            // created counts spawns across calls, and the check runs once the count reaches
            // totalGoods.
            if (created>=totalGoods)
            {
                CancelInvoke("CrateGood");
            }
            GameObject good = Instantiate(LevelHandler.Instance.goodsTypes[LevelSelectionHandler.currentLevel],transform);
            good.transform.position = transform.position;
            goodsList.Add(good.GetComponent<Rigidbody2D>());
            if (deactiveFirst)
            {
                // Stays kinematic until ActivateGoods, so it rides the sliding tween instead of
                // falling.
                good.GetComponent<Rigidbody2D>().isKinematic = true;
            }
        }
        Follow.Instance.posDamp.x = -3;
    }

    void ActivateGoods()
    {
        foreach (Rigidbody2D goods in goodsList)
        {
            goods.isKinematic = false;
        }
        Invoke("StartGameNow",1f);
    }
    void StartGameNow()
    {
        TrainController.player.PauseExit();
        FindObjectOfType<Follow>()._rotationDamp = new Vector3(15f, 34, 0);
        Follow.Instance.posDamp.x = -2;
        Follow.Instance.posDamp.z = -9.5f;
    }

    void Update()
    {
        RaycastHit2D hit = Physics2D.Raycast(transform.position,-transform.up,10f);
        if (hit.collider!=null)
        {

        }
    }
}
