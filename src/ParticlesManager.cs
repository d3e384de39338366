/*
 * Switches every listed particle object on when GameStart is called and off when GameController
 * raises Reset.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's round particles: on while a round runs, off again at a reset.
/// </summary>
public class ParticlesManager : MonoBehaviour
{
    [SerializeField] private List<ParticleSystem> _roundParticles;

    public static ParticlesManager Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
        GameController.Reset += GameControllerOnReset;
    }

    private void OnDestroy()
    {
        // Leaving the static Reset event here stops it from calling into a destroyed manager.
        GameController.Reset -= GameControllerOnReset;
    }

    public void GameStart()
    {
        SetParticlesActive(true);
    }

    private void GameControllerOnReset()
    {
        SetParticlesActive(false);
    }

    private void SetParticlesActive(bool isActive)
    {
        foreach (var particles in _roundParticles)
        {
            particles.gameObject.SetActive(isActive);
        }
    }
}
