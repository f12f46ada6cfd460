/// <summary>
/// The game's leaderboard and achievements, reported to the game services.
/// </summary>
public class MyGG
{
	public const string LEADERBOARD_SCORE = "score";
	public const string ACHIEVEMENT_ACROSS = "across_";
	public const string ACHIEVEMENT_COLLECTOR = "collector";
	
	public static void AddScoreLeaderboard(int score)
	{
		GG.ReportScore(LEADERBOARD_SCORE, score);
	}
	
	/// <summary>
	/// i is the milestone's index less one: 0 for 20, 1 for 50 and so on.
	/// </summary>
	public static void Unlock_A_Across(int i)
	{
		GG.UnlockAchievement(ACHIEVEMENT_ACROSS + i);
	}
	
	public static void Unlock_A_Collector()
	{
		if(MainGame.Instance.playerCharacter.UnlockedAll())
		{
			GG.UnlockAchievement(ACHIEVEMENT_COLLECTOR);
		}
	}
}
