/*
 * Gives the menu's start button a call that asks the shared UI handler for page 4.
 */
using UnityEngine;

public class Menu : MonoBehaviour
{
    private void Awake()
    {
        
    }

    public void StartGame()
    {
        UIHandlerBase.Instance.ShowPage(4,1.0f);
    }

    void Update()
    {
        
    }
}
