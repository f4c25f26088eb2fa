// Each job played through the start's own scenes as a player would, read off what the screen shows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game through Game.Run and checks the screen text it returns, along with object state
/// read directly. The constructor starts scene 1 before every test. Play sends input lines in
/// order, and the helpers reach the current player, its rigidbody velocity and the single enemy.
/// Many tests also set up a case by hand (TakeDamage, Push, NextRoom, moving the player) before
/// reading the screen.
/// </summary>
public class GameTests
{
    /// <summary>
    /// xUnit builds a fresh instance for every test, so each test restarts from scene 1. The game
    /// keeps static state such as PlayerManager.Instance, which is why the tests run one at a time.
    /// </summary>
    public GameTests() => Game.Start(1);

    private static GameObject Player => PlayerManager.Instance.CurrentPlayer;
    private static Vector3 Velocity => Player.GetComponent<Rigidbody>().linearVelocity;
    private static T Find<T>() where T : Object => Object.FindAnyObjectByType<T>();
    private static float Distance(Component a, Vector3 b) => (a.transform.position - b).magnitude;
    private static void NextRoom() => Find<RoomTransition>().NextRoom();
    /// <summary>
    /// The fold ignores the text gathered so far, so only the last line's screen is returned:
    /// Play("a", "b") gives Game.Run("b") after running "a". With no lines it gives "".
    /// </summary>
    private static string Play(params string[] lines) => lines.Aggregate("", (_, line) => Game.Run(line));
    /// <summary>
    /// Single throws unless exactly one Damagable sits on the enemy layer, so each caller needs
    /// that enemy present.
    /// </summary>
    private static Damagable Enemy => Object.FindObjectsByType<Damagable>(FindObjectsSortMode.None).Single(d => d.gameObject.layer == Scenes.Enemy);

    [Fact]
    public void Fire1AttacksOnceTheEnemyInReachUnlessKnockedBack()
    {
        NextRoom();
        Play("12 Vertical=1", "60");
        Player.GetComponent<UnitPush>().Push(Vector3.zero);
        Play("1 Fire1", "15");
        // The player is in knockback from the push, so this Fire1 lands no blow and the enemy
        // keeps 20.
        Assert.Equal(20, Enemy.Health);
        Assert.Contains("Attacking", Play("1 Fire1", "1 Fire1", "2"));
        // One blow costs 10 here: 20 becomes 10, and the enemy is knocked back while the player
        // moves forward.
        Assert.Equal(10, Enemy.Health);
        Assert.True(Enemy.GetComponent<UnitPush>().IsInKnockback && Velocity.z > 1f);
        Assert.DoesNotContain("Attacking", Play("20"));
    }

    [Fact]
    public void KilledEnemyLeavesPlayPaysSoulsAndOpensItsPortal()
    {
        NextRoom();
        var guard = Enemy;
        guard.TakeDamage(20);
        guard.TakeDamage(20);
        Assert.Contains("Souls=5 | enemies 0 | room Fight | portal open", Play("1"));
        Assert.False(guard.gameObject.activeSelf);
    }

    [Fact]
    public void BlowsLowerHealthToTheDeathScreenWhoseButtonsLoadScenes()
    {
        // 100 minus 30 reads 70. The next blow of 80 is more than the 70 left, which brings up the
        // death screen.
        Assert.Contains("hp 70", Play("hit 30"));
        Assert.Contains("death on", Play("hit 80"));
        Assert.Contains("death off | Capybara (0.00, 1.00, 0.00) Idle hp 100", Play("click LoadGameScene"));
        Assert.StartsWith("scene 0", Play("hit 100", "click LoadMenuScene"));
    }

    [Fact]
    public void HealTicksNeverPassTheMaximum()
    {
        Assert.Contains("hp 93", Play("hit 7"));
        Assert.Contains("hp 98", Play("60"));
        // From 98 a further heal of the same size would go past 100, yet the reading stops at 100.
        Assert.Contains("hp 100", Play("50"));
    }

    [Fact]
    public void Fire2DashesTowardTheMouseThenEasesBackAndWaitsForTheCooldown()
    {
        Assert.Contains("Dash hp 100 | anim grounded,dashing | fx DashStart,DashTrail | hud Icon=Capybara Ability=dash Cooldown=1.00 Seconds=3 Souls", Play("1 Fire2 mouse=400,500"));
        Assert.True(Play("5") != null && Velocity.z > 15f);
        // The Fire2 given during the cooldown starts no dash, so the state is Walk. The cooldown
        // has counted down from 1.00 to 0.70.
        Assert.Contains("Walk hp 100 | anim grounded,walking | fx - | hud Icon=Capybara Ability=dash Cooldown=0.70 Seconds=2 Souls", Play("40 Fire2 Vertical=1"));
        // 7 is the walking speed that the direction tests expect.
        Assert.True(Velocity.magnitude <= 7.01f);
        Assert.Contains("Ability=dash Use=ready Souls", Play("110"));
    }

    [Fact]
    public void StatusEffectsShowIconsAndParticlesWhileTheyLast()
    {
        Assert.Contains("fx Status | hud Icon=Capybara Ability=dash Use=ready StatusIcon=poison StatusIcon=poison Souls", Play("effect", "effect"));
        Assert.Contains("fx - | hud Icon=Capybara Ability=dash Use=ready Souls", Play("110"));
    }

    [Fact]
    public void SpawnerSendsWavesUntilTheCaptiveIsFreedThenItFollows()
    {
        Assert.Contains("enemies 1 (6.00, 1.00, 6.00) | room Start | portal closed | followers 0", Play("150"));
        Assert.Equal(new Vector3(6, 1, 6), Enemy.transform.position);
        // The moves to the left, forward and then right free the captive. After that the portal
        // opens and one follower joins, while the spawned enemy stays at (6, 1, 6).
        Assert.Contains("enemies 1 (6.00, 1.00, 6.00) | room Start | portal open | followers 1", Play("40 Horizontal=-1 Vertical=1", "40 Horizontal=1", "150"));
        Assert.True(Distance(Find<FollowerCapybara>(), Player.transform.position) < 2.1f);
    }

    [Fact]
    public void PortalLeadsThroughTheRoomQueueToTheEnding()
    {
        Play("40 Horizontal=-1 Vertical=1");
        var follower = Find<FollowerCapybara>();
        follower.GetComponent<Damagable>().TakeDamage(30);
        // This places the player just before the portal, so the forward walk enters it.
        Player.transform.position = new Vector3(0, 1, 8);
        Assert.Contains("room Fight | portal closed | followers 1", Play("10 Vertical=1", "25"));
        // The portal puts the player at (100, 1, 0), where the RoomTransition has moved as well.
        Assert.True(Distance(Player.transform, new Vector3(100, 1, 0)) < 0.05f && Velocity.magnitude < 2f);
        Assert.Equal(new Vector3(100, 1, 0), Find<RoomTransition>().transform.position);
        Assert.Equal(50, follower.GetComponent<Damagable>().Health);
        Assert.InRange(Distance(follower, Player.transform.position), 2.8f, 3.01f);
        for (int i = 0; i < 3; i++) NextRoom();
        Assert.StartsWith("scene 2", Play("1"));
    }

    [Fact]
    public void RoomTypeWithNoRoomLeftLogsAnErrorAndStays()
    {
        var log = new StringWriter();
        Console.SetError(log);
        // This queue is too short, so the second transition asks for a room type that has no room
        // left. Console.SetError captures the error it logs.
        var transition = Find<RoomTransition>().Set("roomQueue", new List<RoomTransition.RoomType> { 0, (RoomTransition.RoomType)1, (RoomTransition.RoomType)1 });
        NextRoom();
        transition.StartCoroutine(transition.NextRoomTransition());
        Assert.Contains("(100.00, 1.00, 0.00) Idle", Play("30"));
        Assert.Contains("Fight", log.ToString());
        Assert.Contains("Walk", Play("5 Vertical=1"));
    }

    [Theory]
    [InlineData("Vertical=1", 0, 1)]
    [InlineData("Vertical=-1", 0, -1)]
    [InlineData("Horizontal=1", 1, 0)]
    [InlineData("Horizontal=-1", -1, 0)]
    public void EachDirectionWalksThatWayAtWalkingSpeedThenIdlesOrFloats(string input, float x, float z)
    {
        Assert.Contains("Walk", Play($"40 {input}"));
        // Walking speed is 7 along the pressed axis. For example, Horizontal=1 expects a velocity
        // of (7, 0, 0) within 0.01.
        Assert.True((Velocity - new Vector3(x, 0, z) * 7f).magnitude < 0.01f);
        Assert.Contains("Idle", Play("60"));
        Player.transform.position = new Vector3(20, 1, 0);
        Assert.Contains("Air", Play("1"));
    }

    [Fact]
    public void MainMenuRunsTimeAgainLoadsTheGameAndQuits()
    {
        Assert.StartsWith("scene 0 | time 1", Play("1 Escape", "click ReturnToMenu"));
        Assert.StartsWith("scene 1", Play("click LoadGame"));
        // Scene 0 is the menu, whose Quit button ends the game.
        Game.Start(0);
        Assert.Equal("the game has quit", Play("click Quit"));
    }

    [Fact]
    public void EscapeOrThePanelTogglesPause()
    {
        // While paused, ten frames of Vertical=1 leave the player at (0, 1, 0).
        Assert.Contains("time 0 | pause on | death off | Capybara (0.00, 1.00, 0.00)", Play("1 Escape", "10 Vertical=1"));
        Assert.Contains("time 1 | pause off", Play("1 Escape"));
        // Escape pauses again, and the panel's button undoes it.
        Assert.Contains("time 1 | pause off", Play("1 Escape", "click Pause"));
    }

    [Fact]
    public void AnimatorFlagsFollowTheMovementState()
    {
        Assert.Contains("anim grounded,walking", Play("5 Vertical=1"));
        Assert.Contains("anim grounded,dashing", Play("1 Fire2"));
        Assert.Contains("Idle hp 100 | anim grounded |", Play("100"));
    }

    [Fact]
    public void SwitchingPlayerMovesHudCameraAndRoomTransitionOntoIt()
    {
        Assert.Contains("Icon=Capybara2", Play("click SwitchToPlayer"));
        Assert.EndsWith("obstacle 1.00", Play("1"));
        var manager = PlayerManager.Instance;
        // A null target leaves Capybara2 as the current player, as the later reading shows.
        manager.SwitchToPlayer(null);
        var duplicate = new GameObject("Duplicate").AddComponent<PlayerManager>();
        NextRoom();
        Assert.Contains("Capybara2 (100.00, 1.00, 0.00)", Play("1"));
        // The second PlayerManager compares equal to null once it is destroyed, and Instance stays
        // the first one.
        Assert.True(duplicate == null && PlayerManager.Instance == manager);
    }

    [Fact]
    public void HudCountsSoulsThatNeverGoBelowZero()
    {
        Find<SoulsCounter>().AddSouls(3);
        Assert.Contains("hud Icon=Capybara Ability=dash Use=ready Souls=3", Play("1"));
        Find<SoulsCounter>().AddSouls(-5);
        // 3 minus 5 would be -2, but the counter shows 0.
        Assert.Contains("Souls=0", Play("1"));
    }

    [Fact]
    public void ObstacleBetweenCameraAndPlayerFadesUntilTheViewClears()
    {
        Assert.EndsWith("obstacle 0.30", Play("1"));
        var nearer = new GameObject("Nearer") { layer = Scenes.Obstacle };
        nearer.transform.position = new Vector3(0, 8, -8);
        nearer.AddComponent<BoxCollider>();
        var material = new Material();
        nearer.AddComponent<Renderer>().materials = new[] { material };
        // With the new box in the way, the printed obstacle reads 1.00 while the new box's
        // material is faded to 0.3.
        Assert.EndsWith("obstacle 1.00", Play("1"));
        Assert.Equal(0.3f, material.GetColor("_Base_Color").a);
        Play("40 Vertical=1");
        Assert.Equal(1f, material.GetColor("_Base_Color").a);
    }

    [Fact]
    public void LabelTurnsAwayFromTheCamera()
    {
        var label = Find<UI_Rotator>().transform;
        var away = (label.position - Camera.main.transform.position).normalized;
        // The label's forward must match the unit vector from the camera to the label within
        // 0.001.
        Assert.True((label.forward - away).magnitude < 0.001f);
    }
}
