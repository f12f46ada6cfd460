// The rules, branches and error paths that the jobs rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests
{
    /// <summary>
    /// Points PlayerPrefs at a fresh temporary file before writing, so the one saved key lands in
    /// that file alone; the returned path lets a Play start as if a player had saved it earlier.
    /// </summary>
    static string Prefs(string key, string value)
    {
        PlayerPrefs.FilePath = Path.GetTempFileName();
        PlayerPrefs.SetString(key, value);
        return PlayerPrefs.FilePath;
    }

    [Fact]
    public void Settings_WrongLengthIsAllOnAndOnlyZeroIsOff()
    {
        // A two-character string is the wrong length, so every flag counts as on: 60 fps, soft
        // shadows and the tutorial level.
        Play p = new Play(settings: "10");
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(LightShadows.Soft, p.Main.mainDirectionalLight.shadows);
        Assert.True(GenerateLevel.Instance.IsTutorialLevel);

        // With four characters, only '0' switches a flag off and 'x' counts as on; the asserts
        // here tie the second character to shadows, the third to the listener and the fourth to
        // the tutorial.
        p = new Play(settings: "x0x0");
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(LightShadows.None, p.Main.mainDirectionalLight.shadows);
        Assert.True(p.Main.playerCharacter.GetComponent<AudioListener>().enabled);
        Assert.False(GenerateLevel.Instance.IsTutorialLevel);
    }

    [Fact]
    public void Characters_SaveStringUnlocksBySaveNumberAndSkipsUnknownOnes()
    {
        // Four three-character groups go in, but only two characters unlock, and the resave keeps
        // just the first three groups, so the unknown last group is dropped.
        Play p = new Play(prefs: Prefs("CCC", "000001016099"));
        PlayerCharacter characters = p.Main.playerCharacter;
        Assert.Equal(2, characters.UnlockedCount());
        // Unlocked flags are indexed like cInfos, so the troll's slot is found by its position
        // there.
        Assert.True(characters.unlockedCharacters[CharacterState.cInfos.FindIndex(c => c.type == CHARACTER.TROLL)]);
        characters.SaveSettings();
        Assert.Equal("000001016", PlayerPrefs.GetString("CCC", ""));
    }

    [Fact]
    public void AdSettings_OffOrEmptyOrUnreadableTurnAdsOff()
    {
        string file = Path.GetTempFileName();
        // A first value of OFF turns ads off, and the printed ads line stays empty even with a
        // later ON.
        File.WriteAllText(file, "|..OFF\nON\n|");
        Play p = new Play(ads: "file://" + file).Do("tap");
        Assert.False(MyAds.ENABLE_ADS);
        Assert.Equal("ads: ", p.Line("ads"));

        // An empty body is read but gives no settings, so ads stay off while NO_INTERNET stays
        // false.
        File.WriteAllText(file, "|..|");
        new Play(ads: "file://" + file).Do("tap");
        Assert.False(MyAds.ENABLE_ADS);
        Assert.False(MyAds.NO_INTERNET);

        // Only a file that cannot be loaded sets NO_INTERNET.
        new Play(ads: "file://" + file + ".missing").Do("tap");
        Assert.False(MyAds.ENABLE_ADS);
        Assert.True(MyAds.NO_INTERNET);

        File.WriteAllText(file, "|..ON\nON\nON\n3\n|");
        p = new Play(ads: "file://" + file).Do("tap");
        Assert.True(MyAds.ENABLE_ADS);
        Assert.Equal("ads: banner ", p.Line("ads"));

        // With fullscreen off, the first tap shows no banner either.
        File.WriteAllText(file, "|..ON\nOFF\nOFF\n3\n|");
        p = new Play(ads: "file://" + file).Do("tap");
        Assert.False(MyAds.SHOW_FULLSCREEN);
        Assert.Equal("ads: ", p.Line("ads"));
    }

    [Fact]
    public void Level_RowsKeepAFreePathAndTrafficFollowsTraffic()
    {
        // Seed 7 with tutorial off, so rows come from the weighted generator.
        new Play(7, "1110");
        GenerateLevel level = GenerateLevel.Instance;
        for (int i = 0; i < 300; i++) level.WeightedCreateRoad();

        // Rows at z 1 and below are the start area and are not checked.
        List<RoadInfo> rows = level.activeRoads.Where(r => r.zIndex > 1).ToList();
        Assert.Equal(5, rows.Select(r => r.roadType).Distinct().Count());
        // A cell is standable on pads only where an item lies, and on other rows where no item
        // blocks it, for x from -4 to 4.
        Func<RoadInfo, IEnumerable<int>> standable = r => Enumerable.Range(-4, 9).Where(x => r.roadType == ROADS.WATERPAD
            ? r.GetItemInfoByX(x) != null : !(r.GetItemInfoByX(x)?.blocked ?? false));
        for (int i = 1; i < rows.Count; i++)
        {
            RoadInfo before = rows[i - 1], row = rows[i];
            // Two walkable rows in a row must share a standable x, so the player can always step
            // forward.
            if (row.roadType is ROADS.GRASS or ROADS.WATERPAD && before.roadType is ROADS.GRASS or ROADS.WATERPAD)
                Assert.NotEmpty(standable(before).Intersect(standable(row)));
            bool dashes = row.extra != null && row.extra.Any(e => e.extraType == EXTRA.DASH_LINE);
            // Dash lines appear exactly when traffic follows traffic.
            Assert.Equal(row.roadType == ROADS.TRAFFIC && before.roadType == ROADS.TRAFFIC, dashes);
            // Only traffic, rails and log rows get a spawner.
            Assert.Equal(row.roadType is ROADS.TRAFFIC or ROADS.RAILS or ROADS.WATERLOG, CarSpawners.Instance.GetCarSpawner(row.zIndex) != null);
        }
    }

    [Fact]
    public void IsValidMove_KeepsToTheBoundsTheBuiltRowsAndFreeCells()
    {
        new Play();
        GenerateLevel level = GenerateLevel.Instance;
        // The tutorial's rows 20 to 22 are open from x -4 to 4.
        Assert.True(level.IsValidMove(new Vector3(4, 0, 21)));
        Assert.True(level.IsValidMove(new Vector3(-4, 0, 21)));
        Assert.False(level.IsValidMove(new Vector3(5, 0, 21)));
        Assert.False(level.IsValidMove(new Vector3(-5, 0, 21)));
        // On the tutorial's row 3, x -1 is blocked while x 0 is free.
        Assert.False(level.IsValidMove(new Vector3(-1, 0, 3)));
        Assert.True(level.IsValidMove(new Vector3(0, 0, 3)));
        // Rows behind the start road are never a valid move.
        Assert.False(level.IsValidMove(new Vector3(0, 0, level.GetStartRoadZ() - 1)));
    }

    [Fact]
    public void Score_NeverDropsWhenSteppingBack()
    {
        // Two hops forward and one back: the player stands on row 1, yet the score keeps its best
        // of 2.
        Play p = new Play().Do("tap", "tap", "swipe down");
        Assert.Equal((0, 1), p.Cell);
        Assert.Contains("\"2 / 20\"", p.Line("texts"));
    }

    [Fact]
    public void Tutorial_StaysOnAfterADeathBeforeRow15()
    {
        Play p = new Play().Do("tap", "tap", "tap").Until(() => Scene.State == "DeadState", 60);
        // Dying before row 15 keeps the settings at all on.
        Assert.Equal("1111", PlayerPrefs.GetString("SETTINGS", "1111"));
        p.Do("wait 1", "tap textureReset", "wait 1");
        Assert.True(GenerateLevel.Instance.IsTutorialLevel);
    }

    [Fact]
    public void Car_FromTheFrontSquashesAndIntoItsSideFlattens()
    {
        // Seed 1 has traffic on row 2.
        Play p = new Play(1, "1110").Do("tap");
        List<CarInfo> cars = CarSpawners.Instance.GetCarSpawner(2).carInfos;
        // Stepping onto row 2 once every car is past x 3 leaves the player standing there until a
        // car arrives.
        p.Until(() => cars.All(c => Math.Abs(c.position.x) > 3)).Do("tap").Until(() => p.Main.player.dead);
        Assert.Contains("DeathWindow1", p.Line("sounds"));
        p.Do("wait 0.5");
        Assert.True(p.Main.playerGameObject.transform.localScale.z < 0.3f);

        p.Do("tap textureReset", "wait 1.5");
        p = new Play(1, "1110").Do("tap");
        cars = CarSpawners.Instance.GetCarSpawner(2).carInfos;
        // A car whose position 0.12 s ahead is within 0.3 of x 0 means the hop lands against it.
        p.Until(() => cars.Any(c => Math.Abs(c.position.x + c.direction * c.speed * 0.12f) < 0.3f)).Do("tap");
        Assert.True(p.Main.player.dead);
        Assert.Matches("DeathSmash[12]", p.Line("sounds"));
        Assert.True(p.Main.playerGameObject.transform.localScale.y < 0.3f);
    }

    [Fact]
    public void Train_LightsWarnThenItKillsOnItsRow()
    {
        // Seed 5 has rails on row 2.
        Play p = new Play(5, "1110").Do("tap", "tap");
        Assert.Equal((0, 2), p.Cell);
        // The lights on row 2 must come on within 10 seconds, with the player still alive.
        p.Until(() => UnityEngine.Object.FindObjectsOfType<RailLights>().Any(l => l.transform.position.z == 2 && l.railLight.enabled), 10);
        Assert.Contains("RAILS lights", p.screen);
        Assert.False(p.Main.player.dead);
        p.Until(() => p.Main.player.dead, 3);
        // The train that kills is a rails car in row 2's spawner.
        Assert.Contains(CarSpawners.Instance.GetCarSpawner(2).carInfos, c => c.carType == CARS.RAILS);
    }
}
