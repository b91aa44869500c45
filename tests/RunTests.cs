/*
 * Plays runs started from the menu and checks the runner by its private fields (read by name
 * through Get), HUD texts, PlayerPrefs and the log. Touch stands in for physics: it creates a
 * tagged object and sends the player's body an enter message, trigger or collision, so each
 * pickup, obstacle or hole acts on the frame it is touched. Times, distances and speeds are
 * asserted within ranges, since Run rounds every span to whole frames of Program.Frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VRParkour;
using Xunit;
using static Scenes;
using Object = UnityEngine.Object;

public class RunTests : GameTest
{
    static float Speed(GameController game) => Get<float>(game, "currentSpeed");

    static T Field<T>(string name) => Get<T>(GameGUI.instance, name);

    [Fact]
    public void RunMovesOnSpeedsUpAndEndsWhenTimeIsOver()
    {
        var game = StartRun();
        Run(0.1f);
        float start = GameGUI.instance.transform.position.z;
        Run(10);
        // After 10 s the body has moved 10 to 10.5 units, the speed is 1.05 to 1.054, and the
        // timer reads 20. Twenty more seconds end the run: the board shows, Lose Cause=Time is
        // logged, and the body turns kinematic.
        Assert.InRange(GameGUI.instance.transform.position.z - start, 10f, 10.5f);
        Assert.InRange(Speed(game), 1.05f, 1.054f);
        Assert.Equal("20", Text("Timer"));
        Assert.StartsWith("1.05", Text("Speed"));
        Run(20);
        Assert.NotNull(GameObject.Find("Board"));
        Assert.Contains("Flurry event: Lose Cause=Time", Log);
        Assert.True(GameGUI.instance.GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void PickupsChangeTheRun()
    {
        var game = StartRun();
        // bonus1 adds a coin. bonus2 adds 0.05 speed and shows the speed icon. checkpoint adds 5
        // to 10 s. jumper sets vertical velocity to 300. The door swings to 120 degrees.
        // midObstacle drops speed to 1 with the dizzy effect.
        var coin = Touch("bonus1");
        Assert.Equal("1", Text("Coins"));
        float speed = Speed(game);
        Touch("bonus2");
        Assert.Equal(speed + 0.05f, Speed(game), 4);
        Assert.True(Field<GameObject>("iconSpeed").activeSelf);
        float time = Get<float>(game, "currTime");
        Touch("checkpoint");
        Assert.InRange(Get<float>(game, "currTime") - time, 5f, 10f);
        Touch("jumper");
        Assert.Equal(300f, GameGUI.instance.GetComponent<Rigidbody>().velocity.y);
        var door = Touch("door");
        Touch("midObstacle");
        Assert.Equal(1f, Speed(game));
        Assert.True(Get<GameObject>(game, "dizzyEffect").activeSelf);
        Run(0.6f);
        // The coin is compared with ==, so a destroyed object reads as null. By 0.6 s the door is
        // at 120 and dizziness has ended. The speed icon goes 0.5 s later.
        Assert.True(coin == null);
        Assert.InRange(door.transform.eulerAngles.y, 119.9f, 120.1f);
        Assert.False(Get<GameObject>(game, "dizzyEffect").activeSelf);
        Run(0.5f);
        Assert.False(Field<GameObject>("iconSpeed").activeSelf);
    }

    [Fact]
    public void ShieldTurnsObstaclesOffForItsTime()
    {
        var game = StartRun();
        var obstacles = Get<List<TownPart>>(game, "townParts").SelectMany(p => Get<List<Collider>>(p, "obstacles")).ToList();
        Assert.NotEmpty(obstacles);
        // The second pickup does not extend the first: obstacles are still off at 3.9 s and back
        // on at 4.1 s, not eight.
        Touch("bonus3");
        Touch("bonus3");
        Assert.True(Field<GameObject>("iconArmor").activeSelf);
        Assert.All(obstacles, o => Assert.False(o.enabled));
        Run(3.9f);
        Assert.All(obstacles, o => Assert.False(o.enabled));
        Run(0.2f);
        Assert.All(obstacles, o => Assert.True(o.enabled));
        Assert.False(Field<GameObject>("iconArmor").activeSelf);
    }

    [Fact]
    public void WallsSlowTheRunAndAHoleEndsIt()
    {
        var game = StartRun();
        float speed = Speed(game);
        // Each wall or obstacle hit multiplies speed by 0.75: s, then 0.75 s, then 0.5625 s. The
        // hole ends the run with cause Fall, and a later hit must not log a second loss.
        Touch("wall", false);
        Assert.Equal(speed * 0.75f, Speed(game), 4);
        Touch("obstacle", false);
        Assert.Equal(speed * 0.75f * 0.75f, Speed(game), 4);
        Touch("hole", false);
        Assert.Contains("Flurry event: Lose Cause=Fall", Log);
        Assert.True(Get<GameObject>(game, "dieEffect").activeSelf);
        Touch("heavyObstacle", false);
        Assert.Equal(1, Count("Lose Cause"));
    }

    [Fact]
    public void TownStripIsBuiltAndRecycled()
    {
        var game = StartRun();
        var parts = Get<List<TownPart>>(game, "townParts");
        // Eleven parts span z -80 to 96. Moving the body 20 ahead and stepping one frame destroys
        // the first part and adds one at the far end, moving both ends by 16, to -64 and 112.
        Assert.Equal(11, parts.Count);
        Assert.Equal(-80f, parts[0].transform.position.z, 3);
        Assert.Equal(96f, parts[10].GetEndPosition().z, 3);
        var first = parts[0];
        GameGUI.instance.transform.position += new Vector3(0, 0, 20);
        Run(Program.Frame);
        Assert.Equal(11, parts.Count);
        Assert.True(first == null);
        Assert.Equal(-64f, parts[0].transform.position.z, 3);
        Assert.Equal(112f, parts[10].GetEndPosition().z, 3);
    }

    [Fact]
    public void PauseStopsTheClock()
    {
        var game = StartRun();
        // While paused, currTime does not change. After resuming, it counts down by 1 per second
        // of running, and the pause is recorded in Adspause.
        GameGUI.instance.OnPause(true);
        Assert.True(Field<GameObject>("pausePanel").activeSelf);
        Assert.False(Field<GameObject>("pauseBtn").activeSelf);
        float time = Get<float>(game, "currTime");
        Run(1);
        Assert.Equal(time, Get<float>(game, "currTime"));
        GameGUI.instance.OnPause(false);
        Run(1);
        Assert.Equal(time - 1, Get<float>(game, "currTime"), 2);
        Assert.Equal(1, PlayerPrefs.GetInt("Adspause"));
    }

    [Fact]
    public void HudFollowsTheHead()
    {
        StartRun();
        var gui = Field<Transform>("gui");
        var head = Camera.main.transform;
        head.rotation = Quaternion.Euler(new Vector3(0, 20, 0));
        Run(1);
        // With the head at yaw 20, the body's yaw is 20 while the HUD's world yaw stays 0. After
        // the head turns to 45, the HUD is between 15 and 16 two seconds later, always 2 units
        // ahead of the body in z.
        Assert.Equal(0f, gui.rotation.eulerAngles.y, 3);
        Assert.Equal(20f, GameGUI.instance.transform.eulerAngles.y, 3);
        head.rotation = Quaternion.Euler(new Vector3(0, 45, 0));
        Run(2);
        Assert.InRange(gui.rotation.eulerAngles.y, 15f, 16f);
        Assert.Equal(GameGUI.instance.transform.position.z + 2, gui.position.z, 3);
    }

    [Fact]
    public void GameOverBoardRanksThePlayerByTheBestScore()
    {
        StartRun();
        Touch("bonus1");
        Touch("hole", false);
        // With 1 coin, the player heads the board in red and the best becomes 1. A second run with
        // 0 keeps the best at 1, leaves the player off the board, and the board has six entries
        // split by "\n\r".
        Assert.Equal("Your best result: 1", Text("Scores"));
        Assert.StartsWith("<color=red>1. You: 1<", Text("Board"));
        Assert.Equal(1, PlayerPrefs.GetInt("best_scores"));
        GameGUI.instance.OnRestart();
        Run(0.5f);
        Touch("hole", false);
        Assert.Equal("Your best result: 1", Text("Scores"));
        Assert.DoesNotContain("1. You", Text("Board"));
        Assert.Equal(6, Text("Board").Split("\n\r").Length);
    }

    [Fact]
    public void TownPartFillsFreePointsAndSwitchesObstacles()
    {
        var game = StartRun();
        var prefab = Get<List<GameObject>>(game, "townPartPrefabs")[0];
        var part = Object.Instantiate(prefab).GetComponent<TownPart>();
        part.Generate();
        var placed = part.GetComponentsInChildren<Collider>();
        var obstacles = Get<List<Collider>>(part, "obstacles");
        // Generate uses up obstacle points: 4 or 5 become obstacles, 1 or 2 other colliders are
        // placed, no two colliders share a position, and obstaclesPoints keeps 6 minus the
        // obstacle count.
        Assert.InRange(obstacles.Count, 4, 5);
        Assert.InRange(placed.Length - obstacles.Count, 1, 2);
        Assert.Equal(placed.Length, placed.Select(c => c.transform.position.ToString()).Distinct().Count());
        Assert.Equal(6 - obstacles.Count, Get<List<Transform>>(part, "obstaclesPoints").Count);
        part.EnableObstacles(false);
        Assert.All(obstacles, o => Assert.False(o.enabled));
    }
}
