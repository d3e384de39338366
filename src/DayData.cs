/*
 * Holds one world's ordered list of day parts, which DayNightController selects by world index.
 */
using Assets.Scripts.Enviroment;
using UnityEngine;

public class DayData : MonoBehaviour
{
    [SerializeField]
    private DayPartDescription[] _dayPartDescriptions;

    public DayPartDescription[] DayPartDescriptions
    {
        get
        {
            return this._dayPartDescriptions;
        }
    }
}
