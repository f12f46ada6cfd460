// One test for each job of the game, played through the start's scene as a player would.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class JobTests
{
    /// <summary>
    /// Sends Console.Out to a string writer for the duration of the action and puts the old writer
    /// back in finally, so a throwing action still restores the console; returns all that was
    /// written meanwhile.
    /// </summary>
    static string Capture(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    [Fact]
    public void Launch_ShowsTheMenuAndBuildsTheLevel()
    {
        Play p = new Play();
        // A fresh scene must open in the menu with the title shown, before any input.
        Assert.Equal("state: MenuState, title", p.Line("state"));
        foreach (string button in new[] { "textureTap", "textureRabbit", "textureGamble", "textureCrown", "textureCog" })
            Assert.Contains(button, p.Line("textures"));
        // Row 10 already exists before the first move, so the level is built ahead of the player
        // from the start.
        Assert.NotNull(GenerateLevel.Instance.GetRoadInfo(10));
    }

    [Fact]
    public void Hop_TapGoesForwardSwipesGoAnyWayAndTreesBlock()
    {
        Play p = new Play();
        p.Do("tap");
        Assert.Equal("GameState", p.State);
        // From the start cell (0, 0) a tap moves one row forward.
        Assert.Equal((0, 1), p.Cell);
        p.Do("swipe left");
        Assert.Equal((-1, 1), p.Cell);
        // The right swipe undoes the left step and the down swipe undoes the tap, back to (0, 0).
        p.Do("swipe right", "swipe down");
        Assert.Equal((0, 0), p.Cell);
        // The tutorial's row 2 is open only at x 0.
        p.Do("tap", "tap", "swipe left");
        Assert.Equal((0, 2), p.Cell);
    }

    [Fact]
    public void Score_ShowsTheNextMilestoneAndTheBestKeptAcrossRuns()
    {
        Play p = new Play();
        p.Do("tap", "tap", "tap");
        // After three rows the counter reads the score over the next milestone, 20.
        Assert.Contains("\"3 / 20\"", p.Line("texts"));
        // Idles until the player dies, then resets and taps once; the new run shows 1 / 20 beside
        // the best of 3 from the first run.
        p.Until(() => p.State == "DeadState", 60).Do("wait 1", "tap textureReset", "wait 1", "tap");
        Assert.Contains("\"1 / 20\" | \"Best 3\"", p.Line("texts"));
        p.Do("tap", "tap", "tap");
        // The second run's texts must name 3, the score the first run ended with.
        Assert.Contains("\"Last 3\"", p.Line("texts"));

        // A new Play built on the same prefs stands for a restart of the game, so the best of 3
        // must come back from stored values.
        Play restarted = new Play(prefs: p.prefs).Do("tap");
        Assert.Contains("\"Best 3\"", restarted.Line("texts"));
    }

    [Fact]
    public void Milestone_TwentyGivesGemsTheSoundAndTheAchievementOncePerRun()
    {
        // TutorialTo20 ends at (-1, 20), as the check below shows: a down swipe and a tap return
        // to that same cell.
        Play p = new Play().Do(Play.TutorialTo20);
        // Reaching 20 moves the target to 50 and shows 10 gems.
        Assert.Contains("\"20 / 50\" | \"10\"", p.Line("texts"));
        Assert.Contains("NewHighScore", p.Line("sounds"));
        Assert.Contains("across_0", GG.achievements);
        // Stepping back to row 19 and forward again to row 20 must not pay the milestone twice:
        // Money stays at 10.
        p.Do("swipe down", "tap");
        Assert.Equal((-1, 20), p.Cell);
        Assert.Equal(10, p.Main.scoreSystem.Money);
    }

    [Fact]
    public void Gem_LandingOnOneAddsOneWithASound()
    {
        // Seed 114 lays a gem on the pad at x 0 of row 2.
        Play p = new Play(114, "1110").Do("tap", "tap");
        // Landing on the gem must add one to Money, play CoinPickup and leave no ruby item at (0,
        // 2).
        Assert.Equal((0, 2), p.Cell);
        Assert.Equal(1, p.Main.scoreSystem.Money);
        Assert.Contains("CoinPickup", p.Line("sounds"));
        Assert.Null(GenerateLevel.Instance.GetItemInfoRuby(new Vector3(0, 0, 2)));
    }

    [Fact]
    public void Level_IsBuiltAheadAndRemovedBehind()
    {
        Play p = new Play();
        int firstRow = GenerateLevel.Instance.GetStartRoadZ();
        p.Do(Play.TutorialTo20);
        // The first row kept must have moved more than 10 rows on, so rows behind the player were
        // removed.
        Assert.True(GenerateLevel.Instance.GetStartRoadZ() > firstRow + 10);
        Assert.True(GenerateLevel.Instance.activeRoads.Last().zIndex >= 30);
        // Past the tutorial some row must be something other than grass.
        Assert.Contains(GenerateLevel.Instance.activeRoads, r => r.roadType != ROADS.GRASS);
    }

    [Fact]
    public void Death_InWaterShowsTheDeadScreenThenATapGoesBackToANewLevel()
    {
        // Seed 12 has no pad at x 0 of row 2; the score is the last row stood on.
        Play p = new Play(12, "1110").Do("tap", "tap");
        // The second tap lands in water at (0, 2), ending the run at once.
        Assert.Equal("DeadState", p.State);
        Assert.Contains("DeathWater", p.Line("sounds"));
        p.Do("wait 1");
        // A second later the dead screen shows the new best, the next milestone of 10 and the
        // reset button, in that order.
        Assert.Contains("\"New Best 1\" | \"0 / 10\" | \"Reset\"", p.Line("texts"));
        Assert.True(p.Main.playerGameObject.transform.position.y < -1);
        // The best score is saved under BBB.
        Assert.Equal(1, PlayerPrefs.GetInt("BBB", 0));

        // Reset and a second's wait bring back the menu, with a live player at (0, 0).
        p.Do("tap textureReset", "wait 1");
        Assert.Equal("MenuState", p.State);
        Assert.Equal((0, 0), p.Cell);
        Assert.False(p.Main.player.dead);
    }

    [Fact]
    public void Log_CarriesThePlayerAndIsPushedBackAtTheEdge()
    {
        // Seed 4 starts with two rows of logs.
        Play p = new Play(4, "1110").Do("tap");
        CarSpawner logs = CarSpawners.Instance.GetCarSpawner(2);
        // Waits until a log on row 2 will be within 0.3 of x 0 after moving direction × speed ×
        // 0.2 more, then taps so that the player lands on it.
        p.Until(() => logs.carInfos.Any(l => Math.Abs(l.position.x + l.direction * l.speed * 0.2f) < 0.3f)).Do("tap");
        Assert.False(p.Main.player.dead);
        Assert.Contains("Log1", p.Line("sounds"));
        float x = p.Main.playerGameObject.transform.position.x;
        p.Do("wait 0.5");
        // Half a second later the player's x must have moved the way the logs go.
        Assert.Equal(logs.direction, Math.Sign(p.Main.playerGameObject.transform.position.x - x));

        // Carried past x 4.5, the player must be held in column 4 on the logs' side and must not
        // be ready to move.
        p.Until(() => Math.Abs(p.Main.playerGameObject.transform.position.x) > 4.5f);
        Assert.Equal(4 * logs.direction, p.Cell.x);
        Assert.False(p.Main.player.IsReadyFlag());
    }

    [Fact]
    public void Pad_DipsWhenSteppedOn()
    {
        Play p = new Play(114, "1110").Do("tap");
        // The pad is fetched before the step so that its own transform can be watched.
        GameObject pad = GenerateLevel.Instance.GetItemInfo(new Vector3(0, 0, 2)).itemGO;
        p.Do("tap");
        p.Until(() => pad.transform.position.y < -0.1f, 1);
    }

    [Fact]
    public void Pause_StopsTimeAndSoundThenCountsDownBackToPlay()
    {
        Play p = new Play().Do("tap", "tap texturePause");
        Assert.Equal("PauseState", p.State);
        // Pausing sets Time.timeScale to 0 and pauses AudioListener.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(AudioListener.pause);
        p.Do("tap");
        // A tap starts the countdown, with textureCD3 drawn and PauseCD played; three seconds
        // later play resumes with time and sound restored.
        Assert.Contains("textureCD3", p.Line("textures"));
        Assert.Contains("PauseCD", p.Line("sounds"));
        p.Do("wait 3");
        Assert.Equal("GameState", p.State);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(AudioListener.pause);

        // Going to the background and back during a run must land on the pause screen, not in
        // play.
        p.Do("background", "foreground");
        Assert.Equal("PauseState", p.State);
    }

    [Fact]
    public void Characters_CarouselShowsNamesGreysLockedOnesAndBackKeepsTheChoice()
    {
        Play p = new Play().Do("tap textureRabbit", "wait 1");
        Assert.Equal("CharacterState", p.State);
        Assert.Contains("\"Chick\"", p.Line("texts"));
        p.Do("swipe left", "wait 1");
        int index = p.Main.playerCharacter.CurrentIndex;
        // A left swipe from the chick gives an index above 1, a locked character, drawn dim next
        // to the gamble button.
        Assert.True(index > 1);
        Assert.Contains("\"" + CharacterState.GetCharacterName(index) + "\" (dim)", p.Line("texts"));
        Assert.Contains("textureGamble", p.Line("textures"));
        p.Do("key escape");
        // Escape on a locked character keeps the chick as the current type.
        Assert.Equal(CHARACTER.CHICK, p.Main.playerCharacter.GetCurrentType());

        // Key 4 unlocks every character, so the same swipe now gives a name drawn at full
        // strength, and escape applies it and saves its index as PLAYER_INDEX.
        p.Do("key 4", "wait 1", "tap textureRabbit", "wait 1", "swipe left", "wait 1");
        index = p.Main.playerCharacter.CurrentIndex;
        Assert.Contains("\"" + CharacterState.GetCharacterName(index) + "\"", p.Line("texts"));
        p.Do("key escape");
        Assert.Equal(CharacterState.cInfos[index].type, p.Main.playerCharacter.GetCurrentType());
        Assert.Equal(index, PlayerPrefs.GetInt("PLAYER_INDEX", 0));
        // Four right swipes from there reach the Random entry; leaving it must pick a real
        // character, never RANDOM itself.
        p.Do("tap textureRabbit", "wait 1", "swipe right", "swipe right", "swipe right", "swipe right", "wait 1");
        Assert.Contains("\"Random\"", p.Line("texts"));
        p.Do("key escape");
        Assert.NotEqual(CHARACTER.RANDOM, p.Main.playerCharacter.GetCurrentType());
    }

    [Fact]
    public void Gamble_PriceStepsWithTheUnlockedCountAndABuyUnlocksOne()
    {
        // Each key 3 adds 100 gems (as the test-key check shows), so 300 in all.
        Play p = new Play().Do("key 3", "key 3", "key 3", "tap textureGamble", "wait 1");
        Assert.Equal("GambleState", p.State);
        foreach (int price in new[] { 10, 30, 50, 70, 100 })
        {
            // Each round checks gems over price, that buying shows the egg, and that after 1.5 one
            // more character is unlocked and its name is shown.
            int unlocked = p.Main.playerCharacter.UnlockedCount();
            Assert.Contains("\"" + p.Main.scoreSystem.Money + " / " + price + "\"", p.Line("texts"));
            p.Do("tap textureGamble");
            Assert.True(p.Main.GoEgg.activeSelf);
            p.Do("wait 1.5");
            Assert.Equal(unlocked + 1, p.Main.playerCharacter.UnlockedCount());
            Assert.Contains(CharacterState.GetCharacterName(p.Main.playerCharacter.CurrentIndex), p.Line("texts"));
            p.Do("tap textureReset", "wait 0.5");
        }
        // 300 less 10 + 30 + 50 + 70 + 100 = 260 leaves 40; the gamble button is no longer drawn.
        Assert.Contains("\"40 / 100\"", p.Line("texts"));
        Assert.DoesNotContain("textureGamble", p.Line("textures"));
        // The remaining gems are saved under MMM.
        Assert.Equal(40, PlayerPrefs.GetInt("MMM", 0));
        p.Do("tap textureBack");
        Assert.Equal("MenuState", p.State);
    }

    [Fact]
    public void Gamble_IsReachedFromTheDeadScreen()
    {
        // With 100 gems from key 3, the seed-12 drowning on the second tap leads to a dead screen
        // that offers the unlock.
        Play p = new Play(12, "1110").Do("key 3", "tap", "tap", "wait 1");
        Assert.Contains("\"Unlock >>\"", p.Line("texts"));
        p.Do("tap textureGamble", "wait 1");
        Assert.Equal("GambleState", p.State);
    }

    [Fact]
    public void Settings_TogglesAreAppliedAndSaved()
    {
        Play p = new Play().Do("tap textureCog", "wait 1");
        Assert.Equal("SettingState", p.State);
        p.Do("tap textureBack");
        Assert.Equal("MenuState", p.State);
        p.Do("tap textureCog", "wait 1", "tap textureBattery", "tap textureSunrise", "tap textureSound", "tap textureFlag");
        // Battery, shadows, sound and flag are all switched off; the first three are then drawn
        // dim.
        Assert.Contains("textureBattery (dim), textureSunrise (dim), textureSound (dim)", p.Line("textures"));
        // The frame rate drops to 30, the light loses its shadows and the character's
        // AudioListener is disabled.
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Equal(LightShadows.None, p.Main.mainDirectionalLight.shadows);
        Assert.False(p.Main.playerCharacter.GetComponent<AudioListener>().enabled);
        // The game-pad button prints the achievements to the console, captured here; none are
        // held.
        Assert.Contains("achievements: none", Capture(() => p.Do("tap textureGamePad")));
        p.Do("key escape");
        Assert.Equal("MenuState", p.State);
        // All four toggles off are saved as "0000".
        Assert.Equal("0000", PlayerPrefs.GetString("SETTINGS", ""));
    }

    [Fact]
    public void Leaderboard_GetsEachDeathsScoreAndShowsIt()
    {
        Play p = new Play(12, "1110").Do("tap", "tap", "wait 1", "tap textureReset", "wait 1");
        // One death with a score of 1 must post exactly one score, 1, to the score leaderboard.
        Assert.Equal(new long[] { 1 }, GG.scores[MyGG.LEADERBOARD_SCORE]);
        Assert.Contains("leaderboard score: 1", Capture(() => p.Do("tap textureCrown")));
        p.Do("key 4", "tap textureRabbit", "wait 1");
        // Unlocking all and opening the character screen earns the collector achievement.
        Assert.Contains(MyGG.ACHIEVEMENT_COLLECTOR, GG.achievements);
    }

    [Fact]
    public void Persistence_ProgressSurvivesARestart()
    {
        Play p = new Play(12, "1110").Do("key 4", "key 3", "tap textureCog", "wait 1", "tap textureSunrise", "key escape",
            "tap textureRabbit", "wait 1", "swipe left", "wait 1", "key escape", "tap", "tap");
        Assert.Equal("DeadState", p.State);
        CHARACTER chosen = p.Main.playerCharacter.GetCurrentType();

        // The restart reads everything from the prefs alone: best 1, 100 gems, all unlocked, no
        // shadows and the character chosen by the left swipe.
        Play restarted = new Play(prefs: p.prefs);
        Assert.Equal(1, restarted.Main.scoreSystem.BestScore);
        Assert.Equal(100, restarted.Main.scoreSystem.Money);
        Assert.True(restarted.Main.playerCharacter.UnlockedAll());
        Assert.Equal(LightShadows.None, restarted.Main.mainDirectionalLight.shadows);
        Assert.False(GenerateLevel.Instance.IsTutorialLevel);
        Assert.Equal(chosen, restarted.Main.playerCharacter.GetCurrentType());
    }

    [Fact]
    public void Sounds_FollowTheSurfaceAndCharacterAndStopWhenOff()
    {
        // A penguin that the player chose earlier taps its own steps.
        Play p = new Play(5, "1110");
        // Written before the second Play, so that it starts with these stored values.
        PlayerPrefs.SetString("CCC", "000001003");
        PlayerPrefs.SetInt("PLAYER_INDEX", 7);
        p = new Play(5, prefs: p.prefs).Do("tap");
        Assert.Contains("PenguinTap", p.Line("sounds"));
        // Seed 5 has a sheep at x 4 beside the start, and rails on row 2.
        p.Do("swipe right", "swipe right", "swipe right");
        // Stepping up beside the sheep plays one of Sheep1_3D to Sheep4_3D.
        Assert.Matches("Sheep[1-4]_3D", p.Line("sounds"));
        p.Do("wait 6");
        Assert.Contains("acTrainRailRoad", p.Line("sounds"));
        // The appended comma lets "acTrain," match the whole name even as the last sound in the
        // line, not only as the start of acTrainRailRoad.
        Assert.Contains("acTrain,", p.Line("sounds") + ",");

        // With the third setting digit at 0, the same moves make no sound at all.
        Play silent = new Play(5, "1100").Do("tap", "swipe right", "wait 6");
        Assert.Equal("sounds: ", silent.Line("sounds"));
    }

    [Fact]
    public void Sounds_CarsHonkNearThePlayerAndTheEngineFollowsTheNearestCar()
    {
        // Seed 1 has traffic on row 2.
        Play p = new Play(1, "1110").Do("tap");
        // Waits for any CarHonk sound to be heard.
        p.Until(() => AudioSource.heard.Any(s => s.StartsWith("CarHonk")), 20);
        Vector3 engine = p.Main.asCar.transform.position;
        Vector3 player = MainGame.GetPlayerPosition();
        float nearest = CarInfo.activeCars.Min(c => (c.position - player).sqrMagnitude);
        // The engine sound must sit at the nearest active car, compared by squared distance to
        // three decimal places.
        Assert.Equal(nearest, (engine - player).sqrMagnitude, 3);
    }

    [Fact]
    public void Ads_BannerInPlayPauseAndDeathAndAFullScreenAdBlocksInput()
    {
        // Battery off: 30 frames a second, so the eagle comes sooner.
        Play p = new Play(1, "0110").Do("tap");
        Assert.Equal("ads: banner ", p.Line("ads"));
        p.Do("tap texturePause");
        Assert.Equal("ads: banner ", p.Line("ads"));
        p.Do("tap", "wait 3");
        // deaths[0] is left null, which is why the expected array starts with null; deaths 1 to 6
        // record the ads line a second after each death.
        string[] deaths = new string[7];
        for (int death = 1; death < deaths.Length; death++)
        {
            p.Until(() => p.State == "DeadState", 60).Do("wait 1");
            deaths[death] = p.Line("ads");
            // A full-screen ad blocks the reset tap: the state stays DeadState until the ad is
            // closed.
            if (deaths[death].Contains("full-screen"))
            {
                p.Do("tap textureReset", "wait 1");
                Assert.Equal("DeadState", p.State);
                p.Do("closead");
            }
            p.Do("tap textureReset", "wait 1.5", "tap");
        }
        // Full-screen ads come at the second and sixth deaths; the others show only the banner.
        Assert.Equal(new[] { null, "ads: banner ", "ads: full-screen", "ads: banner ", "ads: banner ", "ads: banner ", "ads: full-screen" }, deaths);
    }

    [Fact]
    public void Tutorial_HasFixedRowsWithHintsAndSwitchesOffPastRow15()
    {
        Play p = new Play();
        Assert.True(GenerateLevel.Instance.IsTutorialLevel);
        for (int x = -4; x <= 4; x++)
            Assert.Equal(x != 0, GenerateLevel.Instance.GetItemInfo(new Vector3(x, 0, 3))?.blocked ?? false);
        p.Do("tap", "tap", "tap", "tap", "tap", "tap");
        Assert.Equal((0, 6), p.Cell);
        // At (0, 6) the swipe-left hint is drawn; after two left swipes the tap hint replaces it.
        Assert.Contains("textureSwipeLeft", p.Line("textures"));
        p.Do("swipe left", "swipe left");
        Assert.Contains("textureTap", p.Line("textures"));
        Assert.DoesNotContain("textureSwipe", p.Line("textures"));

        // The rest of TutorialTo20 takes the run to row 20, after which the player idles until
        // death.
        p.Do(Play.TutorialTo20.Skip(7).ToArray()).Until(() => p.State == "DeadState", 60);
        Assert.Equal("1110", PlayerPrefs.GetString("SETTINGS", ""));
        p.Do("wait 1", "tap textureReset", "wait 1");
        // The run went past row 15, so the level built on reset is no longer the tutorial.
        Assert.False(GenerateLevel.Instance.IsTutorialLevel);
    }

    [Fact]
    public void TestKeys_ClearScoresRelockAddGemsAndUnlockAll()
    {
        Play p = new Play(12, "1110").Do("tap", "tap", "wait 1", "tap textureReset", "wait 1");
        // Key 3 adds 100 gems, key 4 unlocks all, key 2 locks all but one, and key 1 clears the
        // best score and gems.
        p.Do("key 3");
        Assert.Equal(100, p.Main.scoreSystem.Money);
        p.Do("key 4");
        Assert.True(p.Main.playerCharacter.UnlockedAll());
        p.Do("key 2");
        Assert.Equal(1, p.Main.playerCharacter.UnlockedCount());
        p.Do("key 1");
        Assert.Equal(0, p.Main.scoreSystem.BestScore);
        // A default of -1 makes sure that a 0 was actually written, not just missing.
        Assert.Equal(0, PlayerPrefs.GetInt("MMM", -1));
        Assert.Equal(0, PlayerPrefs.GetInt("BBB", -1));
    }

    [Fact]
    public void Escape_LeavesTheCharacterGambleAndSettingsScreens()
    {
        Play p = new Play();
        // Each screen is opened from the menu and left with escape, which must return to the menu
        // every time.
        foreach (string button in new[] { "textureRabbit", "textureGamble", "textureCog" })
        {
            p.Do("tap " + button, "wait 1");
            Assert.NotEqual("MenuState", p.State);
            p.Do("key escape");
            Assert.Equal("MenuState", p.State);
        }
    }
}
