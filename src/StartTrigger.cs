/*
 * While any collider stays inside, each physics step may stop the first-session tutorial once the
 * game has started, and a layer-16 collider starts the game when TowerJump is set.
 */
using UnityEngine;
using Assets.Scripts.Services;

public class StartTrigger : MonoBehaviour
{
    public GameController GameController;


    void Start()
    {
        
    }

    void Update()
    {
    
    }

    void OnTriggerStay2D(Collider2D myTrigger)
    {
        if (GameSettings.GameSessionsAmount == 0 && GameController.IsTutorial && GameController.isGameStarted)
        {
            GameController.StopTutorial();
        }

        if (myTrigger.gameObject.layer == 16 && GameController.TowerJump)
        {

            GameController.isGameStarted = true;
        }
    }
}
