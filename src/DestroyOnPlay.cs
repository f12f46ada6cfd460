/*
 * Removes its own GameObject as soon as the object wakes in a running scene.
 */
using UnityEngine;

public class DestroyOnPlay : MonoBehaviour 
{
	void Awake()
	{
		Destroy(gameObject);
	}
}
