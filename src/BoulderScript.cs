using System;
using Assets.Scripts.Extentions;
using UnityEngine;

/// <summary>
/// A volcano stone block that shatters into boulder parts when the hero dashes into it.
/// </summary>
public class BoulderScript : MonoBehaviour
{
    public static event Action<BoulderScript> Destroyed;

    [SerializeField] private int _partsAmount = 5;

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
            BoulderPartsPullScript.Spawn(_partsAmount, transform.position);
            Destroyed.SafeInvoke(this);
            Destroy(gameObject);
        }
    }
}
