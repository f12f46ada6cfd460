/*
 * Shifts its object to x 1000, z 0 on wake, keeping its height.
 */
using UnityEngine;

public class MoveSomewhereOnPlay : MonoBehaviour 
{
	void Awake()
	{
		Util.SetXZPosition(gameObject, 1000, 0);
	}
}
