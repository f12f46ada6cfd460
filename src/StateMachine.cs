/*
 * Keeps one current BaseState in a static field and forwards each frame's Update and OnGUI to it.
 * SetState runs the old state's Exit before the new state's Enter.
 */
using UnityEngine;

public class StateMachine{
	
	public static BaseState CurrentGameState = null;
	public static BaseState PreviousGameState;
	
	public static bool WantSilience()
	{
		return CurrentGameState == CharacterState.Instance || CurrentGameState == GambleState.Instance;
	}
	
	public static void SetState(BaseState _newState)
	{
		PreviousGameState = CurrentGameState;
		if(CurrentGameState !=null)
		{
			CurrentGameState.Exit();			
		}
		
		CurrentGameState = _newState;
		
		if(CurrentGameState !=null)
		{
			CurrentGameState.Enter();
		}
	}
	
	public static void Start()
	{
		// Each constructor stores itself in its class's static Instance, so the Instance fields
		// passed to SetState stay null until this runs.
		new SettingState();
		new MenuState();
		new GameState();
		new DeadState();
		new TransistionState();
		new CharacterState();
		new CreditState();
		new GambleState();
		new PauseState();
		new SplashState();
		BaseState.FullScreenRect = new Rect(-2, -2, Screen.width + 4, Screen.height +4);
	}
	
	public static void Update()
	{
		// Rebuilt every frame so full-screen fills follow resolution changes.
		BaseState.FullScreenRect = new Rect(-2, -2, Screen.width + 4, Screen.height +4);
		if(CurrentGameState != null)
		{
			
			
			CurrentGameState.Update();
		}
	}
	
	public static void OnGUI()
	{
		if(CurrentGameState != null)
		{
			
			
			CurrentGameState.OnGUI();
		}
	}
}
