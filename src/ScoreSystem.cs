/*
 * Tracks the run score, best score, lifetime total and ruby money, and stores them through
 * PlayerPrefs. It draws the score and money readouts when their static visibility flags are set.
 * MyUpdate raises Score to the furthest safe z the player has reached. GetMilestone, called while
 * drawing, pays money once for each milestone newly passed. Reset runs at the start of a run so
 * StartBestScore holds the previous best, which the new-best check and labels compare against.
 */
using UnityEngine;

public class ScoreSystem : MonoBehaviour{

	public int TotalScore;
	public int Score;
	public int BestScore;
	public int StartBestScore;
	public int Money;
	
	public Texture2D WhitePixel;
	public Texture2D RubyIcon;
	
	int [] milestone =
	{
		0, 
		20,
		50,
		100,
		200,
		300,
		500,
		700,
		1000,
		1337,
		1666,
		2000,
		3000,
		4000,
		5000,
		10000,
		20000,
	};
	
	public static bool IsVisibleScore = false;
	
	public static void ShowScore()
	{
		IsVisibleScore = true;
	}
	
	public static void HideScore()
	{
		IsVisibleScore = false;
	}
	
	public static bool IsVisibleRuby = false;
	
	public static void ShowRuby()
	{
		IsVisibleRuby = true;
	}
	
	public static void HideRuby()
	{
		IsVisibleRuby = false;
	}
	
	float scaleAmt = 1.0f;
	float scaleDir = -1.0f;
	float scaleMax = 1.5f;
	float scaleSpd = 4.0f;
	
	public void AddMoney(int amt)
	{
		Money += amt;
		scaleDir = 1.0f;
	}
	
	bool playedNewHighscoreSound = false;
	public bool HasNewBest = false;
	
	public void Reset()
	{
		scaleDir = -1.0f;
		Score = 0;
		StartBestScore = BestScore;
		HasNewBest = false;
		playedNewHighscoreSound = false;
		bestIndex = 0;
	}
	
	public void OnDeath()
	{
		
		MyGG.AddScoreLeaderboard(Score);
		
		// Compares against the best captured at Reset, because BestScore itself has already risen
		// during the run.
		HasNewBest= BestScore > StartBestScore;
		TotalScore += Score;
	}
	
	public void SaveSettings()
	{
		
		PlayerPrefs.SetInt("TTT", TotalScore);
		PlayerPrefs.SetInt("BBB", BestScore);
		PlayerPrefs.SetInt("MMM", Money);
		
	}
	
	public void LoadSettings()
	{
		
		
		TotalScore = PlayerPrefs.GetInt("TTT",0);
		StartBestScore = BestScore = PlayerPrefs.GetInt("BBB", 0);
		Money = PlayerPrefs.GetInt("MMM", 0);


	}
	
	public void MyUpdate()
	{
		scaleAmt += (scaleDir * Time.deltaTime * scaleSpd);
		scaleAmt = Mathf.Clamp(scaleAmt, 1.0f, scaleMax);
		if(scaleAmt >= scaleMax)
		{
			// At the cap scaleAmt is 1.5, so the direction becomes -1.5. The pulse then shrinks at
			// 6 per second until the clamp holds it at 1.
			scaleDir = -Mathf.Abs(scaleAmt);
		}
		
		int tempScore = Mathf.RoundToInt(MainGame.Instance.player.LastSafePosition.z);
		
		// Score only rises, so moving back does not lower it.
		if(tempScore>Score)
		{
			Score = tempScore;
		}
		
		if(Score > BestScore)
		{
			BestScore = Score;
		}
		
		// Number keys 1 to 4 do the following: zero and save all scores and money, call
		// KillSettings, add and save 100 money, or unlock every character.
		if(Input.GetKeyDown("1")){
			Score = BestScore = StartBestScore = TotalScore = Money =0;
			SaveSettings();
		}
		
		if(Input.GetKeyDown("2")){
			
			MainGame.Instance.playerCharacter.KillSettings();
			
		}
		
		if(Input.GetKeyDown("3")){
			
			MainGame.Instance.scoreSystem.AddMoney(100);
			MainGame.Instance.scoreSystem.SaveSettings();
		}
		
		if(Input.GetKeyDown("4")){
			
			MainGame.Instance.playerCharacter.UnlockAll();
			
		}
		
	}
	
	int bestIndex =0;
	
	public string GetMilestone()
	{
		// Starting one below the end keeps milestone[i+1] in range. For a Score of 120 the loop
		// stops at 100 and returns " / 200".
		for(int i= milestone.Length -2; i>=0; i--)
		{
			if(Score >= milestone[i])
			{
				
				// bestIndex makes each reward pay once per run, even though OnGUI may call this
				// several times a frame. Index 7 and above pays 100.
				if(i > bestIndex)
				{
					
					if(i==1) AddMoney(10);
					else if(i==2) AddMoney(20);
					else if(i==3) AddMoney(40);
					else if(i==4) AddMoney(50);
					else if(i==5) AddMoney(70);
					else if(i==6) AddMoney(90);
					else  AddMoney(100);
					SaveSettings ();
					
					SoundManager.Instance.PlayNewHighScore();
					bestIndex = i;
					
					MyGG.Unlock_A_Across(i-1);
					
				}
				
				return string.Format(" / {0}", milestone[i+1]);
			}
		}
		
		// Reached only when Score is below the first entry, 0.
		return string.Empty;
	}
	
	public void MyOnGUI()
	{
		
		if(!IsVisibleScore && !IsVisibleRuby)return;
		
		float width = Screen.width;
		float height = Screen.height;
		float scoreMargin =Util.Scale( 0.03f);
		float scoreHeight = Util.Scale(0.1f);
		
		if(IsVisibleScore)
		{
			Rect scoreRect = new Rect(scoreMargin, scoreMargin, width - scoreMargin - scoreMargin, scoreHeight);
			
			Rect scoreRect_2 = scoreRect;
			
			BaseState.DrawText(scoreRect, string.Format("{0}{1}", Score, GetMilestone()), Color.white, TextAnchor.MiddleLeft);
			
			if(StartBestScore >0)
			{
				scoreRect_2.y += scoreRect_2.height;
				scoreRect_2.height *= 0.7f;
				string str = "Best " + StartBestScore;
				if(Score > StartBestScore)
				{
					if(!playedNewHighscoreSound)
					{
						SoundManager.Instance.PlayNewHighScore();
					}
					playedNewHighscoreSound = true;
					
					str = "Last " + StartBestScore;
				}
				BaseState.DrawText(scoreRect_2, str, Color.white, TextAnchor.MiddleLeft);
			}
		}
		
		
		if(IsVisibleRuby)
		{
			GUI.color  = Color.white;
			Rect moneyRect = new Rect(width - scoreMargin - scoreHeight, scoreMargin, scoreHeight, scoreHeight);
			GUI.DrawTexture(moneyRect, RubyIcon);
			
			Rect moneyRect_2 = moneyRect;
			moneyRect_2.x -=moneyRect.width;
			// Extends the rect leftwards by the screen width so its right edge stays at the icon's
			// left edge, and the right-aligned digits end beside the icon.
			moneyRect_2.x -= width;
			moneyRect_2.width += width;

			if(scaleAmt >= 1.0f)
			{
				// During a pulse the height grows, which enlarges the font DrawText derives from
				// it.
				moneyRect_2.height +=(scaleAmt - 1.0f)*Util.Scale (0.03f) *2f;
			}
			BaseState.DrawText(moneyRect_2, string.Empty + Money, Color.red, TextAnchor.MiddleRight);
		}
	}



	
}
