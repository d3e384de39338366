using System;
using Assets.Scripts.Extentions;
using UnityEngine;

/// <summary>
/// A TNT box on the level that blows up when the hero dashes into it.
/// </summary>
public class TntScript : MonoBehaviour
{
    public static event Action<TntScript> Destroyed;

    [SerializeField] private int _ashesAmount = 5;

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
            AshesPull.Spawn(_ashesAmount, transform.position);
            Destroyed.SafeInvoke(this);
            Destroy(gameObject);
        }
    }
}
