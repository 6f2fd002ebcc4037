/*
 * Pushes a wagon along its own right axis every physics step unless the player's train is paused,
 * and counts the goods it carries. When the game starts from a save point, it spawns the level's
 * goods into itself and adds their bodies to GoodsCreator's list.
 */
using UnityEngine;

public class Boggie : MonoBehaviour
{
    [SerializeField] Transform point1,
        point2;
    Goods[] _goods;
    Rigidbody2D rb;
    TrainController _train;

    void Awake()
    {
        _train = TrainController.player;
        rb = GetComponent<Rigidbody2D>();
    }

    void Start () 
    {
        AddDefaultGoods();
    }

    /// <summary>
    /// Goods 0 and 2 go to point1 and all others to point2, so four goods put 0 and 2 on point1 and
    /// 1 and 3 on point2.
    /// </summary>
    void AddDefaultGoods()
    {
        if (GameManager.startFromSavePoint)
        {
            for (int i=0;i< LevelHandler.Instance.GetGoodsCount();i++)
            {
                GameObject good = Instantiate(LevelHandler.Instance.goodsTypes[LevelSelectionHandler.currentLevel], transform);
                if (i == 0 || i == 2 )
                {
                    good.transform.position = point1.position;
                }
                else
                {
                    good.transform.position = point2.position;
                }
                GoodsCreator.Instance.goodsList.Add(good.GetComponent<Rigidbody2D>());
            }
        }
    }

    void configGoods()
    {
        _goods = GetComponentsInChildren<Goods>();
    }

    public int TotalGoods()
    {
        configGoods();
        return _goods.Length;
    }

    /// <summary>
    /// Counts over the array last filled by TotalGoods, so TotalGoods must run first.
    /// </summary>
    public int TotalStayed()
    {
        int tempValue = 0;

        foreach (Goods item in _goods)
        {
            if (item.isStay)
            {
                tempValue++;
            }
        }
        return tempValue;
    }

    void FixedUpdate()
    {
        if (_train._paused)
        {
            return;
        }
        // With forwardMul at 1, the push is 4000 along transform.right on each fixed step.
        rb.transform.GetComponent<Rigidbody2D>().AddForce(transform.right * (_train.forwardMul * 4000));
    }
}
