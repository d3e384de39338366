/*
 * Pre-builds 50 BloodScript copies in Start, parented under this object, in a static ring shared
 * by every instance and by the static BloodSpawn. Each call moves count + 1 copies onto the same
 * point, activates them and calls Shot.
 */
using System.Collections.Generic;
using Assets.Scripts.Game;
using UnityEngine;
using UnityEngine.Rendering;

public class BloodBlockPull : MonoBehaviour
{
    static List<BloodScript> BloodsCubeList = new List<BloodScript>();
    static int _curBloodNum;

    [SerializeField] private BloodScript BloodCube;

    void Start()
    {
            // Cubes of a pool from an unloaded scene are dropped, and the ring starts over.
            BloodsCubeList.RemoveAll(c => c == null);
            _curBloodNum = 0;
            for (int i = 0; i < 50; i++)
            {
                BloodsCubeList.Add(Instantiate(BloodCube, BloodCube.transform.position, Quaternion.identity));
                BloodsCubeList[BloodsCubeList.Count - 1].gameObject.transform.parent = gameObject.transform;
            }
    }

    void Update()
    {
      
    }

    public static void BloodSpawn(int count, Vector3 pos)
    {
        {
            for (int i = 0; i <= count; i++)
            {
                _curBloodNum++;
                // The position is set before activation, so the copy is first enabled exactly at
                // pos, with no offset.
                BloodsCubeList[_curBloodNum].transform.position = pos;
                BloodsCubeList[_curBloodNum].gameObject.SetActive(true);
                BloodsCubeList[_curBloodNum].Shot();
                // After the last slot the index returns to 0, so the list is cycled over and over.
                if (_curBloodNum == BloodsCubeList.Count - 1)
                {
                    _curBloodNum = 0;
                }
            }
        }
    }
}
