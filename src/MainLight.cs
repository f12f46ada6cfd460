using UnityEngine;

/// <summary>
/// The scene's light. Init puts it back at the offset from the camera pivot that it had when the scene
/// loaded; it is called right after the camera jumps.
/// </summary>
public class MainLight : MonoBehaviour
{
	public GameObject cameraPivot;
	
	Vector3 offset;
	bool hasOffset = false;
	
	public void Init()
	{
		// The first call comes from MainGame.Awake, before anything has moved, so it takes the scene's
		// offset.
		if(!hasOffset)
		{
			offset = transform.position - cameraPivot.transform.position;
			hasOffset = true;
		}
		transform.position = cameraPivot.transform.position + offset;
	}
}
