/*
 * Character showcase screen. Init builds a static list that pairs each CHARACTER value with a
 * display name, a number and the player character's GameObject. Enter pauses the camera follow and
 * starts the showcase. Update fades the background quad in and routes taps on the back and gamble
 * buttons, and OnGUI shows the current character's name, grayed when it is locked. Exit saves
 * settings, resets the character and showcase, and asks the menu to reset.
 */
using UnityEngine;
using System.Collections.Generic;

public class CInfo
{
	public GameObject go;
	public CHARACTER type;
	public string name;
	public int saveInfo;
}

public class CharacterState :BaseState{
	
	
	public static CharacterState Instance;
	
	GameObject bgQuad;
	
	public CharacterState()
	{
		Instance = this;
	}
	
	
	public static List<CInfo> cInfos = new List<CInfo>();
	
	public static string GetCharacterName(int _index)
	{
		return cInfos[_index].name;
	}
	
	/// <summary>
	/// Clearing first lets Init run again without creating duplicate entries. OnGUI looks names up
	/// by playerCharacter.CurrentIndex, so the order of this list is what those indices address.
	/// </summary>
	public static void Init()
	{
		cInfos.Clear();
		
		Add(CHARACTER.RANDOM, "Random", 0);
		Add(CHARACTER.CHICK,  "Chick", 1);
		Add(CHARACTER.HUMAN,  "Steve", 14 );
		
		Add(CHARACTER.ZOMBIE,  "Zombie", 15);
		
		Add(CHARACTER.BEAR_BROWN, "Grizzly Bear", 9);
		Add(CHARACTER.COW_WHITE, "Cow", 12);
		Add(CHARACTER.CHICKEN_WHITE,  "Chicken", 2);
		Add(CHARACTER.PENGUIN,  "Penguin", 3);
		Add(CHARACTER.SHEEP_WHITE,  "Sheep", 4);
		Add(CHARACTER.SHEEP_BLACK,  "Black Sheep", 5);
		Add(CHARACTER.CHICKEN_BLACK,  "Rooster", 6);
		Add(CHARACTER.DOG_BROWN,  "Dog", 7);
		Add(CHARACTER.DOG_BLACK,  "Huskey", 8);
		
		Add(CHARACTER.BEAR_BLACK, "Black Bear", 10);
		Add(CHARACTER.BEAR_WHITE, "Polar Bear", 11);
		Add(CHARACTER.COW_BROWN, "Ox", 13);
		Add(CHARACTER.TROLL, "Troll", 16);
		Add(CHARACTER.RUBBER_DUCK,  "Rubber Ducky", 18);
		Add(CHARACTER.RICE_BALL,  "Rice Ball", 17);
	}
	
	public static void Add(CHARACTER c, string name, int saveInfo)
	{
		PlayerCharacter pc = MainGame.Instance.playerCharacter;
		int index = (int) c;
		CInfo ci = new CInfo();
		ci.type = c;
		ci.name = name;
		ci.saveInfo = saveInfo;
		// Indexes the player character's GameObject array by the enum's integer value, so
		// MainGame.Instance.playerCharacter must exist before Init runs.
		ci.go= pc.characterGO[index];
		cInfos.Add(ci);
	}
	PlayerCharacter playerCharacter;
	
	public override void Enter(){
		
		ScoreSystem.ShowRuby();
		playerCharacter= MainGame.Instance.playerCharacter;
		MainGame.Instance.cameraLerpFollow.SetPause(true);
		MainGame.Instance.playerCharacter.InitShowcase(true, true);
		speed = 3f;
		base.Enter ();
		
		
		MainGame.Instance.mainLight.Init();
		
		bgQuad = MainGame.Instance.GoBGQuad;
		
		bgQuad.SetActive(true);
		
		float c = 0.3f;
		// Alpha follows stateTime, which is 0 right after base.Enter. The quad starts transparent
		// and Update fades it in.
		bgQuad.GetComponent<Renderer>().material.SetColor("_MainColor", new Color(c, c, c, stateTime));
		
		MyGG.Unlock_A_Collector();
		
	}
	
	
	
	
	/// <summary>
	/// A zero-size rect at x -10 contains no point, so taps hit nothing until OnGUI stores the real
	/// button rects.
	/// </summary>
	Rect okRect = new Rect(-10,0,0,0);
	Rect buyRect = new Rect(-10,0,0,0);
	
	public override void Update ()
	{
		
		Util.DisableInput = true;
		base.Update ();
		
		float c = 0.3f;
		bgQuad.GetComponent<Renderer>().material.SetColor("_MainColor", new Color(c, c, c, stateTime));
		
		
		if(Util.MouseDown)
		{
			if(okRect.Contains(Util.MousePostionInverse))
			{
				SoundManager.Instance.PlayGUI();
				StateMachine.SetState(MenuState.Instance);
			}
			else if(buyRect.Contains(Util.MousePostionInverse))
			{
				
				SoundManager.Instance.PlayGUI();
				// The gamble button is only drawn for a locked character, but the check is
				// repeated here so an unlocked one goes back to the menu.
				bool unlocked = playerCharacter.IsCurrentUnlocked();
				if(unlocked)
				{
					StateMachine.SetState(MenuState.Instance);
				}
				else
				{
					StateMachine.SetState(GambleState.Instance);
					
				}
			}
		}
		else if(Input.GetKeyDown(KeyCode.Escape))
		{
			
			
			SoundManager.Instance.PlayGUI();
			StateMachine.SetState(MenuState.Instance);
		}
	}
	
	public override void OnGUI ()
	{
		okRect = DrawBackButton(MainGame.Instance.textureBack);
		
		// Drawn after the back button, so the black overlay starts opaque over everything and then
		// fades out.
		DrawBackground(Color.black, 1f- stateTime);
		
		
		bool unlocked = playerCharacter.IsCurrentUnlocked();
		if(!unlocked)
		{
			buyRect = DrawForwardButton(MainGame.Instance.textureGamble, Color.white, 1f);
		}
		else
		{
			// Setting the sentinel again means a gamble rect from an earlier frame cannot catch
			// taps once the character is unlocked.
			buyRect = new Rect(-10,0,0,0);
		}
		
		
		
		float width = Screen.width;
		float height = Screen.height;
		float textHeight = Util.Scale (0.14f);
		float marginBottom = Util.Scale (0.04f);
		
		Rect textRect = new Rect(0, height - textHeight - marginBottom, width, textHeight);
		
		int characterIndex = playerCharacter.CurrentIndex;

		string str = cInfos[characterIndex].name;
		
		GUI.color = unlocked?Color.white : Color.gray;
		
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		
		GUI.skin.label.fontSize = (int)(textHeight*0.6f);
		GUI.Label (textRect, str);
		
		
	}
	
	public override void Exit(){
		
		bgQuad.SetActive(false);
		SettingState.Instance.Save();
		MainGame.Instance.playerCharacter.ResetCharacter();
		MainGame.Instance.cameraLerpFollow.SetPause(false);
		
		MainGame.Instance.playerCharacter.ResetShowcase();
		
		MenuState.Instance.RequestReset = true;
	}
}
