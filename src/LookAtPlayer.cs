using UnityEngine;

/// <summary>
/// A sheep: it turns to face the player and bleats once when the player comes near.
/// </summary>
public class LookAtPlayer : MonoBehaviour
{
	public float bahhDistance = 2f;
	
	bool bahhed = false;
	
	/// <summary>
	/// Readies a sheep that the pool hands out, so a reused one bleats again.
	/// </summary>
	public LookAtPlayer Spawn()
	{
		bahhed = false;
		return this;
	}
	
	public void MyUpdate()
	{
		Vector3 playerPosition = MainGame.GetPlayerPosition();
		playerPosition.y = transform.position.y;
		
		transform.LookAt(playerPosition, Vector3.up);
		
		if(!bahhed && (playerPosition - transform.position).sqrMagnitude < bahhDistance * bahhDistance)
		{
			bahhed = true;
			SoundManager.Instance.SheepBahh(transform.position);
		}
	}
}
