/*
 * Shows a title at x 0 at once, and on Hide slides it toward +x at 15 units per second until it is
 * more than 21 units out, about 1.4 seconds from x 0.
 */
using UnityEngine;

public class TitleScript : MonoBehaviour 
{
	private bool isShowing = false;
	private bool doneAnimation = false;
	
	private float currentX = 0;
	
	public void Show()
	{
		isShowing		= true;
		doneAnimation	= true;
		
		currentX = 0;
		
		Util.SetXPosition(gameObject, currentX );
	}
	
	public void Hide()
	{
		isShowing 		= false;
		
		doneAnimation 	= false;
	}
	
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!isShowing && !doneAnimation)
		{
			
			Util.SetXPosition(gameObject, currentX += Time.deltaTime * 15 );
			
			if(Mathf.Abs(currentX) > 21)
			{
				doneAnimation = true;
			}
		}
	}
}
