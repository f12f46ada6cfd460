/*
 * Shared base for the game's screen states. StateMachine calls Enter once, then Update and OnGUI
 * every frame, then Exit when the state is left. Update moves stateTime from 0 to 1, and
 * subclasses use it as a fade or slide factor. The drawing helpers fill the screen, place square
 * buttons along the bottom edge and draw outlined text with Unity's immediate-mode GUI. The button
 * helpers return their rects so Update can hit-test them on the next frame.
 */
using UnityEngine;

public class BaseState
{	
	public static Texture2D WhitePixel = null;
	
	protected float stateTime=0f;
	
	
	protected float speed = 1f;
	
	/// <summary>
	/// StateMachine rebuilds this every frame with a 2-pixel overhang on each side. It starts
	/// empty.
	/// </summary>
	public static Rect FullScreenRect = new Rect(0, 0, 0,0);
	
	
	public Color lastColor = Color.white;
	
	
	
	public virtual void Enter()
	{
		stateTime = 0f;
	}
	
	public virtual void Update()
	{
		// The clamp stops stateTime at exactly 1, so states can test stateTime == 1f. With speed 3
		// it gets there after about a third of a second.
		stateTime = Mathf.Clamp01(stateTime +(Time.deltaTime * speed));
	}
	
	public virtual void OnGUI(){}
	
	public virtual void Exit(){}
	
	protected int CurrentRuby()
	{
		return MainGame.Instance.scoreSystem.Money;
	}
	
	protected  int CurrentRequiredRuby()
	{
		int unlockedCount = MainGame.Instance.playerCharacter.UnlockedCount();
		
		// The price steps up with the unlocked count: 3 unlocked gives 50, and 5 or more gives
		// 100.
		if(unlockedCount <=1) return 10;
		if(unlockedCount <=2) return 30;
		if(unlockedCount <=3) return 50;
		if(unlockedCount <=4) return 70;
		return 100;
	}
	
	protected bool HasEnoughRuby()
	{
		return CurrentRuby() >= CurrentRequiredRuby();
	}
	
	//Utilities
	public void DrawBackground(Color _C, float a)
	{
		// A fully transparent fill is skipped entirely.
		if(a==0)
		{
			return;
		}
		_C.a = a;
		GUI.color = _C;
		GUI.DrawTexture(FullScreenRect, MainGame.Instance.WhitePixel);
	}
	
	public void DrawSplashBackground(Color _C, float a, Texture2D t, float scale = 1f)
	{
		if(a==0)
		{
			return;
		}
		_C.a = a;
		GUI.color = _C;
		
		Rect backRect;
		
		float w = Screen.width;
		float h = Screen.height;
		
		float tW = t.width;
		float tH = t.height;
		
		float tRatio = (tH/tW);
		
		// Fits the whole texture inside the screen and keeps its aspect. For example, an 800x600
		// screen and a square texture pass 800 >= 600, so the rect is 600x600 and is then centered
		// at x 100, y 0.
		if(w * tRatio >= h)
		{
			backRect = new Rect(0,0, h/tRatio, h);
		}
		else
		{
			backRect = new Rect(0,0, w, w *tRatio);
		}
		
		backRect.x = w/2.0f - backRect.width/2.0f;
		backRect.y = h/2.0f - backRect.height/2.0f;
		
		

		GUI.DrawTexture(Util.ScaleRect(backRect, scale), t);
	}
	
	public Rect DrawBackButton(Texture2D _t, float _a =1f)
	{
		float width = Screen.width;
		float height = Screen.height;
		float buttonHeight = Util.Scale (0.18f);
		float margin = Util.Scale (0.02f);
		
		GUI.color = new Color(1,1,1,_a);
		
		// Buttons are squares of one scaled size in a row along the bottom edge, separated by the
		// scaled margin. This is the bottom-left slot; the left-middle slot is one step right of
		// it, and the right-middle slot is one step left of the forward button.
		Rect backRect = new Rect(margin,height - buttonHeight - margin, buttonHeight, buttonHeight);
		
		GUI.DrawTexture(backRect, _t);
		
		return backRect;
	}
	
	

	
	public Rect DrawLeftMiddleButton(Texture2D _t, float _a =1f)
	{
		float width = Screen.width;
		float height = Screen.height;
		float buttonHeight = Util.Scale (0.18f);
		float margin = Util.Scale (0.02f);
		
		GUI.color = new Color(1,1,1,_a);
		
		Rect backRect = new Rect(margin + buttonHeight +margin, height - buttonHeight - margin, buttonHeight, buttonHeight);
		
		GUI.DrawTexture(backRect, _t);
		
		return backRect;
	}
	
	public Rect DrawRightMiddleButton(Texture2D _t, float _a =1f)
	{
		float width = Screen.width;
		float height = Screen.height;
		float buttonHeight = Util.Scale (0.18f);
		float margin = Util.Scale (0.02f);
		
		GUI.color = new Color(1,1,1,_a);
		
		Rect backRect = new Rect(width - margin - buttonHeight - margin -buttonHeight -margin , height - buttonHeight - margin, buttonHeight, buttonHeight);
		
		GUI.DrawTexture(backRect, _t);
		
		return backRect;
	}
	
	public Rect DrawForwardButton(Texture2D _t, Color _c, float _a =1f)
	{
		float width = Screen.width;
		float height = Screen.height;
		float buttonHeight = Util.Scale (0.18f);
		float margin = Util.Scale (0.02f);
		
		_c.a = _a;
		GUI.color = _c;
		
		Rect backRect = new Rect(width - buttonHeight - margin, height - buttonHeight - margin, buttonHeight, buttonHeight);
		
		GUI.DrawTexture(backRect, _t);
		
		return backRect;
	}
	
	public static void DrawText(Rect _rect, string _str, Color _color, TextAnchor _textAnchor = TextAnchor.MiddleCenter, float _heightScale = 1f)
	{
		GUI.skin.label.alignment =  _textAnchor;
		
		// Font size follows the rect height. The alignment and size stay set on the shared label
		// style for any later labels.
		GUI.skin.label.fontSize = (int)(_rect.height*_heightScale);
		
		// Grows the rect by 50 pixels above and below without moving its center, so large glyphs
		// are not clipped.
		_rect.y-=50;
		_rect.height+=100;
		
		// Three black copies at offsets (+2,+2), (+1,+1) and (-1,-1) form an outline, then the
		// colored text is drawn at the original position.
		_rect.x+=2;
		_rect.y+=2;
		GUI.color = Color.black;
		GUI.Label (_rect, _str);
		_rect.x--;
		_rect.y--;
		GUI.color = Color.black;
		GUI.Label (_rect, _str);
		_rect.x-=2;
		_rect.y-=2;
		GUI.color = Color.black;
		GUI.Label (_rect, _str);
		_rect.x++;
		_rect.y++;
		GUI.color = _color;
		GUI.Label (_rect, _str);
	}
	
	public static void DrawTextNormal(Rect _rect, string _str, Color _color, TextAnchor _textAnchor = TextAnchor.MiddleCenter, float _heightScale = 1f)
	{
		GUI.skin.label.alignment =  _textAnchor;
		GUI.skin.label.fontSize = (int)(_rect.height*_heightScale);
		_rect.y-=50;
		_rect.height+=100;
		GUI.color = _color;
		GUI.Label (_rect, _str);
	}
	
	public static float GetTextWidth(string _str)
	{
		Vector2 v2 = GUI.skin.label.CalcSize(new GUIContent(_str));
		return v2.x;
	}
	
	public static void DrawTexture(Rect _rect, Texture2D _texture, float _hScale =1f)
	{
		// Scales the height about the center. A height of 100 with hScale 1.4 moves y up by 20 and
		// draws the texture 140 tall.
		_rect.y -= _rect.height*(_hScale-1f)*0.5f;
		_rect.height *= _hScale;
		GUI.DrawTexture(_rect, _texture);
	}
}
