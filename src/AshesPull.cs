/*
 * Keeps a static ring of BloodScript copies, built in Start from the Object prefab and parented
 * here; the static Spawn reuses them in turn, so Start must run first. Each reuse activates a
 * copy, scatters it near the point and calls Shot.
 */
using System.Collections.Generic;
using UnityEngine;

public class AshesPull : MonoBehaviour
{
    static List<BloodScript> ObjectList = new List<BloodScript>();
    static int _curObjNum;
    [SerializeField] private BloodScript Object;
    [SerializeField] private int _pullSize;

    static Vector3 _v3x = new Vector3(1, 0, 0);
    static Vector3 _v3y = new Vector3(0, 1, 0);
    static Vector3 _v3z = new Vector3(0, 0, 1);

    void Start()
    {
        // Items of a pool from an unloaded scene are dropped, and the ring starts over.
        ObjectList.RemoveAll(o => o == null);
        _curObjNum = 0;
        for (int i = 0; i < _pullSize; i++)
        {
            ObjectList.Add(Instantiate(Object, Object.transform.position, Quaternion.identity));
            ObjectList[ObjectList.Count - 1].gameObject.transform.parent = gameObject.transform;
        }
    }

    public static void Spawn(int count, Vector3 pos)
    {
        // The bound is inclusive, so Spawn(3, p) reuses four copies.
        for (int i = 0; i <= count; i++)
        {
            _curObjNum++;
            ObjectList[_curObjNum].gameObject.SetActive(true);
            // Offsets are up to 0.9 units on x and y; z stays at pos.z.
            ObjectList[_curObjNum].transform.position = pos + _v3x * Random.Range(-0.9f, 0.9f) + _v3y * Random.Range(-0.9f, 0.9f);
            ObjectList[_curObjNum].Shot();
            if (_curObjNum == ObjectList.Count - 1)
            {
                _curObjNum = 0;
            }
        }
    }
}
