/*
 * Holds a rail light that starts disabled. TogglePosition swaps its local x between two fixed
 * offsets, and the call in Awake sets the -1.399 one.
 */
using UnityEngine;

public class RailLights : MonoBehaviour
{
	public Light railLight;
	
	void Awake()
	{
		railLight.enabled = false;
		TogglePosition();
	}
	
	void Start()
	{
		
	}
	
	void Update()
	{
		
	}
	
	public void SetLightActive(bool active)
	{
		railLight.enabled = active;
	}
	
	bool isLeft;
	public void TogglePosition()
	{
		isLeft = !isLeft;
		
		Vector3 tempVector = railLight.transform.localPosition;
		tempVector.x = isLeft ? -1.399f : 0.436f;
		railLight.transform.localPosition = tempVector;
	}
}
