using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

// The stand-in's state is static, as Unity's is: one test at a time, each on a fresh scene from the start's own code.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    private readonly StringWriter log = new StringWriter();

    public GameTests()
    {
        // Replaces standard output for the process, so script logs, 'can't read' lines and
        // Engine.Call's exception lines all collect in log.
        Console.SetOut(log);
        Program.BuildScene();
    }

    private static void Play(params string[] lines) => Array.ForEach(lines, Program.Command);
    /// <summary>
    /// Unlike GameObject.Find, this sees inactive objects, as the menus and particles often are; a
    /// missing name throws.
    /// </summary>
    private static GameObject Get(string name) => Engine.objects.First(o => o.name == name);
    private static PlayerControl Player => Get("Player").GetComponent<PlayerControl>();
    private static ShowPath Path => Get("PathShower").GetComponent<ShowPath>();
    /// <summary>
    /// Reads the Fire child's own flag, so a fire counts as lit even while its shrine is inactive.
    /// </summary>
    private static bool Lit(string shrine) => Get(shrine).transform.GetChild(0).gameObject.activeSelf;
    /// <summary>
    /// Whole-line matches only: 'RIGHT' inside a longer line is not counted.
    /// </summary>
    private int Count(string line) => log.ToString().Split(Environment.NewLine).Count(l => l == line);

    // A new game, with the guide's route shown through to the end.
    private static void NewGame() => Play("ui Game StartNewGame", "run 200");

    // The player stands at the object and presses FireShrine.
    private static void FireAt(string name)
    {
        // Standing on the object puts it at distance 0, under the trigger sum (2 for a shrine, 1.5
        // for the table), and 'run 1' lets OnTriggerStay see the press before the frame clears it.
        Get("Player").transform.position = Get(name).transform.position;
        Play("button FireShrine", "run 1");
    }

    [Fact]
    public void NewGameHidesTheMenusShowsThePlayerAndGuideAndResetsSwayPointsAndTimer()
    {
        Get("GameOverUI").SetActive(true);
        Player.factor = 2;
        Get("Scores").GetComponent<ScoreCounter>().points = 7;
        Play("ui Game StartNewGame", "run 1");
        Assert.False(Get("Menu").activeSelf);
        Assert.False(Get("GameOverUI").activeSelf);
        Assert.True(Get("PathShower").activeSelf && Get("Guide").activeSelf && Get("Player").activeSelf);
        Assert.Equal(1, Player.factor);
        Assert.Equal("0", Get("Points").GetComponent<Text>().text);
        Assert.Equal("0.02", Get("Timer").GetComponent<Text>().text);
    }

    [Fact]
    public void GuideShowsTheRouteALegASecondWhileThePlayerWaits()
    {
        // The Horizontal axis stays held from here on, yet the player is expected to stay at its
        // start until the guide finishes, then to move along +x.
        Play("ui Game StartNewGame", "run 1", "axis Horizontal 1", "run 54");
        var guide = Get("Guide").transform;
        Assert.Equal(Get(Path.GetPathObjectByIndex(0)).transform.position, guide.position);
        Play("run 60");
        Assert.Equal(Get(Path.GetPathObjectByIndex(1)).transform.position, guide.position);
        Play("run 60");
        Assert.Equal(Vector3.zero, guide.position);
        Assert.Equal(new Vector3(0, 0, -2.5f), Get("Player").transform.position);
        Play("run 20");
        Assert.False(Get("Guide").activeSelf);
        Assert.True(Get("Player").transform.position.x > 0.5f);
    }

    [Fact]
    public void PlayerWalksATenthOfTheAxisAFrameFacingWhereItGoes()
    {
        NewGame();
        var start = Get("Player").transform.position;
        Play("axis Horizontal 1", "run 1");
        var moved = Get("Player").transform.position - start;
        Assert.Equal(0.1f, moved.x, 4);
        Assert.InRange(moved.z, -0.061f, 0.061f);
        Assert.True(Get("Player").transform.rotation.y > 0.6f);
    }

    [Fact]
    public void ShrineLightsRightInRouteOrderWrongOtherwiseAndOnlyOnce()
    {
        NewGame();
        FireAt(Path.GetPathObjectByIndex(0));
        FireAt(Path.GetPathObjectByIndex(0));
        Assert.True(Lit(Path.GetPathObjectByIndex(0)));
        FireAt(Path.GetPathObjectByIndex(2));
        Assert.True(Lit(Path.GetPathObjectByIndex(2)));
        Assert.Equal(1, Count("RIGHT"));
        Assert.Equal(1, Count("WRONG"));
    }

    [Fact]
    public void TableWinsOnTheWholeRouteInOrderAndStopsThePlayerAndTimer()
    {
        NewGame();
        FireAt(Path.GetPathObjectByIndex(0));
        FireAt(Path.GetPathObjectByIndex(1));
        // With Vertical held, a player still walking would leave the table; the position checks
        // below, before and after 'run 10', expect it to stay at (0, 0, 0).
        Play("axis Vertical 1");
        FireAt("CenterTable");
        Assert.Equal(1, Count("WIN"));
        Assert.Equal(Vector3.zero, Get("Player").transform.position);
        Assert.True(Get("WinParticle").activeSelf && Get("NextLevelUI").activeSelf);
        // The timer's last reading, a frame before the table: 4.04 s at sway 1.
        Assert.Equal((200 - 4.04) * 3, Get("Scores").GetComponent<ScoreCounter>().points, 1.0);
        var timer = Get("Timer").GetComponent<Text>().text;
        Play("run 10");
        Assert.Equal(timer, Get("Timer").GetComponent<Text>().text);
        Assert.Equal(Vector3.zero, Get("Player").transform.position);
    }

    [Fact]
    public void TableLosesAfterAWrongShrineAndShowsTheSameRouteAgain()
    {
        NewGame();
        // Copies the route so that a reshuffle after the loss would show as a difference.
        var route = Path.pathObjects.ToArray();
        FireAt(Path.GetPathObjectByIndex(1));
        FireAt("CenterTable");
        Assert.True(Get("LoseParticle").GetComponent<ParticleSystem>().isPlaying && Get("LoseSound").GetComponent<AudioSource>().isPlaying);
        Assert.False(Lit(Path.GetPathObjectByIndex(1)));
        Assert.True(Get("Guide").activeSelf);
        Assert.Equal(route, Path.pathObjects);
        Assert.Equal(1.5f, Player.factor);
    }

    [Fact]
    public void TableReplaysTheRouteForHalfASway()
    {
        NewGame();
        FireAt(Path.GetPathObjectByIndex(0));
        FireAt("CenterTable");
        Assert.Equal(1, Count("SHOW PATH"));
        Assert.Equal(1.5f, Player.factor);
        Assert.True(Get("Guide").activeSelf);
    }

    [Fact]
    public void GameIsOverWhenSwayReachesThree()
    {
        NewGame();
        // Switched on by hand, as after a win, before NextLevel is called.
        Get("WinParticle").SetActive(true);
        Play("ui PathShower NextLevel");
        Player.factor = 2.5f;
        Play("run 300");
        FireAt("CenterTable");
        Assert.Equal(1, Count("GameOver"));
        Assert.True(Get("GameOverUI").activeSelf);
        // 0.71 is sin 45°, the z part of a quarter turn about z.
        Assert.Equal(0.71f, Get("Player").transform.rotation.z, 2);
        Assert.Equal(1, Path.limit);
        Assert.NotEqual(0, Get("Scores").GetComponent<ScoreCounter>().points);
        Play("axis Horizontal 1", "run 200");
        Assert.Equal(Vector3.zero, Get("Player").transform.position);
    }

    [Fact]
    public void GivingUpWithFOrLightingPastTheRouteWithAMistakeLosesAtTheTable()
    {
        NewGame();
        // 'run 1' lets the F press reach Update; it is gone again after that frame.
        Play("key F", "run 1");
        FireAt("CenterTable");
        Assert.Equal(1, Count("LOSE"));
        Play("run 200");
        FireAt(Path.GetPathObjectByIndex(1));
        FireAt(Path.GetPathObjectByIndex(0));
        FireAt("CenterTable");
        Assert.Equal(2, Count("LOSE"));
        Assert.Equal(2, Player.factor);
    }

    [Fact]
    public void NextLevelRestartsWithALongerReshuffledRouteUpToAllShrines()
    {
        NewGame();
        FireAt(Path.GetPathObjectByIndex(0));
        FireAt(Path.GetPathObjectByIndex(1));
        FireAt("CenterTable");
        Play("ui PathShower NextLevel", "run 1");
        Assert.False(Get("WinParticle").activeSelf || Get("NextLevelUI").activeSelf);
        Assert.DoesNotContain(Path.pathObjects, shrine => Lit(shrine.name));
        Assert.Equal(new Vector3(0, 0, -2.5f), Get("Player").transform.position);
        Assert.Equal("0.02", Get("Timer").GetComponent<Text>().text);
        Assert.True(Get("Guide").activeSelf);
        Assert.Equal(2, Path.limit);
        for (int i = 0; i < 2; i++)
        {
            // Each NextLevel needs WinParticle on again, as the call before switched it off.
            Get("WinParticle").SetActive(true);
            Play("ui PathShower NextLevel");
        }
        Assert.Equal(3, Path.limit);
    }

    [Fact]
    public void HudShowsTimerPointsAndDrunkMeterAndTheCameraBlursWithSway()
    {
        // 50 frames after the start are 1.00 s; the 'ui' command itself runs no frame.
        Play("ui Game StartNewGame", "run 50");
        Assert.Equal("1.00", Get("Timer").GetComponent<Text>().text);
        Player.factor = 2;
        Play("ui Scores ResetTimer", "run 10");
        Assert.Equal("0.20", Get("Timer").GetComponent<Text>().text);
        Assert.Equal(0.5f, Get("DrunkMeter").GetComponent<Slider>().value);
        Assert.Equal(0.5f, Get("Main Camera").GetComponent<DepthOfField>().aperture);
    }

    [Fact]
    public void EndTimerAddsPointsOnlyUnderTwoHundredSeconds()
    {
        var scores = Get("Scores").GetComponent<ScoreCounter>();
        Play("ui Game StartNewGame");
        Player.factor = 2;
        Play("run 50");
        scores.EndTimer();
        Assert.InRange(scores.points, 397, 398);
        // 10050 frames are 201 s, past the 200 s below which EndTimer adds points.
        Play("ui Game StartNewGame", "run 10050");
        scores.EndTimer();
        Assert.Equal(0, scores.points);
    }

    [Fact]
    public void ClickedShrinesLightOnlyInPlayerPathOrderAndNotOnceComplete()
    {
        // With the camera at (0, 10, 0), 'click 5 0' casts down from (5, 10, 0) and hits Shrine1;
        // 'click 0 -5' hits Shrine4, first in playerPath.
        Play("click 5 0", "run 1");
        Assert.False(Lit("Shrine1"));
        Play("click 0 -5", "run 1", "click -5 0", "run 1", "click 0 5", "run 1", "click 5 0", "run 1");
        Assert.True(new[] { "Shrine1", "Shrine2", "Shrine3", "Shrine4" }.All(Lit));
        Assert.Equal(1, Count("JEI!"));
        Play("click 5 0", "run 1");
        Assert.Equal(2, Count("JEI!"));
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void TableColourPulsesBlueWithRedAndGreenItsNegative()
    {
        // BuildScene's own frame plus 49 more puts Time.time at 1.00.
        Play("run 49");
        var colour = Get("CenterTable").GetComponent<Renderer>().material.color;
        Assert.Equal(0.8f, colour.b, 3);
        Assert.Equal(-colour.b, colour.r);
        Assert.Equal(-colour.b, colour.g);
    }

    [Fact]
    public void TestButtonLogsTestt()
    {
        Play("ui Game Test");
        Assert.Equal(1, Count("TESTT"));
    }
}
