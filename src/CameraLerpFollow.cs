/*
 * Eases the camera toward a point offset from MyTarget each frame, changing only x and z. SetPause
 * parks or restores the rig and suspends following, while the check that kills a player left
 * behind keeps running every frame.
 */
using UnityEngine;

public class CameraLerpFollow : MonoBehaviour {
	public GameObject MyTarget;
	
	float FollowSpeed 				= 5;
	float XSlideRatio 				= 0.5f;
	bool isPause					= false;
	
	public void SetPause( bool _new )
	{
		isPause = _new;
		
		if( isPause )
		{
			transform.position = new Vector3( -1, 0, -100);
			Camera.main.orthographicSize = 4.0f;
		}
		else
		{
			transform.position = new Vector3( -1, 0, 3);
			Camera.main.orthographicSize = 5.0f;
		}
		
	}
	private void Update ()
	{
		if( ! isPause){
			Vector3 currentPos 	= transform.position;
			Vector3 targetPos 	= MyTarget.transform.position;
			
			Vector3 newCameraPosition = currentPos;
			
			// Keeps the goal at most 3 units behind the camera, so the camera never eases backward
			// further than that in one stretch.
			if( targetPos.z < currentPos.z - 3f )
			{
				targetPos.z = currentPos.z - 3f;
			}
			
			if( MainGame.Instance.player.StartedToMove && ! MainGame.Instance.player.dead)
			{
				targetPos.z += 6 * Time.deltaTime;
			}
			
			targetPos.x -= 2;
			targetPos.z += 3;
			
			// Example: target x 10 becomes 8 after the offset, clamps to 5, and the goal is 5 *
			// XSlideRatio = 2.5.
			float xClamped = Mathf.Clamp(targetPos.x, - 7, 5);
			
			// The blend factor is deltaTime * 5, about 0.08 at 60 fps, so each frame covers
			// roughly 8% of the remaining gap.
			float NewZ 	= Mathf.Lerp(currentPos.z, targetPos.z, Time.deltaTime * FollowSpeed );
			float NewX 	= Mathf.Lerp(currentPos.x, xClamped * XSlideRatio, Time.deltaTime * FollowSpeed );
			
			newCameraPosition.x = NewX;
			newCameraPosition.y = currentPos.y;
			newCameraPosition.z = NewZ;
			
			transform.position  = newCameraPosition;
		}
		
		if( MyTarget.transform.position.z < transform.position.z - 10f )
		{
			MainGame.Instance.player.SetDead( DEAD.EAGLE );
		}
	}

	public void Reset()
	{
		transform.position = new Vector3( -1, 0, 3);
	}
}
