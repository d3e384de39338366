/*
 * Holds boulder fragment copies in a static list and index that outlive this object. Start only
 * appends 50 more copies parented here, and Spawn moves count + 1 of them to the point, activates
 * them and calls Shot.
 */
using System.Collections.Generic;
using Assets.Scripts.Game;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// The same 50-slot ring pool as BloodBlockPull, used for boulder fragments.
/// </summary>
public class BoulderPartsPullScript : MonoBehaviour
{
    static List<BloodScript> BoulderPartList = new List<BloodScript>();
    static int _curPartNum;

    [SerializeField] private BloodScript BoulderPart;

    void Start()
    {
        
            for (int i = 0; i < 50; i++)
            {
                BoulderPartList.Add(Instantiate(BoulderPart, BoulderPart.transform.position, Quaternion.identity));
                BoulderPartList[i].gameObject.transform.parent = gameObject.transform;
            }
    }

    void Update()
    {
      
    }

    public static void Spawn(int count, Vector3 pos)
    {
        {
            // The bound is inclusive, so Spawn(0, p) still uses one fragment.
            for (int i = 0; i <= count; i++)
            {
                _curPartNum++;
                BoulderPartList[_curPartNum].transform.position = pos;
                BoulderPartList[_curPartNum].gameObject.SetActive(true);
                BoulderPartList[_curPartNum].Shot();
                // Wrapping at Count − 1 cycles over the whole list, including copies appended by
                // earlier instances.
                if (_curPartNum == BoulderPartList.Count - 1)
                {
                    _curPartNum = 0;
                }
            }
        }
    }
}
