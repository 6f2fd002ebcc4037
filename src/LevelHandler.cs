/*
 * Activates only the level object picked by the selected level index and hides the rest. It hides
 * the finish effects until completion and gives the goods count configured for that level.
 */
using UnityEngine;
using UnityEngine.ParticleSystemJobs;
using UnityEngine.SceneManagement;

public class LevelHandler : MonoBehaviour
{
    [SerializeField]
    GameObject[] allLevels;
    [SerializeField]
    public GameObject[] goodsTypes;
    [SerializeField]
    int[] GoodsPerBoggie;
    [SerializeField]
    bool isTesting;
    [SerializeField]
    int testingLevel;
    public static GameObject finisheffects;

    public static LevelHandler Instance;

    private void Awake()
    {
        Instance = this;
        if (isTesting)
        {
            // testingLevel is 1-based: testingLevel 3 selects index 2.
            LevelSelectionHandler.currentLevel = testingLevel - 1;
        }
        foreach (var level in allLevels)
        {
            level.SetActive(false);
        }
        allLevels[LevelSelectionHandler.currentLevel].SetActive(true);
        // GameObject.Find only returns active objects, so FinishEffects must start active in the
        // scene.
        finisheffects = GameObject.Find("FinishEffects");
        finisheffects.SetActive(false);
    }

    public int GetGoodsCount()
    {
        // GoodsPerBoggie is indexed like allLevels, one entry per level.
        return GoodsPerBoggie[LevelSelectionHandler.currentLevel];
    }

    void Update()
    {

    }
}
