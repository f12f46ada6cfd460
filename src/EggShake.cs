/*
 * Jitters the object's local position by up to 0.1 on each axis while shaking, picking a new
 * offset every second frame; StartShake and EndShake both snap it back to the local origin.
 */
using UnityEngine;

public class EggShake : MonoBehaviour
{
	private bool isShaking 	= false;

	private int skipCounter = 0;

	public void StartShake()
	{
		skipCounter 				= 1;
		transform.localPosition 	= Vector3.zero;
		isShaking 					= true;
	}
	
	public void EndShake()
	{
		transform.localPosition 	= Vector3.zero;
		isShaking = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(isShaking)
		{
			if(-- skipCounter < 0 )
			{
				transform.localPosition = new Vector3(randF(), randF(), randF());
				skipCounter = 1;
			}
		}
	}
	
	float randF()
	{
		return Random.Range(-0.1f,0.1f);
	}
}
