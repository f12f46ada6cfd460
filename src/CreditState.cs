/*
 * Credits screen: a white background with a back button. A tap on that button or Escape returns to
 * settings, and a white overlay fades out as stateTime reaches 1.
 */
using UnityEngine;

public class CreditState : BaseState
{
	public static CreditState Instance;
	public CreditState()
	{
		Instance = this;
	}
	
	public override void Enter()
	{
		
		speed = 3f;
		base.Enter();
	}
	Rect okRect = new Rect(-10, 0, 0,0);
	
	public override void Update()
	{
		Util.DisableInput = true;
		base.Update();
		if(Util.MouseDown)
		{
			if(okRect.Contains(Util.MousePostionInverse))
			{
				SoundManager.Instance.PlayGUI();
				StateMachine.SetState(SettingState.Instance);
			}
		}
		else if(Input.GetKeyDown(KeyCode.Escape))
		{
			StateMachine.SetState(SettingState.Instance);
		}
		Util.TestGUIDisable(okRect);
	}
	
	public override void OnGUI()
	{
		// The first fill is opaque and the second one fades.
		DrawBackground(Color.white, 1f);
		okRect = DrawBackButton(MainGame.Instance.textureBack);
		
		DrawBackground(Color.white, 1f-stateTime);
	}
	
	public override void Exit()
	{
		
	}
	
	
}
