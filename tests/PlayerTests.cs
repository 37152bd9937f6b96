using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Players (J13–J16, J18, J27): the level played through typed input.</summary>
public class PlayerTests
{
    static Rigidbody2D Body(Player p) => p.GetComponent<Rigidbody2D>();
    static SpriteRenderer[] Hints(Player p) => p.player_input_sign.GetComponentsInChildren<SpriteRenderer>(true);
    static void Near(float expected, float actual, float tol = 0.02f) =>
        Assert.True(Mathf.Abs(expected - actual) <= tol, $"expected {expected}, got {actual}");
    static void Colour(SpriteRenderer s, float r, float g, float b) =>
        Assert.True(Mathf.Abs(s.color.r - r) + Mathf.Abs(s.color.g - g) + Mathf.Abs(s.color.b - b) + Mathf.Abs(s.color.a - 0.5f) < 1e-4f,
            $"{s.name}: expected ({r}, {g}, {b}, 0.5), got {s.color}");

    [Fact] // J13
    public void Walk_TurnsCapsSpeedAndSlowsByGroundFriction()
    {
        Play.Load(1);
        var p = Play.P1;
        Play.Place(p, 20.6f); // both walk right on the far floor, player 2 ahead
        Play.Do("hold Horizontal_P1 1", "hold Horizontal_P2 1", "wait 45");
        Assert.True(p.transform.position.x > 24);
        // Capped at 5 before the step's force of 30 × 0.02 is added and friction taken: 5 × 0.9 + 0.6.
        Near(5.1f, Body(p).velocity.x);
        Assert.True(p.isright);
        // Friction keeps 90% a step; the rope running on ahead adds a little.
        Play.Do("release Horizontal_P1", "release Horizontal_P2", "wait 1");
        Near(4.5f, Body(p).velocity.x, 0.08f);
        float v = Body(p).velocity.x;
        Play.Do("wait 1");
        Near(0.9f * v, Body(p).velocity.x, 0.08f);
        Play.Do("wait 120"); // the rope's sway settles too
        Near(0, Body(p).velocity.x, 0.01f);
        float x = p.transform.position.x;

        Play.Do("hold Horizontal_P1 -1", "wait 3");
        Assert.Equal(-1, p.transform.localScale.x);
        Assert.False(p.isright);
        Assert.True(p.player_input_sign.transform.lossyScale.x > 0); // the hint is flipped back
        Assert.True(p.transform.position.x < x && Body(p).velocity.x < 0);
        Play.Do("hold Horizontal_P1 1", "wait 1");
        Assert.Equal(1, p.transform.localScale.x);
        Assert.True(p.isright);
        Assert.True(p.player_input_sign.transform.lossyScale.x > 0);
    }

    [Fact] // J14 (and J13: no friction in the air)
    public void Jump_LiftsFromTheGroundOnly()
    {
        Play.Load(1);
        var p = Play.P1;
        Play.Place(p, 25.5f); // both run left on the far floor, player 1 ahead
        Play.Do("hold Horizontal_P1 -1", "hold Horizontal_P2 -1", "wait 20", "press Jump_P1", "release Horizontal_P1", "release Horizontal_P2", "wait 1");
        Assert.True(Play.Get<AudioSource>("JumpSound").isPlaying);
        Assert.False(p.grounded); // the ground trigger was left in this step, though the rays still reached the floor
        // 500 force over one step, less gravity, is 9.41; the rope hanging from the player takes up to a quarter.
        Assert.InRange(Body(p).velocity.y, 7, 500 * 0.02f - 3 * 9.81f * 0.02f);
        Play.Do("wait 4");
        float vx = Body(p).velocity.x, vy = Body(p).velocity.y;
        Play.Do("wait 5", "press Jump_P1", "wait 1");
        Near(vx, Body(p).velocity.x, 0.01f); // no friction in the air
        // Gravity only, less the little the rope's lighter end holds back: no second jump.
        Near(vy - 7 * 3 * 9.81f * 0.02f, Body(p).velocity.y, 0.2f);
        Play.Do("wait 60");
        Assert.True(p.grounded);
        Near(0.8f, p.transform.position.y);
    }

    [Fact] // J14: a spring is never ground
    public void Spring_NeverGroundsAndJumpAddsNothing()
    {
        Play.Load(1);
        var p = Play.P1;
        Play.Place(p, 3.5f, 2);
        float top = 0;
        for (int i = 0; i < 45; i++) // two bounces, before the rope draws the player off the spring
        {
            Play.Do("press Jump_P1");
            Assert.False(p.grounded);
            if (i > 10) top = Mathf.Max(top, p.transform.position.y);
        }
        // The bounce of 13 alone lifts the centre from 1.2 to 1.2 + 13² / (2 × 29.43) at most; the rope takes some.
        Assert.InRange(top, 2.5f, 4.1f);
    }

    [Fact] // J15
    public void Crouch_SwapsBoxesFreezesAndLowersCameraTargetWhileBothCrouch()
    {
        Play.Load(1);
        Player p1 = Play.P1, p2 = Play.P2;
        var target = Play.Obj("CameraTarget").transform;
        Play.Do("wait 2", "hold Vertical_P1 -1", "wait 40");
        var boxes = p1.GetComponents<BoxCollider2D>();
        Assert.True(p1.crouch && boxes[1].enabled && !boxes[0].enabled);
        Assert.Equal(RigidbodyConstraints2D.FreezeAll, Body(p1).constraints);
        Near(0.8f, target.position.y); // one crouching: no look down
        Near((p1.transform.position.x + p2.transform.position.x) / 2, target.position.x); // midway

        Play.Do("hold Vertical_P2 -1", "wait 10");
        Near(0.8f - 1, target.position.y, 0.11f);
        Play.Do("wait 40");
        Near(0.8f - 3, target.position.y, 0.11f);

        Play.Do("release Vertical_P1", "wait 1");
        Assert.True(!p1.crouch && boxes[0].enabled && !boxes[1].enabled);
        Assert.Equal(RigidbodyConstraints2D.FreezeRotation, Body(p1).constraints);
        Play.Do("wait 10");
        Near(0.8f - 2, target.position.y, 0.11f);
        Play.Do("wait 30");
        Near(0.8f, target.position.y, 0.11f);
    }

    [Fact] // J15: only on the ground, and frozen only once nearly still
    public void Crouch_NotInTheAirAndSlidesUntilSlow()
    {
        Play.Load(1);
        var p = Play.P1;
        Play.Do("press Jump_P1", "wait 5", "hold Vertical_P1 -1", "wait 3");
        Assert.False(p.crouch);
        Play.Do("wait 60");
        Assert.True(p.crouch);
        // A short run left, away from player 2, then down while still fast.
        Play.Do("release Vertical_P1", "hold Horizontal_P1 -1", "wait 20", "release Horizontal_P1", "hold Vertical_P1 -1", "wait 2");
        Assert.True(p.crouch);
        Assert.Equal(RigidbodyConstraints2D.FreezeRotation, Body(p).constraints);
        float x = p.transform.position.x;
        Play.Do("wait 5");
        Assert.True(p.transform.position.x < x - 0.2f);
        Play.Do("wait 30");
        Assert.Equal(RigidbodyConstraints2D.FreezeAll, Body(p).constraints);
        x = p.transform.position.x;
        Play.Do("wait 5");
        Near(x, p.transform.position.x, 1e-4f);
    }

    [Fact] // J16
    public void InputHints_ShowPressedArrowsRedForP1AndBlueForP2()
    {
        Play.Load(1);
        Player p1 = Play.P1, p2 = Play.P2;
        Play.Do("hold Horizontal_P1 1", "hold Vertical_P1 1", "hold Horizontal_P2 -1", "hold Vertical_P2 -1", "wait 1");
        var a = Hints(p1);
        var b = Hints(p2);
        Colour(a[0], 1, 0.5f, 0.5f); Colour(a[1], 1, 1, 1); Colour(a[2], 1, 1, 1); Colour(a[3], 1, 0.5f, 0.5f);
        Colour(b[0], 1, 1, 1); Colour(b[1], 0.5f, 0.5f, 1); Colour(b[2], 0.5f, 0.5f, 1); Colour(b[3], 1, 1, 1);
        Play.Do("hold Horizontal_P1 -1", "hold Vertical_P1 -1", "wait 1");
        Colour(a[0], 1, 1, 1); Colour(a[1], 1, 0.5f, 0.5f); Colour(a[2], 1, 0.5f, 0.5f); Colour(a[3], 1, 1, 1);
        Play.Do("release Horizontal_P1", "release Vertical_P1", "release Horizontal_P2", "release Vertical_P2", "wait 1");
        foreach (var s in a.Concat(b)) Colour(s, 1, 1, 1);
        Assert.True(p1.player_input_sign.activeSelf && p2.player_input_sign.activeSelf);
    }

    [Fact] // J16: support off in the options before the level
    public void InputHints_HiddenAndUnchangedWhenSupportIsOff()
    {
        Play.Load(1);
        GameData.input_support = false;
        Play.Do("hold Horizontal_P1 1", "hold Vertical_P2 1", "wait 2");
        Assert.False(Play.P1.player_input_sign.activeSelf);
        Assert.False(Play.P2.player_input_sign.activeSelf);
        foreach (var s in Hints(Play.P1).Concat(Hints(Play.P2))) Colour(s, 1, 1, 1);
    }

    [Fact] // J18
    public void StandingOnTheOtherPlayer_RaisesWeightAndLeavingLowersIt()
    {
        Play.Load(1);
        Player p1 = Play.P1, p2 = Play.P2;
        Play.Place(p1, 1.5f, 2); // player 2 drops onto the spring, player 1 beside it
        Play.Do("wait 20", "hold Horizontal_P2 -1", "wait 5", "release Horizontal_P2", "wait 40"); // bounced over onto player 1
        Near(2.4f, p2.transform.position.y);
        Assert.True(p2.grounded);
        Assert.Equal(2, p1.player_weight);
        Assert.Equal(2, p2.player_weight);
        Play.Do("hold Horizontal_P2 -1", "wait 25");
        Assert.True(p2.transform.position.x < p1.transform.position.x - 1 && p2.grounded);
        Near(0.8f, p2.transform.position.y);
        Assert.Equal(1, p1.player_weight);
        Assert.Equal(1, p2.player_weight);
    }

    [Fact] // J27
    public void GroundCheck_HoldsGroundedAtAnEdgeTheRaysMiss_ClearsOnLeaving()
    {
        Play.Load(1);
        var p = Play.P1;
        Play.Place(p, 19.75f); // rays at 19.55–19.95 miss the floor starting at 20; the check box reaches 20.05
        Play.Do("wait 10");
        Assert.True(p.grounded);
        Near(0.8f, p.transform.position.y);
        Play.Do("press Jump_P1", "wait 1");
        Assert.True(Body(p).velocity.y > 5);
        Assert.False(p.grounded);
        for (int i = 0; i < 60 && p.transform.position.y > 0.801f; i++) Play.Do("wait 1");
        Assert.True(p.grounded); // set on entering, in the landing step
        Play.Do("wait 10");
        Assert.True(p.grounded);
        Play.Do("hold Horizontal_P1 -1", "wait 10"); // off the edge, away from player 2
        Assert.False(p.grounded);
    }
}
