/*
 * Component whose Start and Update hooks hold no code, so it adds no behavior.
 */
using UnityEngine;

public class TeamUpgradeItem : MonoBehaviour
{
	

	
	private void Start ()
	{

	}
	
	private void Update ()
	{
	
	}
}
