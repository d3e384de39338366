/*
 * Component whose Start and Update are empty, so it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillsWindow : MonoBehaviour
{
	void Start () 
	{
		
	}
	
	void Update () 
	{
		
	}
}
