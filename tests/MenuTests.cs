// The menu jobs, each played from a fresh game through the example's device commands.
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MenusOpenAndTheBackKeyLeavesThemAndQuits()
    {
        // The script ends with no quit command: the back on the main menu closes the game, so the
        // last click StartButton is never read. The Assert.Single check at the end of this test
        // relies on that.
        string output = Device.Play(Device.Played(), @"
click StartButton
screen
back
wait 0.1
screen
click InfiniteButton
screen
click CharactersBackButton
screen
back
click StartButton");
        // Screens returns one entry per screen command, in script order, so indexes 0 to 3 match
        // the four screen lines above.
        string[] screens = Device.Screens(output);
        Assert.Contains("canvas CharactersCanvas", screens[0]);
        Assert.DoesNotContain("canvas MainMenuCanvas", screens[0]);
        Assert.Contains("canvas MainMenuCanvas", screens[1]);
        Assert.Contains("canvas CharactersCanvas", screens[2]);
        Assert.Contains("canvas MainMenuCanvas", screens[3]);
        Assert.Contains("[analytics] ApplicationQuit", output);
        // The input holds "click StartButton" twice, but the game echoes it only once. That shows
        // the process ended at the second back, before it read the last line.
        Assert.Single(output.Split('\n'), l => l == "> click StartButton");
    }

    [Fact]
    public void CharacterScreenSwipesTapsBuysAndPlays()
    {
        // Played leaves the default save of 80 coins, as the save-data test checks. So the 250 C
        // buy in the first run must show as disabled.
        string data = Device.Played();
        // A 50-pixel leftward swipe moves from the default character to Bowling Ball. The tap at
        // (640, 1500) then brings up Ice Cube, as screens[0] and screens[1] assert.
        string output = Device.Play(data, @"
click StartButton
touch 540 960
move 490 960
lift
screen
touch 640 1500
lift
screen
click BuyCoinsButton
quit");
        string[] screens = Device.Screens(output);
        Assert.Contains("text CharacterName \"Bowling Ball\"", screens[0]);
        Assert.Contains("button PlayButton", screens[0]);
        Assert.Contains("text CharacterName \"Ice Cube\"", screens[1]);
        Assert.Contains("button BuyButtons/BuyCoinsButton \"250 C\" disabled", screens[1]);
        Assert.Contains("button BuyButtons/BuyCashButton \"EUR 0.99\"", screens[1]);
        Assert.DoesNotContain("button PlayButton", screens[1]);
        Assert.Contains("! button BuyCoinsButton is not interactable", output);

        // The save file is read when the game starts, so this edit between runs sets the coins the
        // next run sees.
        Device.EditSave(data, save => save["coins"] = 300);
        // Without the earlier swipe, the same tap and buy are reported for character index 3. The
        // 0.1 s wait lets the level chooser open before its button is clicked. The 0.5 s wait lets
        // level 1 load before the screen.
        output = Device.Play(data, @"
click StartButton
touch 640 1500
lift
click BuyCoinsButton
screen
click PlayButton
wait 0.1
click LevelButton1
wait 0.5
screen
quit");
        screens = Device.Screens(output);
        Assert.Contains("text Coins \"100 C\"", screens[0]);
        Assert.Contains("button PlayButton", screens[0]);
        Assert.Contains("[analytics] CharacterPurchase {Character: 3", output);
        Assert.Contains("world pingPongBall(Clone)", screens[1]);
        // This reads the file after the process has exited, so it checks that the purchase was
        // written to disk and not only shown.
        Assert.True((bool)JsonNode.Parse(File.ReadAllText(Device.SaveFile(data)))["ownedCharacters"][3]);
    }

    [Fact]
    public void LevelChooserShowsLocksStarsScoresAndPages()
    {
        string data = Device.Played();
        // levels[1] is level 1: LevelButton1 shows the edited 150 and a star fill of 0.80. Index 1
        // of percentagePerCharacterIndex is the default character, which the analytics test
        // reports as Character: 1.
        Device.EditSave(data, save =>
        {
            save["levels"][1]["highestScore"] = 150;
            save["levels"][1]["percentagePerCharacterIndex"][1] = 0.8;
        });
        // The first swipe moves 8 pixels across and 600 down, so it stays on page one. The later
        // swipe moves 400 pixels right, from page two back to page one. The level is then played
        // to its portal and left through the pause menu.
        string output = Device.Play(data, @"
click StartButton
click PlayButton
wait 0.1
# a mostly vertical swipe turns no page
touch 540 1300
move 545 1000
move 548 700
lift
screen
click NextPageButton
screen
touch 300 960
move 700 960
lift
screen
click LevelsBackButton
wait 0.1
screen
click PlayButton
click LevelButton1
wait 0.5
" + PlayTests.Level1Stroke + @"
wait 5
click NextLevelButton
click PauseButton
click LevelsButton
screen
quit");
        string[] screens = Device.Screens(output);
        Assert.Contains("button LevelButton1 \"1\" label", screens[0]);
        Assert.Contains("image LevelButton1/Number/Stars fill 0.80", screens[0]);
        Assert.Contains("button LevelButton2 \"2\" label", screens[0]);
        // Only level 1's record was edited, yet level 2 is open while level 3 is disabled and
        // shows a lock.
        Assert.Contains("button LevelButton3 \"3\" disabled", screens[0]);
        Assert.Contains("image LevelButton3/Lock", screens[0]);
        Assert.Contains("\"150\"", screens[0]);
        Assert.DoesNotContain("PreviousPageButton", screens[0]);
        // On page two, LevelButton1 reads "10". So page one holds levels 1 to 9, and page two is
        // the last page, with no NextPageButton.
        Assert.Contains("button LevelButton1 \"10\" disabled", screens[1]);
        Assert.Contains("PreviousPageButton", screens[1]);
        Assert.DoesNotContain("NextPageButton", screens[1]);
        Assert.Contains("button LevelButton1 \"1\" label", screens[2]);
        Assert.Contains("canvas CharactersCanvas", screens[3]);
        // The finished run scored 435, which replaces the edited 150 as level 1's high score.
        Assert.Contains("text LevelLabel1/HighScore \"435\"", screens[4]);
    }

    [Fact]
    public void FirstLaunchTutorialPlaysIntoLevelOneAndEndsOnPause()
    {
        // A folder with no save file is a first launch. The game goes straight to the level 1
        // tutorial without showing the main menu.
        string data = Device.NewDataFolder();
        string output = Device.Play(data, @"
screen
wait 1
screen
touch 540 1200
lift
screen
click PauseButton
screen
quit");
        string[] screens = Device.Screens(output);
        // Before the 1 s wait, only the black loading window is up and no sound plays yet.
        Assert.Contains("BlackLoadingWindow", screens[0]);
        Assert.DoesNotContain("sound ", screens[0]);
        Assert.Contains("Loading level 1", output);
        Assert.Contains("world superBall(Clone)", screens[1]);
        Assert.Contains("Level1OnBoarding/SwipePointer", screens[1]);
        Assert.Contains("sound GameSong", screens[1]);
        // A touch removes the swipe pointer but leaves the onboarding. Pausing then removes the
        // onboarding as well.
        Assert.DoesNotContain("SwipePointer", screens[2]);
        Assert.Contains("Level1OnBoarding", screens[2]);
        Assert.DoesNotContain("OnBoarding", screens[3]);

        // In the same folder a second launch opens on the main menu and loads no level, so the
        // first launch's state was saved.
        output = Device.Play(data, "screen\nquit");
        Assert.Contains("canvas MainMenuCanvas", Device.Screens(output)[0]);
        Assert.DoesNotContain("Loading level", output);
    }

    [Fact]
    public void SaveDataIsCreatedWithDefaultsLoadedAndRebuiltWhenCorrupt()
    {
        string data = Device.Played();
        JsonNode save = JsonNode.Parse(File.ReadAllText(Device.SaveFile(data)));
        Assert.Equal(80, (int)save["coins"]);
        // Only the first four entries are compared: the first three characters are owned by
        // default.
        Assert.Equal(new[] { true, true, true, false }, save["ownedCharacters"].AsArray().Take(4).Select(n => (bool)n));
        Assert.Equal(100, save["levels"].AsArray().Count);

        Device.EditSave(data, s => s["coins"] = 123);
        Assert.Contains("text Coins \"123 C\"", Device.Play(data, "screen\nquit"));

        // Text that is not valid JSON makes loading fail. The game logs the exception, falls back
        // to the defaults and writes them back, so after the run the file again holds 80 coins.
        File.WriteAllText(Device.SaveFile(data), "{ not json");
        string output = Device.Play(data, "screen\nquit");
        Assert.Contains("Exception when trying to read savedata", output);
        Assert.Contains("text Coins \"80 C\"", output);
        Assert.Equal(80, (int)JsonNode.Parse(File.ReadAllText(Device.SaveFile(data)))["coins"]);
    }

    [Fact]
    public void PauseStopsTimeAndLeadsBackToBallsLevelsAndMenu()
    {
        // The 2 s wait passes with the ball held at the spawn. The touch starts play. Each back
        // then toggles the pause: the first resumes and the second pauses again.
        string output = Device.Play(Device.Played(), @"
click StartButton
click PlayButton
wait 0.1
click LevelButton1
wait 2
touch 540 1700
lift
click PauseButton
wait 0.1
screen
wait 1
screen
back
wait 0.1
screen
back
screen
click BallChoiceButton
wait 0.1
screen
click PlayButton
wait 0.5
click PauseButton
click LevelsButton
wait 0.1
screen
click LevelButton1
wait 0.5
click PauseButton
click PauseMainMenuButton
wait 0.1
screen
quit");
        string[] screens = Device.Screens(output);
        Assert.Contains("canvas PauseCanvas", screens[0]);
        Assert.Contains("banner ad shown", screens[0]);
        // Ball returns the whole screen line, position included. Equal lines mean the ball did not
        // move during the 1 s wait while paused.
        Assert.Equal(Ball(screens[0]), Ball(screens[1]));
        Assert.DoesNotContain("canvas PauseCanvas", screens[2]);
        Assert.DoesNotContain("banner ad shown", screens[2]);
        Assert.NotEqual(Ball(screens[1]), Ball(screens[2]));
        Assert.Contains("canvas PauseCanvas", screens[3]);
        Assert.Contains("canvas CharactersCanvas", screens[4]);
        // Level 1 loads three times: from LevelButton1, from PlayButton after the ball choice, and
        // from LevelButton1 after LevelsButton.
        Assert.Equal(3, output.Split("Loading level 1").Length - 1);
        Assert.Contains("canvas LevelChooserCanvas", screens[5]);
        // Leaving a level removes its world objects: no ball on the level chooser and no hazard on
        // the main menu.
        Assert.DoesNotContain("world superBall", screens[5]);
        Assert.Contains("canvas MainMenuCanvas", screens[6]);
        Assert.DoesNotContain("world Hazard", screens[6]);
    }

    static string Ball(string screen)
    {
        // First throws when no superBall line is on the screen, which fails the calling test.
        return screen.Split('\n').First(l => l.StartsWith("world superBall(Clone)"));
    }

    [Fact]
    public void CrateOpensForHundredCoinsAndPlaysTheWonBall()
    {
        string data = Device.Played();
        string output = Device.Play(data, @"
click CrateButton
screen
back
click StartButton
click PlayButton
click LevelButton1
wait 0.5
" + PlayTests.Level1Stroke + @"
wait 5
click FreeGift/Button
click CoinsReceived/OkButton
click UseCoins/Button
screen
quit");
        // With the default 80 coins, the crate screen shows NotEnough and no buy button.
        Assert.Contains("NotEnough", Device.Screens(output)[0]);
        Assert.DoesNotContain("BuyCrateButton", Device.Screens(output)[0]);
        Assert.DoesNotContain("NotEnough", Device.Screens(output)[1]);
        // The finished level's free gift adds 20 coins, reaching 100. UseCoins then opens the
        // crate screen, now with a buy button.
        Assert.Contains("BuyCrateButton", Device.Screens(output)[1]);

        // Exactly 100 coins: the screen below shows 0 C after the buy.
        Device.EditSave(data, save => save["coins"] = 100);
        output = Device.Play(data, @"
click CrateButton
click BuyCrateButton
wait 3
screen
click CratePlayButton
wait 0.1
screen
quit");
        string[] screens = Device.Screens(output);
        Assert.Contains("text Coins \"0 C\"", screens[0]);
        Assert.Contains("button CratePlayButton", screens[0]);
        Assert.Contains("[analytics] CrateOpened", output);
        Assert.Contains("canvas LevelChooserCanvas", screens[1]);
        JsonNode save = JsonNode.Parse(File.ReadAllText(Device.SaveFile(data)));
        // Four owned characters among the first 15 are the three defaults plus the one the crate
        // gave.
        Assert.Equal(4, save["ownedCharacters"].AsArray().Take(15).Count(n => (bool)n));

        // With indices 0 to 13 owned, the crate gives the last one. Reopening the crate then shows
        // AllOwned and offers nothing to play.
        Device.EditSave(data, s => { s["coins"] = 200; for (int i = 0; i < 14; i++) s["ownedCharacters"][i] = true; });
        output = Device.Play(data, "click CrateButton\nclick BuyCrateButton\nwait 3\nback\nclick CrateButton\nscreen\nquit");
        Assert.Contains("AllOwned", Device.Screens(output)[0]);
        Assert.DoesNotContain("CratePlayButton", Device.Screens(output)[0]);
        Assert.Contains("[analytics] AllCharactersOwned", output);
    }

    [Fact]
    public void MusicAndMutesAreSavedAndRestored()
    {
        string data = Device.Played();
        string output = Device.Play(data, @"
screen
click StartButton
click PlayButton
wait 0.1
click LevelButton1
wait 0.5
screen
click PauseButton
click MuteMusicButton
screen
quit");
        string[] screens = Device.Screens(output);
        // Screens show the sounds playing at that moment: the menu song on the main menu, then the
        // game song and the button click in the level.
        Assert.Contains("sound MenuSong", screens[0]);
        Assert.Contains("sound UIClick", screens[1]);
        Assert.Contains("sound GameSong", screens[1]);
        Assert.DoesNotContain("sound GameSong", screens[2]);

        // The menu song is missing at the start of this run, so the music mute from the first run
        // was saved.
        output = Device.Play(data, "screen\nclick StartButton\nclick PlayButton\nwait 0.1\nclick LevelButton1\nwait 0.5\nclick PauseButton\nclick MuteAllButton\nscreen\nquit");
        screens = Device.Screens(output);
        Assert.DoesNotContain("sound MenuSong", screens[0]);
        Assert.DoesNotContain("MuteMusicButton", screens[1]);
        // With everything muted the pause screen lists no sound and no music button. The third run
        // below shows the mute lasting across launches.
        Assert.DoesNotContain("sound ", screens[1]);
        Assert.DoesNotContain("sound ", Device.Screens(Device.Play(data, "screen\nquit"))[0]);
    }

    [Fact]
    public void LevelAndBallChangesAreReported()
    {
        string output = Device.Play(Device.Played(), @"
click StartButton
click PlayButton
wait 0.1
click LevelButton1
wait 0.5
click PauseButton
click BallChoiceButton
wait 0.1
touch 540 960
move 490 960
lift
click PlayButton
wait 0.5
quit");
        Assert.Contains("[analytics] ChangeLevel {Level: 1, Character: 1, Retries: 0}", output);
        // The 50-pixel swipe on the ball choice screen moves from character 1 to character 2, the
        // same swipe that shows Bowling Ball in the character screen test.
        Assert.Contains("[analytics] ChangeCharacter {Level: 1, Character: 2}", output);
        // AppStarts is 2 because Played's run was the first launch in this folder.
        Assert.Contains("[analytics] ApplicationQuit {Level: 0, Character: 0, RetryTimes: 1, AppStarts: 2}", output);
    }

    [Fact]
    public void FpsCounterShowsAndButtonLabelsMoveOnPress()
    {
        string output = Device.Play(Device.Played(), @"
click StartButton
click PlayButton
wait 0.1
click LevelButton1
wait 1
screen
click CameraButton
click CameraButton
click PauseButton
screen
quit");
        string[] screens = Device.Screens(output);
        Assert.Contains("text FPS \"60.0\"", screens[0]);
        Assert.Contains("button CyanButton \"Cyan\" disabled label -6", screens[0]);
        Assert.Contains("button MagentaButton \"Magenta\" label 3", screens[0]);
        // Pressed and let go twice: the finger's lift puts the label back at rest.
        Assert.Contains("button CameraButton \"Camera\"\n", screens[1]);
        Assert.Contains("button CyanButton \"Cyan\" label 3", screens[1]);
        // The trailing newline requires the line to end right after the button text, with no
        // disabled flag and no label offset.
        Assert.Contains("button PauseButton \"Pause\"\n", screens[1]);
    }
}
