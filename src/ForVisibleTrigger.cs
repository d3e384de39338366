/*
 * While a collider on layer 16 overlaps this 2D trigger, LevelController.DistDelta is multiplied
 * by 1.5, and it is divided by 1.5 again when that collider leaves.
 */
using UnityEngine;

public class ForVisibleTrigger : MonoBehaviour {

    void OnTriggerEnter2D(Collider2D myTrigger)
    {
        if (myTrigger.gameObject.layer == 16)
            Assets.Scripts.Extentions.MonoSingleton<LevelController>.Instance.DistDelta *= 1.5f;  
    }

    void OnTriggerExit2D(Collider2D myTrigger)
    {
        if (myTrigger.gameObject.layer == 16)
            Assets.Scripts.Extentions.MonoSingleton<LevelController>.Instance.DistDelta /= 1.5f;
    }
}
