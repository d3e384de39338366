/*
 * Plays one clip at a time through a single AudioSource, each call replacing the current clip: the
 * menu track at start and at a reset, a looping round track chosen from the points, and a
 * game-over clip that plays once.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The music: the menu track outside rounds, a round track that changes every _pointsPerTrack
/// points, and the game-over track.
/// </summary>
public class MusicScript : MonoBehaviour
{
    [SerializeField] private AudioSource _audioSource;
    [SerializeField] private AudioClip _menuMusic;
    [SerializeField] private List<AudioClip> _roundMusic;
    [SerializeField] private int _pointsPerTrack = 50;
    [SerializeField] private AudioClip _gameOverMusic;

    public static MusicScript Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        Play(_menuMusic, true);
    }

    public void DistUpdate(int points)
    {
        // With 50 points per track, 120 points picks index 2; the Min holds the index at the last
        // track, so 500 points with three tracks still picks index 2.
        var track = _roundMusic[Mathf.Min(points / _pointsPerTrack, _roundMusic.Count - 1)];
        // Only a changed track restarts playback, so repeated calls do not start the same clip
        // over.
        if (_audioSource.clip != track)
        {
            Play(track, true);
        }
    }

    public void GameStart()
    {
        Play(_roundMusic[0], true);
    }

    public void GameOver()
    {
        Play(_gameOverMusic, false);
    }

    public void GameReset()
    {
        Play(_menuMusic, true);
    }

    private void Play(AudioClip clip, bool loop)
    {
        _audioSource.clip = clip;
        _audioSource.loop = loop;
        _audioSource.Play();
    }
}
