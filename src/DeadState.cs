/*
 * Screen shown after the player dies. Enter records and saves the run's score. While stateTime
 * goes from 0 to 1, OnGUI slides in bands for a new best, the unlock progress and reset, over a
 * red flash. Once stateTime reaches 1, Update tries ads once; from the next frame a tap goes to
 * the menu, or to the gamble screen if it lands on the unlock icon. Exit hides the ads.
 */
using UnityEngine;

public class DeadState : BaseState
{
	public static DeadState Instance;
	public DeadState()
	{
		Instance = this;
	}
	
	public override void Enter()
	{
		showedAds = false;
		unlockIcon = new Rect(-10,0,0,0);
		unlockBack = new Rect(-10,0,0,0);
		bestBack = new Rect(-10, 0,0,0);
		
		// OnDeath adds the run to the total before SaveSettings writes it, so this order keeps the
		// saved total current.
		MainGame.Instance.scoreSystem.OnDeath();
		MainGame.Instance.scoreSystem.SaveSettings();
		
		
		speed = 3f;
		base.Enter();
		
		
		if(MyAds.SHOW_IN_GAME)
		{
			MyAds.TryShowBannerAds();
		}
	}
	
	bool showedAds = false;
	
	Rect unlockIcon = new Rect(-10,0,0,0);
	Rect unlockBack = new Rect(-10,0,0,0);
	Rect bestBack = new Rect(-10, 0,0,0);
	
	public override void Update()
	{
		base.Update();
		Util.TestGUIDisable(unlockIcon);
		Util.TestGUIDisable(unlockBack);
		Util.TestGUIDisable(bestBack);
		// Clamp01 returns exactly 1 at the end of the slide, so this equality is reachable and
		// input waits until the bands are in place.
		if(stateTime == 1f)
		{
			if(!showedAds)
			{
				bool showedFullScreen = false;
				
				if(MyAds.SHOW_FULLSCREEN)
				{
					showedFullScreen = MyAds.TryShowFullScreen();
				}
				
				if(!showedFullScreen)
				{
					MyAds.TryShowBannerAds();
				}
				else
				{
					MyAds.HideBannerAds();
				}
				
				// Set after the first attempt whether or not an ad appeared, so ads are tried once
				// per visit. Taps are only read on later frames.
				showedAds = true;
			}
			else
			{
				
				
				if(Util.MouseDown && !Util.DisableInput)
				{
					SoundManager.Instance.KillAllRequest();
					StateMachine.SetState(TransistionState.GetInstance(MenuState.Instance, true));
				}
				// Checked after the general tap, so when both hold, the gamble transition is the
				// last state set.
				if(Util.MouseDown && unlockIcon.Contains(Util.MousePostionInverse))
				{
					SoundManager.Instance.KillAllRequest();
					MenuState.Instance.RequestReset = true;
					SoundManager.Instance.PlayGUI();
					StateMachine.SetState(TransistionState.GetInstance(GambleState.Instance, true));
				}
				
			}
		}
		
	}
	
	public override void OnGUI()
	{
		float width = Screen.width;
		float height = Screen.height;
		float bandHeight =Util.Scale( 0.1f);
		
		
		
		float reverseSTateTime = 1f - stateTime;
		float textScale = 1.4f;
		
		ScoreSystem scoreSystem= MainGame.Instance.scoreSystem;
		
		
		int currentMoney = scoreSystem.Money;
		int requreRuby = CurrentRequiredRuby();
		
		
		Color bandColor = new Color(0, 0f, 0, 0.7f);
		Color textColor = new Color(1,1,1,0.95f);
		
		if(scoreSystem.HasNewBest)
		{
			// reverseSTateTime falls from 1 to 0, so this band slides in from the right. With
			// width 1000 and stateTime 0.5 it sits at x 500.
			bestBack= new Rect(width*0f + width*reverseSTateTime, 
						   height/2.0f - (bandHeight* 2.5f), 
							width, 
						   bandHeight);
			
			GUI.color = bandColor;
			DrawTexture(bestBack, MainGame.Instance.WhitePixel, textScale);
			
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			GUI.skin.label.fontSize = (int)(bestBack.height*1.0f);
			DrawText(bestBack, "New Best " + MainGame.Instance.scoreSystem.BestScore, textColor);
		}
		
		
		//unlock
		
		bool hasUnlockedAll = MainGame.Instance.playerCharacter.UnlockedAll();
		if(!hasUnlockedAll)
		{
			// Slides in from the left, mirroring the best band.
			unlockBack= new Rect(0f - width*reverseSTateTime, 
						   height/2.0f - (bandHeight* 0.75f), 
							width, 
						   bandHeight);
			
			GUI.color = bandColor;
			DrawTexture(unlockBack, MainGame.Instance.WhitePixel, textScale);
			
			bool hasEnoughMoney = currentMoney >= requreRuby;
			if(!hasEnoughMoney)
			{
				
				float margin = bandHeight/5f;
				string dollarStr =string.Empty + currentMoney + " / " + requreRuby;
				float textWidth = GetTextWidth(dollarStr);
				
				Rect unlockTextRect = unlockBack;
				// The text is centered in a rect shifted left by half a band plus the margin. The
				// icon starts at the text's right edge plus the margin, which leaves a gap of two
				// margins between them.
				unlockTextRect.x -= (bandHeight * 0.5f+ margin);
				
				
				
				Rect moneyRect = new Rect(width/2.0f + textWidth/2.0f -bandHeight/2.0f - width*reverseSTateTime + margin, 
							   unlockBack.y, 
								bandHeight, 
							   bandHeight);
				
				GUI.color = Color.white;
				GUI.DrawTexture(moneyRect, scoreSystem.RubyIcon);
				
				
				DrawText(unlockTextRect, dollarStr, Color.red);
			}
			else
			{
				float margin = bandHeight/4f;
				
				string dollarStr = "Unlock >>";
				
				Rect unlockTextRect = unlockBack;
				unlockTextRect.x -= (bandHeight * 0.5f+ margin);
				DrawText(unlockTextRect, dollarStr, textColor);
				
				
				float textWidth = GetTextWidth(dollarStr);
				
				unlockIcon = new Rect(width/2.0f + textWidth/2.0f -bandHeight/2.0f - width*reverseSTateTime+ margin, 
							   unlockBack.y, 
								bandHeight, 
							   bandHeight);
				
				
				// Red for the first 0.3 seconds of each 0.6-second cycle, white for the rest.
				float blink = Time.timeSinceLevelLoad% 0.6f;
				
				
				GUI.color = blink < 0.3f? Color.red : Color.white;
				GUI.DrawTexture(unlockIcon, MainGame.Instance.textureGamble);
				
			}
		}
		else
		{
			unlockIcon = new Rect(-10,0,0,0);
		}
		
		
		//Reset
		
		float slideOffset = width*reverseSTateTime;
		
		
		Rect resetBack = new Rect(0 + slideOffset, 
					   height/2.0f + bandHeight*1f, 
						width, 
					   bandHeight);
		GUI.color = bandColor;
		DrawTexture(resetBack, MainGame.Instance.WhitePixel, textScale);
		
		float marginR = bandHeight/5f;
		
		
		 
		string strReset = "Reset";
		float textWidthReset = BaseState.GetTextWidth(strReset);
		
		Rect textResetRect = resetBack;
		textResetRect.x -= (bandHeight * 0.5f+ marginR);
		
		
		Rect imageResetBack = new Rect(width/2.0f + textWidthReset/2.0f -bandHeight/2.0f - slideOffset + marginR, 
					   resetBack.y, 
						bandHeight, 
					   bandHeight);
		
		GUI.color = textColor;
		
		GUI.DrawTexture(imageResetBack, MainGame.Instance.textureReset);

		DrawText(textResetRect, strReset, textColor);

		
		// Sin(PI*stateTime) is 0 at both ends and 1 at stateTime 0.5, so the red overlay flashes
		// up and back down. It is drawn last so it covers every band.
		DrawBackground(Color.red, Mathf.Sin(Mathf.PI*stateTime));
	}
	
	public override void Exit()
	{
		
		if(MyAds.SHOW_FULLSCREEN)
		{
			
			MyAds.HideFullScreen();
		}
		MyAds.HideBannerAds();
	}
}
