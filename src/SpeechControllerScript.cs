/*
 * Picks speech lines for monsters under shared cooldowns. Static timers start at 0 and count down
 * in Update. Each gated method returns a random line and restarts its timer once it has reached
 * zero, and returns null meanwhile. Start copies the inspector clip lists into static lists
 * reachable without an instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpeechControllerScript : MonoBehaviour
{
    /// <summary>
    /// These are static, so every instance's Update counts them down and all callers share them.
    /// </summary>
    static float _tauntTimer;
    static float _mockeryTimer;
    static float _lastCryTimer;
    static string txt;

    static readonly string[] MockeryTexts =
        {"LOL!", "ROFL!", "Bye Bye!", "GG!", "Facepalm!", "AH-HA-HA!", "FATALITY", "GOD I LOVE MY JOB",
            "ORKS WINS!", "BEST DAY OF MY LIFE", "Loooser!", "Next Time!"
        };

    /// <summary>
    /// The repeated line makes it the pick 2 times in 5.
    /// </summary>
    static readonly string[] MonsterTaunts =
        {"YOU SHALL NOT PASS", "Come on!", "Stay away!", "YOU SHALL NOT PASS", "I WILL SMASH YOU"};

    static readonly string[] MonsterPainSpeeches = {"Ouch!", "NOT MY DAY!", "AH!", "CHEETER!", "NOOO!"};
    static float _tauntTimout = 20f;
    static float _mockeryTimout = 10f;
    static float _lastCryTimout = 10f;

    public List<AudioClip> HeroLastCries;
    public List<AudioClip> OrkLastCries;
    /// <summary>
    /// Each Start refills the static lists with its own clips.
    /// </summary>
    public static List<AudioClip> HeroLastCriesStatic = new List<AudioClip>();
    public static List<AudioClip> OrkLastCriesStatic = new List<AudioClip>();

    void Start()
    {
        HeroLastCriesStatic.Clear();
        OrkLastCriesStatic.Clear();
        for (int i = 0; i < HeroLastCries.Count; i++)
        {
            HeroLastCriesStatic.Add(HeroLastCries[i]);
        }

        for (int i = 0; i < OrkLastCries.Count; i++)
        {
            OrkLastCriesStatic.Add(OrkLastCries[i]);
        }
    }

    void Update()
    {
        if (_tauntTimer > 0)
        {
            _tauntTimer -= Time.deltaTime;
        }

        if (_mockeryTimer > 0)
        {
            _mockeryTimer -= Time.deltaTime;
        }

        if (_lastCryTimer > 0)
        {
            _lastCryTimer -= Time.deltaTime;
        }
    }

    public static string MonsterMockery()
    {
        // The timers start at 0, so the first call returns a line at once.
        if (_mockeryTimer <= 0)
        {
            txt = MockeryTexts[Random.Range(0, MockeryTexts.Length)];
            _mockeryTimer = _mockeryTimout;
            return txt;
        }
        return null;
    }

    /// <summary>
    /// Always returns a line and restarts the mockery cooldown, so MonsterMockery returns null for
    /// the next 10 seconds.
    /// </summary>
    public static string KillerMockery()
    {
        txt = MockeryTexts[Random.Range(0, MockeryTexts.Length)];
        _mockeryTimer = _mockeryTimout;
        return txt;
    }

    public static string MonsterTaunt()
    {
        if (_tauntTimer <= 0)
        {
            txt = MonsterTaunts[Random.Range(0, MonsterTaunts.Length)];
            _tauntTimer = _tauntTimout;
            return txt;
        }
        return null;
    }

    public static string MonsterLastCry()
    {
        if (_lastCryTimer <= 0)
        {
            // Its own 10-second cooldown is separate from the mockery one.
            txt = MonsterPainSpeeches[Random.Range(0, MonsterPainSpeeches.Length)];
            _lastCryTimer = _lastCryTimout;
            return txt;
        }
        return null;
    }
}
