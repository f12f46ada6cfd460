/*
 * Bobs an item down and back up when StartAnimation is called, tracks its per-frame x movement in
 * deltaX, and for spinning items turns it about the vertical axis except while a bob is running.
 */
using UnityEngine;

public class ItemInteraction : MonoBehaviour
{
	[HideInInspector]
	public float archDip;
	[HideInInspector]
	public bool animationDone;

	private float startY;
	private float animTime;
	private float previousAnimTime;

	public float dipAmount;

	public bool sticky;
	public bool spins;

	private float lastX;
	[HideInInspector]
	public float deltaX;

	private bool spinning;

	private void Awake()
	{
		deltaX	= 0;
		lastX	= transform.position.x;

		animationDone 	= true;
		// The rest height is captured only once, here; every bob frame rewrites y from it.
		startY 			= gameObject.transform.position.y;
		animTime 		= 0;
		archDip 		= 0;

		if(spins)
		{
			StartSpinning();
			transform.RotateAround(transform.position, Vector3.up, Random.Range(0f, 360f));
		}
	}

	public ItemInteraction StartAnimation()
	{
		deltaX = 0;
		lastX = transform.position.x;

		animationDone 	= false;
		animTime 		= 0;
		archDip 		= 0;

		if(spins)
		{
			spinning = false;
		}

		return this;
	}

	public void Stop()
	{
		if(spins)
		{
			StartSpinning();
		}
	}

	private void StartSpinning()
	{
		spinning = true;
		// Speed is startingSpinSpeed plus up to 10 degrees per second either way, with a random
		// sign.
		spinsSpeed = startingSpinSpeed + Random.Range(-10f, 10f);
		if(Random.Range(0,2) == 0)
		{
			spinsSpeed = -spinsSpeed;
		}
	}

	// Update is called once per frame
	void Update()
	{
		deltaX 	= transform.position.x - lastX;
		lastX 	= transform.position.x;

		previousAnimTime = animTime;

		if( ! animationDone )
		{
			// animTime climbs 3 per second, so a bob lasts about a third of a second.
			animTime += Time.deltaTime * 3f;

			if(animTime >= 1)
			{
				animTime 		= 0;
				animationDone 	= true;
			}
		}

		// The reset to 0 at the end also differs from the previous value, so the final frame puts
		// y back at startY.
		if(previousAnimTime != animTime)
		{
			// Example: dipAmount 0.2 at animTime 0.5 gives sin(π/2) * -0.2 = -0.2, the lowest
			// point of the bob.
			archDip = Mathf.Sin (animTime * Mathf.PI ) * -dipAmount;

			Vector3 itemPosition = transform.position;
			itemPosition.y = startY + archDip;
			transform.position = itemPosition;
		}

		if(spinning)
		{
			transform.RotateAround(transform.position, Vector3.up, spinsSpeed * Time.deltaTime );
		}
	}
	
	public float startingSpinSpeed;
	private float spinsSpeed;
}
