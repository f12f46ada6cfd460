/*
 * Holds shared per-frame input state and small transform and layout helpers. Update must run once
 * per frame before anything reads the mouse fields; it also clears DisableInput, which
 * TestGUIDisable can set afterward in the same frame when a held press is over a GUI rect.
 */
using UnityEngine;
using System;

public class Util 
{
	public static bool MouseDown 				= false;
	public static bool MouseHeld 				= false;
	
	public static Vector3 PreviousMousePosition 		= Vector3.zero;
	public static Vector3 PreviousMousePositionGround 	= Vector3.zero;
	
	public static Vector3 MousePostion 		= Vector3.zero;
	public static Vector3 MousePostionGround 	= Vector3.zero;
	public static Vector3 MousePostionInverse 	= Vector3.zero;
	
	public static Vector3 StartGround			= Vector3.zero;
	public static Vector3 EndGround				= Vector3.zero;
	
	public static bool DisableInput = false;
	public static void Update()
	{
		DisableInput = false;
		
		MouseHeld	= Input.GetMouseButton( 0 );
		MouseDown 	= Input.GetMouseButtonDown( 0 );
		
		PreviousMousePosition	= MousePostion;
		MousePostion 			= Input.mousePosition;
		MousePostionInverse 	= MousePostion;
		// Flips y to GUI coordinates, which start at the top of the screen, so TestGUIDisable can
		// test it against GUI rects.
		MousePostionInverse.y	= Screen.height - MousePostionInverse.y;
		
		// On the frame of a press the previous position equals the current one, so a drag's first
		// delta is zero rather than a jump from the last release.
		if( MouseDown )
		{
			PreviousMousePosition = MousePostion;
		}
		 
		PreviousMousePositionGround 	= MousePostionGround;
		MousePostionGround	 			= GetScreenGround(Input.mousePosition);
		
		if( MouseDown )
		{
			PreviousMousePositionGround = MousePostionGround;
		}
		
		// Ground points under the bottom-left and top-right screen corners.
		StartGround	= GetScreenGround(new Vector3(				0, 			 0, 0));
		EndGround	= GetScreenGround(new Vector3(	Screen.width, Screen.height, 0));
	}
	
	public static float Scale( float _f )
	{
		// Example: on a 1080 x 1920 screen, Scale(0.1) gives 108.
		return Mathf.Min(Screen.width,Screen.height)*_f;
	}
	
	public static Rect ScaleRect(Rect _r, float _s )
	{
		// Resizes about the centre by factor _s: a 100-wide rect at x 0 with _s 0.8 gets deltaX
		// 20, moves to x 10 and ends 80 wide.
		_s = 1 - _s ;
		float deltaX = _s * _r.width;
		float deltaY = _s * _r.height;
									    
		_r.x += deltaX * 0.5f;
		
		_r.width -= deltaX;
		
		_r.y += deltaY * 0.5f;
		
		_r.height -= deltaY;
		
		
		
		return _r;
	}
	
	public static void TestGUIDisable( Rect rect )
	{
		if(	MouseHeld && rect.Contains(MousePostionInverse) )
		{
			DisableInput = true; 
		}
	}
	
	static Vector3 GetScreenGround( Vector3 _ScreenPoint )
	{
		Ray ray = Camera.main.ScreenPointToRay(_ScreenPoint);
		Plane plane = new Plane(Vector3.up, Vector3.zero);

		float distanceOut	= 0;
		
		// Intersects with the y = 0 ground plane; the bool result is not checked, so whatever
		// distance Raycast writes is used as is.
		plane.Raycast(ray, out distanceOut);
		
		return ray.GetPoint( distanceOut );
	}
	
	public static void RoundXZ( ref Vector3 _vec )
	{
		_vec.x = Mathf.RoundToInt( _vec.x );
		_vec.z = Mathf.RoundToInt( _vec.z );
	}
	
	public static void SetXZPosition( GameObject _gameObject, float x, float z )
	{
	 	Vector3 pos = new Vector3( x, _gameObject.transform.position.y, z );
		_gameObject.transform.position = pos;
		
	}
	
	public static void SetYPosition( GameObject _gameObject, float y )
	{
	 	Vector3 pos = _gameObject.transform.position;
		pos.y = y;
		_gameObject.transform.position = pos;
	}
	
	public static void SetXPosition( GameObject _gameObject, float x )
	{
	 	Vector3 pos = _gameObject.transform.position;
		pos.x = x;
		_gameObject.transform.position = pos;
	}
	
	public static void SetFacingDirection(GameObject _go, int _direction)
	{
		Transform _transform = _go.transform;

		// 1 faces +z; any other value faces -z.
		if (_direction == 1)
		{
			_transform.LookAt(_transform.position + Vector3.forward, Vector3.up);
		}
		else
		{
			_transform.LookAt(_transform.position + Vector3.back, Vector3.up);
		}
	}
}
