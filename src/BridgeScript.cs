using System;
using Assets.Scripts.Extentions;
using UnityEngine;

/// <summary>
/// A bridge on the level that breaks when the hero dashes into it.
/// </summary>
public class BridgeScript : MonoBehaviour
{
    public static event Action<BridgeScript> Destroyed;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        Hit(collision.gameObject);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        Hit(other.gameObject);
    }

    private void Hit(GameObject other)
    {
        var hero = other.GetComponent<CharacterController>();
        if (hero != null && hero.IsDashing)
        {
            Destroyed.SafeInvoke(this);
            Destroy(gameObject);
        }
    }
}
