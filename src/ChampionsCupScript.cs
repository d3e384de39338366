/*
 * Destroys its own object in the first physics step in which the assigned character is missing or
 * destroyed.
 */
using UnityEngine;

public class ChampionsCupScript : MonoBehaviour
{

    public CharacterController Player;

    void Start()
    {
        
    }

    void FixedUpdate()
    {
        if (!Player)
        {
            Destroy(gameObject);
        }
    }
}
