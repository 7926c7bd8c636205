// The play jobs (levels, drawing, level end and failure, coins, ads, endless mode, top list, level
// pieces, camera), each played from a fresh game through the example's device commands; then a few
// rules and error paths they rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using Xunit;

public class PlayTests
{
    /// <summary>Main menu -> characters -> level chooser -> level n, settled.</summary>
    static string Level(int n) { return "click StartButton\nclick PlayButton\nclick LevelButton" + n + "\nwait 0.5\n"; }

    /// <summary>A stroke through the screen points given: touch, a first move (the line's start), the moves, lift.</summary>
    static string Stroke(params int[] xy)
    {
        string s = "touch " + xy[0] + " " + xy[1] + "\nmove " + xy[0] + " " + xy[1] + "\n";
        for (int i = 2; i < xy.Length; i += 2) s += "move " + xy[i] + " " + xy[i + 1] + "\n";
        return s + "lift\n";
    }

    /// <summary>README's level 1 drawing: a cyan slope from under the ball down to the portal.</summary>
    internal static readonly string Level1Stroke = Stroke(96, 1344, 108, 1334, 348, 1171, 588, 1008, 828, 845);

    /// <summary>No line: the first touch starts play and the ball drops onto the hazard.</summary>
    const string Die = "touch 540 1700\nlift\nwait 2\n";

    /// <summary>Endless scene, Bowling Ball (no bounce): a slope under the ball, then a wall ahead of it.</summary>
    static readonly string EndlessSlope = Stroke(440, 740, 450, 735, 700, 640, 1000, 530);
    static readonly string EndlessWall = Stroke(900, 490, 900, 500, 900, 700, 900, 900);
    const string EndlessWithBowlingBall = "click InfiniteButton\ntouch 540 960\nmove 490 960\nlift\nclick PlayButton\n";

    static (int x, int y) At(string screen, string name)
    {
        string[] p = screen.Split('\n').First(l => l.StartsWith("world " + name + " ")).Split(' ');
        return (int.Parse(p[2]), int.Parse(p[3]));
    }

    static bool Near((int x, int y) a, (int x, int y) b) { return Math.Abs(a.x - b.x) <= 2 && Math.Abs(a.y - b.y) <= 2; }

    static List<(int x, int y)> All(string screen, string name)
    {
        return screen.Split('\n').Where(l => l.StartsWith("world " + name + " "))
            .Select(l => l.Split(' ')).Select(p => (int.Parse(p[2]), int.Parse(p[3]))).ToList();
    }

    static string Text(string screen, string path)
    {
        string line = screen.Split('\n').First(l => l.StartsWith("  text " + path + " \""));
        return line.Substring(line.IndexOf('"') + 1).TrimEnd('"');
    }

    static JsonNode Save(string data) { return JsonNode.Parse(File.ReadAllText(Device.SaveFile(data))); }

    [Fact]
    public void LevelHoldsTheBallAtTheSpawnUntilTheFirstTouchAndTheCameraPansToItsView()
    {
        string output = Device.Play(Device.Played(), Level(1) + @"
wait 0.5
screen
wait 1
screen
touch 540 1700
lift
wait 0.3
screen
wait 3
click FailedReplayButton
screen
wait 2
screen
quit");
        string[] s = Device.Screens(output);
        // Spawn (-3, 5): screen (252, 1440); no gravity until the touch, then it falls.
        Assert.Equal((252, 1440), At(s[0], "superBall(Clone)"));
        Assert.Equal((252, 1440), At(s[1], "superBall(Clone)"));
        Assert.Contains("world Hazard 252 144", s[1]);
        Assert.True(At(s[2], "superBall(Clone)").y < 1400);
        // Replayed from the kill camera's close-up: the view is off at load, then pans back (to
        // within the pan's own 0.01-unit arrival tolerance, a pixel).
        Assert.False(Near(At(s[3], "Hazard"), (252, 144)));
        Assert.True(Near(At(s[4], "Hazard"), (252, 144)));
        Assert.True(Near(At(s[4], "superBall(Clone)"), (252, 1440)));
        Assert.Equal(2, output.Split("Loading level 1\n").Length - 1);
        Assert.DoesNotContain("Coin dropped", output);
    }

    [Fact]
    public void DrawingMakesLinesThatSpendInkStopAtObstaclesFallWhenMagentaAndFlashWhenEmpty()
    {
        string output = Device.Play(Device.Played(), Level(1)
            + Stroke(150, 1300, 160, 1300, 350, 1300) // a cyan shelf that catches the ball
            + "click CameraButton\n" + Stroke(600, 1000, 700, 1000, 800, 1000) + @"
screen
click CyanButton
touch 600 672
move 600 672
move 700 672
move 800 672
screen
move 900 672
move 1000 672
move 1040 672
move 1060 672
move 1070 672
lift
screen
click MagentaButton
" + Stroke(500, 1200, 600, 1200, 700, 1200, 800, 1200) + @"
screen
wait 0.5
screen
click GreenButton
" + Stroke(100, 1500, 300, 1500, 500, 1500, 700, 1500, 900, 1500, 1000, 1400, 1000, 1300, 1000, 1200, 1000, 1100) + @"
wait 0.15
screen
click CameraButton
touch 100 1800
move 100 1800
lift
click CyanButton
touch 924 672
move 800 672
move 790 672
lift
screen
quit");
        string[] s = Device.Screens(output);
        // The camera brush draws nothing and spends nothing.
        Assert.Single(All(s[0], "CyanBrush(Clone)"));
        string shelfInk = Text(s[0], "CyanButton/CyanAmount");
        Assert.True(int.Parse(shelfInk) < 20);
        Assert.Contains("sound Drawing", s[1]);
        Assert.True(int.Parse(Text(s[1], "CyanButton/CyanAmount")) < int.Parse(shelfInk));
        // The stroke stops at the portal (x 828 to 1020) and goes on past it as a new line.
        List<(int x, int y)> cyan = All(s[2], "CyanBrush(Clone)");
        Assert.Equal(3, cyan.Count);
        Assert.Contains(cyan, c => c.y == 672 && c.x < 828);
        Assert.Contains(cyan, c => c.y == 672 && c.x > 1020);
        Assert.DoesNotContain("sound Drawing", s[2]);
        Assert.Equal((700, 1200), At(s[3], "MagentaBrush(Clone)"));
        Assert.Equal("6", Text(s[3], "MagentaButton/MagentaAmount"));
        Assert.InRange(At(s[4], "superBall(Clone)").y, 1300, 1440); // held by the shelf
        Assert.Equal("0", Text(s[5], "GreenButton/GreenAmount"));
        Assert.Contains("sound BrushEmpty", s[5]);
        Assert.True(At(s[4], "MagentaBrush(Clone)").y < 1150, "a magenta line falls as a body");
        // The ball's pupils hang below their eyes, held within reach.
        Assert.InRange(At(s[4], "EyeLeft").y - At(s[4], "Pupil").y, 1, 6);
        // A stroke that begins on the portal starts at its edge (x 828): a fifth of a unit of ink,
        // and nothing for the way from where the last touch ended.
        Assert.InRange(int.Parse(Text(s[5], "CyanButton/CyanAmount")) - int.Parse(Text(s[6], "CyanButton/CyanAmount")), 0, 1);
    }

    [Fact]
    public void PortalEndsTheLevelWithCountedScoreRecordPopUpsReplayAndNextLevel()
    {
        string data = Device.Played();
        string output = Device.Play(data, Level(1) + Level1Stroke + @"
wait 0.6
screen
wait 1.8
screen
wait 5
screen
click FreeGift/Button
screen
click CoinsReceived/OkButton
click EndReplayButton
wait 0.5
" + Stroke(400, 1700, 410, 1700, 1000, 1700) + Level1Stroke + @"
wait 7
screen
click NextLevelButton
wait 0.5
click PauseButton
click PauseMainMenuButton
click StartButton
click PlayButton
wait 0.1
screen
quit");
        string[] s = Device.Screens(output);
        Assert.Contains("text Title \"Level complete\"", s[1]);
        Assert.Contains("image StarFill fill 0.", s[1]);
        Assert.True(int.Parse(Text(s[1], "Score")) is > 0 and < 435);
        Assert.Contains("sound PortalEnter", s[1]);
        Assert.Contains("sound ThreeStars", s[1]);
        Assert.Equal("435", Text(s[2], "Score"));
        Assert.Contains("image StarFill\n", s[2]);
        foreach (string popUp in new[] { "FreeGift(Clone)/Button \"Open\"", "AdForDropRate(Clone)/Button", "AdTimer(Clone)/Time" })
            Assert.Contains(popUp, s[2]);
        Assert.Contains("text CoinsReceived(Clone)/CoinAmount \"20 C\"", s[3]);
        Assert.Contains("text Coins \"100 C\"", s[3]);
        Assert.Contains("UseCoins(Clone)/Button \"Use coins\"", s[3]);
        Assert.DoesNotContain("FreeGift", s[3]);
        Assert.Contains("[analytics] GiftReceived {ReceiveTimes: 1", output);
        // The replay spent more ink: a lower score that leaves the record as it was.
        Assert.True(int.Parse(Text(s[4], "Score")) < 435);
        Assert.Equal(2, output.Split("Loading level 1\n").Length - 1);
        Assert.Contains("Loading level 2", output);
        Assert.Contains("button LevelButton2 \"2\" label", s[5]);
        Assert.Contains("button LevelButton3 \"3\" disabled", s[5]);
        Assert.Contains("\"435\"", s[5]);
        JsonNode save = Save(data);
        Assert.Equal(435, (int)save["levels"][1]["highestScore"]);
        Assert.Equal(435, (int)save["levels"][1]["scorePerCharacterIndex"][1]);
        Assert.Equal(100, (int)save["coins"]);
        // The ball has landed on the line (it bounced off it and is rolling down).
        Assert.True(At(s[0], "superBall(Clone)").x > 252);
        Assert.Contains("sound DefaultBounce", s[0]);
        Assert.Contains("sound DefaultRoll", s[0]);
    }

    [Fact]
    public void HazardKillsTheBallAndFromTheFifthDeathAPaidSkipClearsTheLevel()
    {
        string fiveDeaths = Level(1) + string.Concat(Enumerable.Repeat(Die + "click FailedReplayButton\n", 3)) + Die + "screen\nclick FailedReplayButton\n" + Die + "screen\n";
        string data = Device.Played();
        string output = Device.Play(data, Level(1) + Die + "screen\nquit");
        string dead = Device.Screens(output)[0];
        Assert.Contains("sound Death", dead);
        Assert.DoesNotContain("superBall", dead);
        Assert.Contains("text FailedPopUps/LevelFailedText(Clone) \"Level failed\"", dead);
        Assert.Contains("button FailedPopUps/FailedReplayButton(Clone) \"Replay\"", dead);

        output = Device.Play(data, fiveDeaths + "click SkipLevel/Button\nquit");
        string[] s = Device.Screens(output);
        Assert.Contains("canvas LevelFailedCanvas", s[0]);
        Assert.DoesNotContain("SkipLevel", s[0]); // the fourth death
        Assert.Contains("button FailedPopUps/SkipLevel(Clone)/Button \"Skip\" disabled", s[1]);
        Assert.Contains("! button SkipLevel/Button is not interactable", output);

        Device.EditSave(data, save => save["coins"] = 100);
        output = Device.Play(data, fiveDeaths + "click SkipLevel/Button\nwait 0.2\nscreen\nquit");
        s = Device.Screens(output);
        Assert.Contains("button FailedPopUps/SkipLevel(Clone)/Button \"Skip\"\n", s[1]);
        Assert.Contains("Loading level 2", output);
        Assert.Contains("[analytics] LevelSkipped {SkipTimes: 1", output);
        Assert.DoesNotContain("canvas LevelFailedCanvas", s[2]);
        Assert.Contains("text Coins \"0 C\"", s[2]);
        JsonNode saved = Save(data);
        Assert.Equal(1, (int)saved["levels"][1]["highestScore"]);
        Assert.Equal(0, (int)saved["coins"]);
    }

    [Fact]
    public void DroppedCoinPickedUpAddsTwentyCoinsSavedAndShown()
    {
        // With seed 9 the first level load wins the 10% draw; the coin lies at (0.5, -7.5): screen (588, 240).
        string data = Device.Played();
        string output = Device.Play(data, Level(1) + "screen\n" + Stroke(150, 1320, 160, 1300, 350, 800, 560, 300) + @"
wait 3
screen
click EndMainMenuButton
screen
quit", new Dictionary<string, string> { ["GAME_SEED"] = "9" });
        string[] s = Device.Screens(output);
        Assert.Contains("Coin dropped", output);
        Assert.Equal((588, 240), At(s[0], "CoinBody"));
        Assert.Contains("[analytics] CoinPickUp {PickUpCount: 1, Level: 1", output);
        Assert.DoesNotContain("CoinBody", s[1]);
        Assert.Contains("sound GotCoins", s[1]);
        Assert.Contains("text Coins \"100 C\"", s[1]);
        Assert.Contains("canvas MainMenuCanvas", s[2]);
        Assert.Contains("text Coins \"100 C\"", s[2]);
        Assert.Equal(100, (int)Save(data)["coins"]);
    }

    [Fact]
    public void AdsRewardCoinsRaiseTheDropRateAndTheBannerShowsOnDeath()
    {
        // A player whose last Unity video was 20 minutes before: the 15-minute wait is over.
        Func<string> videoDue = () =>
        {
            string played = Device.Played(), prefs = Path.Combine(played, "playerprefs.json");
            JsonNode p = JsonNode.Parse(File.ReadAllText(prefs));
            p["unityadtime"] = DateTime.FromBinary(long.Parse((string)p["unityadtime"])).AddMinutes(-20).ToBinary().ToString();
            File.WriteAllText(prefs, p.ToJsonString());
            return played;
        };
        // A skipped video gives nothing.
        string skipped = Device.Play(videoDue(), Level(1) + Level1Stroke + "wait 5\nclick WatchAd/Button\nwait 0.5\nscreen\nquit",
            new Dictionary<string, string> { ["ADS"] = "skipped" });
        Assert.Contains("Video was skipped", skipped);
        Assert.Contains("text Coins \"80 C\"", Device.Screens(skipped)[0]);

        string data = videoDue();
        string output = Device.Play(data, Level(1) + Level1Stroke + @"
wait 5
screen
click WatchAd/Button
wait 0.5
screen
click CoinsReceived/OkButton
click EndReplayButton
wait 0.5
" + Level1Stroke + @"
wait 5
screen
click AdForDropRate/Button
wait 0.5
screen
click CoinsReceived/OkButton
click EndReplayButton
wait 0.5
" + Die + @"
screen
click FailedReplayButton
screen
quit");
        string[] s = Device.Screens(output);
        Assert.Contains("WatchAd(Clone)/Button \"Watch\"", s[0]);
        Assert.DoesNotContain("AdForDropRate", s[0]);
        Assert.Contains("text CoinsReceived(Clone)/CoinAmount \"100 C\"", s[1]);
        Assert.Contains("text Coins \"180 C\"", s[1]);
        Assert.Contains("[analytics] UnityAdWatched {WatchTimes: 1", output);
        Assert.DoesNotContain("WatchAd", s[2]);
        Assert.Contains("AdForDropRate(Clone)/Button \"Watch\"", s[2]);
        Assert.Contains("text CoinsReceived(Clone)/CoinAmount \"+2x drop rate\"", s[3]);
        Assert.Contains("text Multiplier \"Coin drop rate: 3x\"", s[3]);
        Assert.Contains("banner ad shown", s[4]);
        Assert.DoesNotContain("banner ad shown", s[5]);
        Assert.Equal(180, (int)Save(data)["coins"]);
    }

    [Fact]
    public void SpecialOfferVideoRaisesTheDropRateByFive()
    {
        // Seed 3 draws the 1-in-6 special offer (app started twice or more), shown alone.
        string output = Device.Play(Device.Played(), Level(1) + Level1Stroke + @"
wait 5
screen
click SpecialOffer/Button
wait 0.5
screen
quit", new Dictionary<string, string> { ["GAME_SEED"] = "3" });
        string[] s = Device.Screens(output);
        Assert.Contains("SpecialOffer(Clone)/Button \"Watch\"", s[0]);
        Assert.DoesNotContain("FreeGift", s[0]);
        Assert.Contains("[analytics] SpecialOfferClicked", output);
        Assert.Contains("text CoinsReceived(Clone)/CoinAmount \"+5x drop rate\"", s[1]);
        Assert.Contains("text Multiplier \"Coin drop rate: 6x\"", s[1]);
        Assert.DoesNotContain("SpecialOffer", s[1]);
    }

    [Fact]
    public void EndlessModeScoresByDistanceKillsAStuckBallAndSavesTheBest()
    {
        string data = Device.Played();
        // Nothing listens on port 1: fetching the top list fails and the game goes on without it.
        string output = Device.Play(data, EndlessWithBowlingBall + "wait 0.5\nscreen\n" + EndlessSlope + @"
wait 2
screen
wait 1
screen
" + EndlessWall + @"
wait 7
screen
click FailedReplayButton
wait 0.5
screen
quit", new Dictionary<string, string> { ["HIGHSCORE_URL"] = "http://127.0.0.1:1" });
        string[] s = Device.Screens(output);
        Assert.Contains("Loading level 19", output);
        Assert.Contains("text OnBoarding", s[0]);
        Assert.Equal((540, 784), At(s[0], "bowlingBall(Clone)"));
        int early = int.Parse(Text(s[1], "ScoreText")), later = int.Parse(Text(s[2], "ScoreText"));
        Assert.True(early > 0 && later > early, early + " then " + later);
        // The camera follows: the rolling ball stays mid-screen.
        Assert.InRange(At(s[2], "bowlingBall(Clone)").x, 500, 600);
        Assert.Contains("sound DefaultRoll", s[2]);
        // Stopped by the wall, the ball is taken for stuck and killed; the run's score is the ball's best.
        Assert.Contains("canvas LevelFailedCanvas", s[3]);
        Assert.DoesNotContain("bowlingBall", s[3]);
        int final = int.Parse(Text(s[3], "ScoreText"));
        Assert.True(final >= later);
        Assert.Equal(final.ToString(), Text(s[3], "HighScoreText"));
        Assert.Equal(final, (int)Save(data)["levels"][0]["scorePerCharacterIndex"][2]);
        Assert.DoesNotContain("SkipLevel", s[3]);
        Assert.DoesNotContain("OnBoarding", s[4]);
        Assert.Equal("0", Text(s[4], "ScoreText"));
        Assert.Equal(final.ToString(), Text(s[4], "AllTimeBestText"));
        Assert.Contains("Fetching high scores failed", output);
        Assert.DoesNotContain("TopListButton", string.Concat(s));
    }

    static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    /// <summary>Runs the endless scene against a leaderboard holding the scores given; returns the output and the final list.</summary>
    static (string output, string list) PlayAgainstLeaderboard(string commands, params (string name, int score, int ball)[] scores)
    {
        int port = FreePort();
        var server = new Leaderboard.LeaderboardServer(port);
        server.Start();
        try
        {
            using HttpClient http = new HttpClient();
            string url = "http://127.0.0.1:" + port + "/scores";
            foreach (var (name, score, ball) in scores)
                http.PostAsync(url, new FormUrlEncodedContent(new Dictionary<string, string> { ["name"] = name, ["score"] = score.ToString(), ["character"] = ball.ToString() })).Result.EnsureSuccessStatusCode();
            string output = Device.Play(Device.Played(), commands, new Dictionary<string, string> { ["HIGHSCORE_URL"] = "http://127.0.0.1:" + port });
            return (output, http.GetStringAsync(url).Result);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void TopListIsFetchedToggledAndANewBestIsPostedUnderAValidName()
    {
        var (output, list) = PlayAgainstLeaderboard(EndlessWithBowlingBall + @"
wait 20
screen
click TopListButton
screen
click TopListButton
screen
" + EndlessSlope + "wait 3\n" + EndlessWall + @"
wait 7
screen
type NameField A
screen
type NameField Mishit
screen
type NameField Abcdefghijk
screen
type NameField Abcdefghij
screen
type NameField Al
screen
click SubmitButton
wait 10
screen
wait 10
click TopListButton
screen
quit", ("Alice", 3, 1), ("Bob", 1, 5));
        string[] s = Device.Screens(output);
        Assert.Contains("button TopListButton \"Top list\"", s[0]);
        Assert.DoesNotContain("ScoresBG", s[0]);
        Assert.Contains("text ScoresBG/TopParent/TopPlayer(Clone)/Position \"#1\"\n  text ScoresBG/TopParent/TopPlayer(Clone)/Name \"Alice\"\n  text ScoresBG/TopParent/TopPlayer(Clone)/Score \"3\"", s[1]);
        Assert.Contains("Position \"#2\"\n  text ScoresBG/TopParent/TopPlayer(Clone)/Name \"Bob\"", s[1]);
        Assert.Contains("banner ad shown", s[1]);
        Assert.DoesNotContain("ScoresBG", s[2]);
        Assert.DoesNotContain("banner ad shown", s[2]);
        // A run that beats a listed score asks for a name: 2 to 10 characters, no forbidden word.
        int score = int.Parse(Text(s[3], "ScoreText"));
        Assert.True(score > 3);
        Assert.Contains("input NewGlobalHighScorePopUp/NameField \"\"", s[3]);
        Assert.Contains("button NewGlobalHighScorePopUp/SubmitButton \"Submit\" disabled", s[3]);
        Assert.Contains("SubmitButton \"Submit\" disabled", s[4]);
        Assert.Contains("SubmitButton \"Submit\" disabled", s[5]);
        Assert.Contains("SubmitButton \"Submit\" disabled", s[6]);
        Assert.Contains("SubmitButton \"Submit\"\n", s[7]);
        Assert.Contains("SubmitButton \"Submit\"\n", s[8]);
        Assert.Contains("High score posted", output);
        Assert.DoesNotContain("NewGlobalHighScorePopUp", s[9]);
        Assert.Equal("Al\t" + score + "\t2\nAlice\t3\t1\nBob\t1\t5\n", list);
        // The list is fetched again after the post.
        Assert.Contains("Position \"#1\"\n  text ScoresBG/TopParent/TopPlayer(Clone)/Name \"Al\"", s[10]);
        Assert.Contains("Position \"#3\"\n  text ScoresBG/TopParent/TopPlayer(Clone)/Name \"Bob\"", s[10]);
    }

    [Fact]
    public void RocketClimbsBoosterPropFliesIntoThePortalAndGatesTeleport()
    {
        string data = Device.Played();
        Device.EditSave(data, save => { save["ownedCharacters"][11] = true; save["ownedCharacters"][7] = true; });
        for (int i = 1; i <= 6; i++) { int l = i; Device.EditSave(data, save => { save["levels"][l]["highestScore"] = 100; save["levels"][l]["percentagePerCharacterIndex"][1] = 0.5; }); }
        string output = Device.Play(data, Level(4) + "screen\n" + Die + @"
screen
wait 3
click PauseButton
click LevelsButton
wait 0.1
click LevelButton7
wait 0.5
click MagentaButton
" + Stroke(857, 1171, 870, 1171, 991, 1171) + "click CyanButton\n" + Stroke(194, 1363, 205, 1358, 500, 1240, 857, 1085)
          + string.Concat(Enumerable.Repeat("wait 0.1\nscreen\n", 25)) + @"
click PauseButton
click BallChoiceButton
wait 0.1
touch 540 960
move 40 960
lift
click PlayButton
wait 0.5
screen
touch 540 1700
lift
wait 0.3
screen
click PauseButton
click LevelsButton
wait 0.1
click LevelButton3
wait 0.5
click PauseButton
click BallChoiceButton
wait 0.1
touch 540 960
move 720 960
lift
click PlayButton
wait 0.5
" + Stroke(150, 1400, 160, 1400, 350, 1400) + @"
wait 0.3
screen
" + Stroke(780, 132, 790, 132, 580, 132) + Stroke(780, 165, 790, 165, 580, 165) + Stroke(780, 208, 790, 208, 454, 190) + @"
wait 4
screen
quit");
        string[] s = Device.Screens(output);
        // Level 4: the booster hangs across from the portal until play starts, then flies into it.
        Assert.Equal((972, 768), At(s[0], "BoosterProp"));
        Assert.DoesNotContain("BoosterProp", s[1]);
        Assert.Contains("sound PortalEnterForProp", s[1]);
        // Level 7: a magenta line falling into gate B is destroyed; the ball rolling into gate B
        // comes out of gate A (540, 1728), higher than it could ever climb on its own.
        string[] gates = s.Skip(2).Take(25).ToArray();
        Assert.Contains("world GateA 540 1728", gates[0]);
        Assert.Contains("world MagentaBrush(Clone)", gates[0]);
        Assert.DoesNotContain("MagentaBrush", gates[5]);
        Assert.Contains("sound Teleport", gates[5]);
        Assert.Contains(gates, g => g.Contains("world superBall(Clone)") && At(g, "superBall(Clone)").y > 1650);
        // The rocket rests at the spawn, then its thrust lifts it against gravity.
        Assert.Equal((252, 1440), At(s[27], "rocket(Clone)"));
        Assert.True(At(s[28], "rocket(Clone)").y > 1440);
        Assert.Contains("sound rocketBooster", s[28]);
        Assert.Equal(2, output.Split("Loading level 7\n").Length - 1);
        // Level 3, the graviton dropping onto a shelf: its inner body, tied by the spring, stays by the falling ball.
        var (ball, inner) = (At(s[29], "graviton(Clone)"), At(s[29], "GravitonInner(Clone)"));
        Assert.True(ball.y < 1500, "falling");
        Assert.True(Math.Abs(inner.x - ball.x) <= 20 && Math.Abs(inner.y - ball.y) <= 20, ball + " and " + inner);
        // Cyan lines lift the crate and roll it onto the hazard's corner (x 444): it sticks where it touched.
        Assert.InRange(At(s[30], "Crate").x, 444, 500);
        Assert.InRange(At(s[30], "Crate").y, 210, 240);
    }

    [Fact]
    public void GravityFlipZoneTurnsTheFallingBallBack()
    {
        string data = Device.Played();
        for (int i = 1; i <= 4; i++) { int l = i; Device.EditSave(data, save => save["levels"][l]["highestScore"] = 100); }
        string[] s = Device.Screens(Device.Play(data, Level(5) + Die + "wait 2\nscreen\nquit"));
        // The zone under the spawn flips gravity while the ball is in it: it never reaches the hazard.
        Assert.Contains("world GravityFlipZone", s[0]);
        Assert.DoesNotContain("canvas LevelFailedCanvas", s[0]);
        Assert.True(At(s[0], "superBall(Clone)").y > 400);
    }

    [Fact]
    public void KillCameraZoomsToTheHazardAndTheMainMenuPutsTheCameraBack()
    {
        // To the main menu while the kill camera still moves, then a death watched to its end.
        string output = Device.Play(Device.Played(), "screen\n" + Level(1) + Die + @"
click PauseButton
click PauseMainMenuButton
screen
" + Level(1) + Die + @"
wait 3
screen
quit");
        string[] s = Device.Screens(output);
        // Back on the main menu the rolling balls are where the menu camera first showed them.
        foreach (string ball in new[] { "RollingBall1", "RollingBall2", "RollingBall3" })
            Assert.Equal(At(s[0], ball), At(s[1], ball));
        // Zoomed in on the hazard: it is centred and the ground's middle is out of view.
        Assert.Contains("world Hazard 540 960", s[2]);
        Assert.DoesNotContain("world Ground 540 48", s[2]);
    }
}
