/*
 * Drives the game as a player at the console would: each test feeds command lines to Program.Run
 * and then checks the players, clones, timer and panel that the frames leave behind. The engine's
 * objects, pads, axes, keys, time scale and quit flag are static, so the constructor clears them
 * and builds Main anew before each test. Time moves only inside wait commands, at 50 frames a
 * second. Some tests place viruses straight from the spawner's prefab to choose where they start
 * and how fast they move.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Program;

// Each test starts the game as the example does and types commands into it.
public class JobTests {
    readonly StringWriter Output = new StringWriter();

    public JobTests() {
        GameObject.All.Clear();
        Input.JoystickNames.Clear();
        Input.Axes.Clear();
        Input.Keys.Clear();
        Time.timeScale = 1;
        Application.HasQuit = false;
        Program.Start();
    }

    /// <summary>
    /// Output gathers the printouts of every Run call in a test, and QuitEndsTheRun counts them.
    /// </summary>
    void Run(params string[] commands) => Program.Run(new StringReader(string.Join("\n", commands)), Output);

    static GameObject Player(int number) => Program.GameManager.Players[number - 1];

    /// <summary>
    /// The prefab is reached through the spawner, because Find can't see prefabs; the speed is set
    /// on the copy only, so the prefab stays as built.
    /// </summary>
    static GameObject Virus(float x, float z, float movementSpeed) {
        var prefab = GameObject.Find("EnemySpawner").GetComponent<EnemySpawner>().Viruses[0];
        var virus = MonoBehaviour.Instantiate(prefab, new Vector3(x, 0, z), Quaternion.identity);
        virus.GetComponent<EnemyController>().MovementSpeed = movementSpeed;
        return virus;
    }

    /// <summary>
    /// Find gives null for objects inside the hidden panel, so call this only once the panel shows.
    /// </summary>
    static bool Interactable(string button) => GameObject.Find(button).GetComponent<Button>().interactable;

    [Fact]
    public void PluggedPadsActivateTheirPlayers() {
        // Slot 2 gets an empty name and slot 5 has no player, so only players 1 and 3 should be
        // active.
        Run("pad 1 A", "pad 2", "pad 3 C", "pad 5 E", "wait 0.1");
        Assert.Equal(new[] { true, false, true, false }, Program.GameManager.Players.Select(p => p.activeSelf));
    }

    [Fact]
    public void LeftStickMovesThePlayerOnTheGroundAtCappedSpeed() {
        Run("pad 1 A", "axis HorizontalPlayer1 1", "wait 2");
        Assert.True(Player(1).transform.position.x > 1);
        Assert.Equal(0f, Player(1).transform.position.y);
        Assert.Equal(new Vector3(1, 0, 0), Player(1).GetComponent<PlayerController>().PlayerModel.forward);
        Assert.InRange(Player(1).GetComponent<Rigidbody>().velocity.magnitude, 3f, 5f);
    }

    [Fact]
    public void HeldButtonFiresProjectilesTheWayTheRightStickAims() {
        // Five frames after the press nothing has fired. The first shot appears within the next
        // five frames and flies at 10 units a second toward −x. It is still there 2.1 s after the
        // press and gone by 2.3 s.
        Run("pad 1 A", "axis RotateHorizontalPlayer1 -1", "press joystick 1 button 0", "wait 0.1");
        Assert.Empty(Clones("Projectile"));
        Run("wait 0.1");
        var first = Assert.Single(Clones("Projectile"));
        Assert.Equal(new Vector3(-10, 0, 0), first.GetComponent<Rigidbody>().velocity);
        Run("wait 0.3");
        Assert.Equal(2, Clones("Projectile").Count);
        Run("wait 1.6");
        Assert.Contains(first, GameObject.All);
        Run("wait 0.2");
        Assert.DoesNotContain(first, GameObject.All);
        // A pad that drops during a shot's cooldown and comes back still fires.
        var fired = Clones("Projectile");
        // Pad 2 stays plugged while pad 1 is out for five frames, and the held button is never
        // released.
        Run("pad 2 B", "pad 1", "wait 0.1", "pad 1 A", "wait 0.4");
        Assert.NotEmpty(Clones("Projectile").Except(fired));
    }

    [Fact]
    public void ProjectileAndVirusRemoveEachOther() {
        var virus = Virus(-3, 3, 0);
        Run("pad 1 A", "press joystick 1 button 0", "wait 0.2", "release joystick 1 button 0", "wait 0.3");
        Assert.DoesNotContain(virus, GameObject.All);
        Assert.Empty(Clones("Projectile"));
    }

    [Fact]
    public void VirusSpawnsEveryThreeSecondsWhereNothingLies() {
        var spawner = GameObject.Find("EnemySpawner").GetComponent<EnemySpawner>();
        spawner.Viruses[0].GetComponent<EnemyController>().MovementSpeed = 0;
        // Only the spawn point at (−4, 0, 2) is left.
        spawner.SpawnPoints.RemoveRange(1, 3);
        Run("pad 1 A", "wait 2.9");
        Assert.Empty(Clones("Virus"));
        Run("wait 0.2");
        Assert.Equal(spawner.SpawnPoints[0].transform.position, Assert.Single(Clones("Virus")).transform.position);
        Run("wait 3");
        Assert.Single(Clones("Virus"));
    }

    [Fact]
    public void VirusesWaitForAPadThenChaseTheNearestActivePlayer() {
        // Both pads are unplugged after five frames, once their players are active, and the virus
        // placed then must not move for the next 0.5 s.
        Run("pad 1 A", "pad 3 C", "wait 0.1", "pad 1", "pad 3");
        var virus = Virus(-3, -4, 5);
        Run("wait 0.5");
        Assert.Equal(new Vector3(-3, 0, -4), virus.transform.position);
        Run("pad 1 A", "pad 3 C", "wait 0.8");
        Assert.False(Player(1).activeSelf);
        Assert.True(Player(3).activeSelf);
        Run("wait 1");
        Assert.False(Player(3).activeSelf);
    }

    [Fact]
    public void TouchingVirusTakesThePlayerDownForGood() {
        // Player 1 stands at x = −3, three units from this virus.
        Virus(-6, 0, 25);
        Run("pad 1 A", "wait 1");
        Assert.False(Player(1).activeSelf);
    }

    [Fact]
    public void MovingPlayerPushesAnotherAway() {
        Run("pad 1 A", "pad 2 B", "axis HorizontalPlayer1 1", "wait 1");
        Assert.True(Player(2).transform.position.x > 0);
    }

    [Fact]
    public void TimerCountsWholeSecondsUntilTimeFreezes() {
        Run("pad 1 A", "wait 2.5");
        Assert.Equal(2, Program.GameManager.TimePlayed);
        // With timeScale at 0, frames still step, but FixedUpdate and physics are skipped and
        // scaled time stands still.
        Time.timeScale = 0;
        Run("wait 2");
        Assert.Equal(2, Program.GameManager.TimePlayed);
    }

    [Theory]
    [InlineData(1, "You survived\n1 second")]
    [InlineData(2, "You survived\n2 seconds")]
    public void GameOverFreezesTimeAndEnablesButtonsTwoSecondsLater(int seconds, string text) {
        Run("pad 1 A", $"wait {seconds}.5");
        Virus(-6, 0, 25);
        Run("wait 0.5");
        Assert.True(Program.GameManager.GameOver);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(text, GameObject.Find("Text").GetComponent<Text>().text);
        Assert.False(Interactable("Restart"));
        Run("wait 2");
        Assert.True(Interactable("Restart"));
    }

    [Theory]
    [InlineData("Restart")]
    [InlineData("Play")]
    public void RestartLoadsAFreshMainAndKeepsTheMusic(string button) {
        Virus(0, 0, 25);
        Run("wait 3.5", $"click {button}", "wait 0.1");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, Program.GameManager.TimePlayed);
        Assert.Empty(Clones("Virus"));
        // One Music object is kept from the first load, and the new build adds one more.
        Assert.Equal(2, GameObject.All.Count(o => o.name == "Music"));
    }

    [Fact]
    public void QuitEndsTheRun() {
        Run("wait 3.5", "click Quit", "wait 1");
        // Only the printout from wait 3.5 appears: after Quit, Run stops reading, so wait 1 never
        // steps or prints.
        Assert.Single(Output.ToString().Split('\n'), line => line.StartsWith("--"));
    }

    [Fact]
    public void CameraKeepsTenUnitsOfWidthVisible() {
        Run("screen 800 600", "wait 0.1", "screen 1920 1080", "wait 0.1");
        // Ten units across on a 16:9 screen are 5.625 units high, and orthographicSize is half of
        // that: 10 × 1080 / 1920 / 2 = 2.8125. The 800×600 step first checks that the size follows
        // a later change of screen.
        Assert.Equal(2.8125f, Program.GameManager.MainCamera.orthographicSize);
    }
}
