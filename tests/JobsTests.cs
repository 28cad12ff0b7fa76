/*
 * Runs the game through Player's frames and checks the screen text and a few fields after scripted
 * drops. The constructor brings each test to a fresh gameplay scene. Drop places the swinging
 * pancake at a chosen offset from the stack's top before one frame, so a test decides whether it
 * lands.
 */
using UnityEngine;
using Xunit;
using static Player;

// The scripts share static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobsTests
{
    /// <summary>
    /// Start loads the loading scene. A controller left from an earlier test is destroyed so it
    /// reads as null, and two empty frames carry loading into gameplay.
    /// </summary>
    public JobsTests()
    {
        Start();
        if (gameController.instance != null) Object.Destroy(gameController.instance.gameObject);
        Frame("");
        Frame("");
    }

    // Drops the swinging pancake this far off the top of the stack.
    static string Drop(float offset, string word = "tap")
    {
        // Offset 0 lands, since landing allows 0.3 either side; 0.5 misses.
        Swinging().position = new(top.position.x + offset, Swinging().position.y, 0);
        return Frame(word);
    }

    [Fact]
    public void LoadingScreenStartsTheGame()
    {
        Assert.Matches(@"^score \[\] pancake x -?0\.([0-3]\d|4[0-5]) y 1\.00 camera 1\.68 triggers \[\] \| gameplay$", Screen());
    }

    [Fact]
    public void PancakeSwingsAndTurnsBackPastTheLimits()
    {
        Swinging().position = new(0.44f, 1, 0);
        // Each 0.1 s frame moves the pancake 0.05, so 0.44 goes out to 0.49 and then turns back to
        // 0.44.
        Assert.Contains("x 0.49", Frame(""));
        Assert.Contains("x 0.44", Frame(""));
        Swinging().position = new(-0.44f, 1, 0);
        Assert.Contains("x -0.49", Frame(""));
        Assert.Contains("x -0.44", Frame(""));
    }

    [Fact]
    public void TapAndUpKeyDropThePancake()
    {
        Drop(0);
        Drop(0, "up");
        Assert.Matches(@"^score \[3\] .* triggers \[spatulaOut\]", Drop(0));
    }

    [Fact]
    public void LandingCountsSpeedsUpThrowsAStarAndFreezes()
    {
        Assert.Matches(@"^score \[1\] pancake x \S+ y 1\.10 ", Drop(0));
        Engine.Send(top.gameObject, "OnCollisionEnter", new Collision(new() { tag = "plate" }));
        Assert.Equal(0.53, gameController.instance.pancakeVelocity, 4);
        Assert.Single(Engine.objects, go => go.transform.rotation.eulerAngles.x == -25);
        var landed = top.gameObject.GetComponent<Rigidbody>();
        // Constraints stay 0 through 29 frames and are 7 after 31, which is FreezePosition 1 +
        // FreezeRotationX 2 + FreezeRotationY 4.
        for (int frame = 0; frame < 29; frame++) Frame("");
        Assert.Equal(0, (int)landed.constraints);
        Frame("");
        Frame("");
        Assert.Equal((RigidbodyConstraints)7, landed.constraints);
    }

    [Fact]
    public void CameraFollowsTheStackAndSwitchesAtFifteen()
    {
        for (int i = 0; i < 14; i++) Drop(0);
        Frame("");
        // Fourteen landed pancakes lift the camera by about 0.7, within 0.05, above its start of
        // 1.678.
        Assert.Equal(0.7 + 1.678, camera.position.y, 0.05);
        Assert.Contains("triggers [fadeOut spatulaOut]", Drop(0));
        Assert.Equal(1.5 + 0.4, gameController.instance.cameraGoTo, 4);
        Assert.Single(Engine.objects, go => go.transform.rotation.eulerAngles.x == -36);
    }

    [Fact]
    public void MissEndsTheGameAndOnlyANewHighScoreGetsTheCrown()
    {
        PlayerPrefs.SetInt("highScore", 1);
        Drop(0);
        Drop(0);
        // A stored high score of 1 is beaten by 2, so the high score becomes 2 and the crown
        // appears.
        Assert.EndsWith("| game over: score 2, high score 2, crown at 1.60 turned 0", Drop(0.5f));
        Assert.Equal(Color.white, highScoreGO.color);
        Assert.Matches("camera 1.70 .* turned -4$", Frame(""));
        Frame("restart");
        Frame("");
        // After restart a miss scores 0, below 2, so no crown is shown and the high score colour
        // is no longer white.
        Assert.EndsWith("] | game over: score 0, high score 2", Drop(0.5f));
        Assert.NotEqual(Color.white, highScoreGO.color);
    }

    [Fact]
    public void GameOverButtonsRestartAndOpenAboutOnlyWhenShown()
    {
        var controller = gameController.instance;
        Assert.DoesNotContain("about", Frame("about"));
        Frame("restart");
        Assert.Same(controller, gameController.instance);
        Drop(0.5f, "up");
        Assert.Contains("triggers [] | game over", Frame("tap"));
        Assert.EndsWith(", about open", Frame("about"));
        Assert.DoesNotContain("about", Frame("close"));
        Assert.EndsWith("triggers [] | gameplay", Frame("restart"));
        Assert.True(controller == null && gameController.instance != null);
    }
}
