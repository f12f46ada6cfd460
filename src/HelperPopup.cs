using UnityEngine;

/// <summary>
/// The tutorial's hints: a tap hint and a swipe hint for one direction, drawn from MainGame.OnGUI while
/// they are shown.
/// </summary>
public class HelperPopup : MonoBehaviour
{
	public Texture2D textureTap;
	public Texture2D textureSwipeLeft;
	public Texture2D textureSwipeRight;
	
	bool showTap = false;
	bool showSwipe = false;
	bool swipeRight = false;
	
	public void ShowTap()
	{
		showTap = true;
	}
	
	public void HideTap()
	{
		showTap = false;
	}
	
	public void ShowSwipe(bool right)
	{
		showSwipe = true;
		swipeRight = right;
	}
	
	public void HideSwipe()
	{
		showSwipe = false;
	}
	
	public void MyOnGUI()
	{
		float size = Util.Scale(0.3f);
		
		// Centered, below the middle of the screen, over the player.
		Rect rect = new Rect(Screen.width/2.0f - size/2.0f, Screen.height*0.6f, size, size);
		
		GUI.color = Color.white;
		if(showTap)
		{
			GUI.DrawTexture(rect, textureTap);
		}
		if(showSwipe)
		{
			GUI.DrawTexture(rect, swipeRight ? textureSwipeRight : textureSwipeLeft);
		}
	}
}
