/*
 * Plays scene 1 through typed commands and checks the hazards, devices and monster through their
 * physics: velocities, positions, health and sounds after set numbers of frames. Until steps one
 * frame at a time and returns the count. Several tests turn that count into waits against an
 * object's own timing fields, dividing a time by 0.02 s per frame or multiplying it by 50. Bullets
 * are found by scanning Engine.Objects for active ones.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// J19–J26 and J28: the level's hazards, devices and monster, played through typed commands.
/// </summary>
public class ObjectTests
{
    static Vector2 V(Component c) => c.GetComponent<Rigidbody2D>().velocity;
    static float X(Component c) => c.transform.position.x;
    static float Y(Component c) => c.transform.position.y;
    /// <summary>
    /// The check passes when actual lies within tol of expected, with both ends included.
    /// </summary>
    static void Near(float expected, float actual, float tol = 0.02f) => Assert.InRange(actual, expected - tol, expected + tol);

    // Runs single frames until the condition holds; returns the frames taken.
    static int Until(Func<bool> done, int max = 300)
    {
        // Counting from 1 and testing after each frame makes the return value the number of frames
        // run. A condition that is true from the start still costs one frame.
        for (int i = 1; i <= max; i++)
        {
            Play.Do("wait 1");
            if (done()) return i;
        }
        throw new Xunit.Sdk.XunitException("condition not reached in " + max + " frames");
    }

    /// <summary>
    /// Walk(0) stops both players, while −1 and 1 walk them left and right together.
    /// </summary>
    static void Walk(int d) => Play.Do("hold Horizontal_P1 " + d, "hold Horizontal_P2 " + d);

    /// <summary>
    /// Only bullets active in the hierarchy are counted, so a switched-off bullet drops out of the
    /// list.
    /// </summary>
    static GameObject[] Bullets() => Engine.Objects.Where(g => g.name == "TurretBullet" && g.activeInHierarchy).ToArray();

    [Fact] // J19
    public void Spikes_Player2WalkingIn_HurtItOnceAndKnockItBack()
    {
        Play.Load(1);
        var p = Play.P2;
        Play.Do("wait 20"); // the rope settles
        Play.Place(Play.P1, 7.95f); // player 2 by the spikes
        Play.Do("hold Horizontal_P2");
        Until(() => p.current_health < 3);
        Assert.True(p.GetComponent<Animation>().IsPlaying("red_flash"));
        var away = (p.transform.position - Play.Obj("Spikes").transform.position).normalized;
        Play.Do("wait 1");
        // The expected speed is 150 × away.x × 0.02 = 3 × away.x, e.g. −3 when away points
        // straight along −x. The 0.15 of slack allows for the rope.
        Near(150 * away.x * 0.02f, V(p).x, 0.15f); // less the rope's share
        Play.Do("release Horizontal_P2", "wait 20");
        Assert.True(X(p) < 9.6f, "stays on its side of the spikes, at " + X(p));
        Assert.Equal(2, p.current_health);
        Assert.Equal(3, Play.P1.current_health);
    }

    [Fact] // J20
    public void Hole_FallingIn_KillsPlayer2_FrozenAndUnhurt()
    {
        Play.Load(1);
        var p = Play.P2;
        Play.Place(Play.P1, 16.45f); // out of the turret's cone
        Play.Do("hold Horizontal_P2");
        Until(() => p.current_health < 3, 60);
        Assert.Equal(0, p.current_health); // at once, not a point at a time
        Assert.True(p.dead);
        Assert.InRange(Y(p), -1.5f, 0);
        float x = X(p);
        Play.Do("wait 30");
        // Over 30 frames x moves by less than 1e-4, so the dead player is held in place.
        Near(x, X(p), 1e-4f);
        Assert.False(p.GetComponent<Animation>().IsPlaying("red_flash")); // not hurt again
        Assert.Equal(3, Play.P1.current_health);
    }

    [Fact] // J21
    public void Spring_FallOnItsEdge_ZeroesFallSpeedThenImpulse13AndSound()
    {
        Play.Load(1);
        var sound = Play.Get<AudioSource>("SpringSound");
        Play.Place(Play.P1, 2.61f, 3.1f); // its right side just over the spring's left edge
        float fall = 0;
        // fall keeps the last downward speed before the bounce, which is the speed the spring met.
        Until(() => { var v = V(Play.P1).y; if (v > 0) return true; fall = v; return false; });
        Assert.True(fall < -5, "was falling, " + fall);
        // The result is 13 itself, not 13 added to the fall: a −6 fall left in place would give 7.
        Near(13, V(Play.P1).y);
        Assert.True(sound.isPlaying);
    }

    [Fact] // J22
    public void Turret_PlayerInCone_OneShotPerReload_BulletStopsAtPlayer()
    {
        Play.Load(1);
        var turret = Play.Get<TurretAI>("Turret");
        Play.Place(Play.P1, 11.6f);
        Until(() => Bullets().Length > 0);
        Play.Do("wait 3");
        var shot = Assert.Single(Bullets());
        Near(-turret.bullet_speed, V(shot.transform).x);
        Near(1.2f, Y(shot.transform));
        // flight counts frames from the bullet's first sighting to its disappearance: the 3 frames
        // waited plus those Until took.
        int flight = Until(() => Bullets().Length == 0) + 3;
        Assert.Equal(2, Play.P2.current_health); // hit first
        int reload = (int)(turret.reload_time / 0.02f);
        // Counting from the first sighting, this wait reaches reload − 5 frames with no bullet
        // out. The next 12 frames reach reload + 7, by which time exactly one new bullet must be
        // out. With reload_time 2, that window is 95 to 107 frames.
        Play.Do("wait " + (reload - flight - 5));
        Assert.Empty(Bullets());
        Play.Do("wait 12");
        Assert.Single(Bullets());
    }

    [Fact] // J23
    public void PressureButton_SwapsBlocksForResetTime_NoSecondPressWhileDown()
    {
        Play.Load(1);
        GameObject a = Play.Obj("BlockA"), b = Play.Obj("BlockB");
        SpriteRenderer up = Play.Get<SpriteRenderer>("ButtonUp"), down = Play.Get<SpriteRenderer>("ButtonDown");
        var sound = Play.Get<AudioSource>("ButtonSound");
        var button = Play.Get<block_control>("PressureButton");
        Walk(-1);
        Until(() => b.activeSelf);
        Walk(0);
        Assert.False(a.activeSelf);
        Assert.Equal(0, up.color.a);
        Assert.Equal(1, down.color.a);
        Assert.True(sound.isPlaying);

        sound.Stop();
        Walk(1);
        int walk = Until(() => X(Play.P1) > -2.6f); // off the button
        Walk(-1);
        walk += Until(() => X(Play.P1) < -3.3f); // and back on
        Walk(0);
        Play.Do("wait 5");
        Assert.False(sound.isPlaying); // no second press while down
        Assert.True(b.activeSelf);

        // The press was about walk + 5 frames ago, so this wait brings the time since the press to
        // about reset_time × 50 − 5 frames. The next 10 frames pass the reset.
        Play.Do("wait " + (button.reset_time * 50 - walk - 10));
        Assert.True(b.activeSelf);
        Play.Do("wait 10");
        Assert.True(a.activeSelf);
        Assert.False(b.activeSelf);
        Assert.Equal(1, up.color.a);
        Assert.Equal(0, down.color.a);
        Assert.True(sound.isPlaying);
    }

    [Fact] // J24
    public void BreakingBlock_HoldsOnePlayer_FallsUnderBoth()
    {
        Play.Load(1);
        var block = Play.Get<Rigidbody2D>("BreakingBlock");
        Play.Place(Play.P2, -6.6f); // on it; player 1 and the rope's slack off it
        Play.Do("wait 20", "hold Horizontal_P1");
        Until(() => X(Play.P1) > -8.5f, 60); // not on it yet
        // While only player 2 stands on it, the block is frozen at y −0.5. Within 5 frames of
        // player 1 passing x −8.5, its constraints must be lifted.
        Assert.Equal(RigidbodyConstraints2D.FreezeAll, block.constraints);
        Near(-0.5f, Y(block));
        Until(() => block.constraints == RigidbodyConstraints2D.None, 5);
        Play.Do("wait 20");
        Assert.True(Y(block) < -1, "falls, at " + Y(block));
    }

    [Fact] // J25
    public void Ledge_GrabSnapsToCell_JumpDrops_NoRegrabForFallTime_LeavingClears()
    {
        Play.Load(1);
        var p = Play.P2;
        var ledge = Play.Get<Grab>("Ledge");
        Play.Do("wait 20");
        Play.Place(p, 6);
        Play.Do("hold Horizontal_P2");
        Until(() => p.grab);
        Play.Do("release Horizontal_P2", "wait 10");
        Near(1.2f, Y(p), 0.001f); // 0.8 rounds to cell 1.0, plus 0.2
        Assert.True(p.grab);

        Play.Do("press Jump_P2");
        Assert.False(p.grab);
        // This converts fall_time into frames. The player is tested at falls − 10 and at falls +
        // 10, on either side of the end of the no-regrab time.
        int falls = (int)(ledge.fall_time / 0.02f);
        Play.Do("wait " + (falls - 10));
        Assert.False(p.grab);
        Near(0.8f, Y(p)); // dropped to the floor inside the ledge trigger
        Play.Do("wait 20");
        Assert.True(p.grab);
        Near(1.2f, Y(p), 0.001f);

        Play.Do("hold Horizontal_P2");
        Until(() => !p.grab);
        Assert.True(X(p) > 7.85f, "left the trigger, at " + X(p));
    }

    [Fact] // J26
    public void GroundStrip_Keeps70PercentOfHorizontalSpeed()
    {
        Play.Load(1);
        Walk(-1);
        float prev = 0;
        // This watches for the first frame where a speed already past −4 loses more than a tenth
        // of itself; for example, a prev of −5 followed by a v above −4.5. prev then holds the
        // speed just before the strip.
        Until(() => { float v = V(Play.P1).x; bool drop = prev < -4 && v > prev * 0.9f; if (!drop) prev = v; return drop; });
        // The strip keeps 70 % of the speed, so −5 becomes −3.5.
        Near(prev * 0.7f, V(Play.P1).x);
        Assert.InRange(X(Play.P1), -4.3f, -4.1f);
        Play.Do("wait 15");
        Assert.InRange(V(Play.P1).x, -1.3f, -0.9f);
    }

    [Fact] // J28
    public void Monster_Patrols_TurnsAtTheEdgeAndAtTheWall()
    {
        Play.Load(1);
        var m = Play.Get<Monster>("Monster");
        float top = 0;
        // top records the highest horizontal speed until the monster turns left.
        Until(() => { top = Math.Max(top, Math.Abs(V(m).x)); return !m.MoveToRight; }, 250);
        // The speed may overshoot max_Speed by at most speed × 0.02 + 0.01. With max_Speed 3 and
        // speed 20, that allows up to 3.41.
        Assert.InRange(top, m.max_Speed, m.max_Speed + m.speed * 0.02f + 0.01f);
        Assert.InRange(X(m), -9.3f, -8.3f); // the MoveCheck left FloorLeft's end
        Play.Do("wait 50");
        Assert.True(m.transform.localScale.x < 0 && V(m).x < -2, "walks back, " + V(m));
        Until(() => m.MoveToRight, 400);
        Assert.InRange(X(m), -19.6f, -19); // the BlockDetect met the wall
        Play.Do("wait 50");
        Assert.True(m.transform.localScale.x > 0 && V(m).x > 2, "walks away from the wall, " + V(m));
    }

    [Fact] // J28
    public void Monster_FacesPlayerBehind_LungesAndHurtsOnContact()
    {
        Play.Load(1);
        var m = Play.Get<Monster>("Monster");
        // Player 1 goes to x −19.6, by the wall the patrol test found, which puts it behind the
        // monster.
        Play.Place(Play.P1, -19.6f);
        Play.Do("wait 3");
        Assert.True(!m.MoveToRight && m.transform.localScale.x < 0, "turned to the player behind");
        Until(() => m.Attack_Start, 60);
        Play.Do("wait 1");
        Assert.True(V(m).x < -7 && V(m).y > 4, "lunged, " + V(m));
        Until(() => Play.P2.current_health < 3, 30);
        Assert.Equal(2, Play.P2.current_health);
        Play.Do("wait 1");
        Assert.True(V(Play.P2).x < -1 && V(m).x > 1, "both knocked apart");
        float drift = V(m).x;
        Play.Do("wait 40"); // recovering: no patrol force
        Near(drift, V(m).x);
        Play.Do("wait " + (int)(m.recovery_time * 50));
        Assert.True(V(m).x < drift - 0.5f, "patrols again");
    }

    [Fact] // J28
    public void Monster_Damage_LowersHealthAndKnocksBackOnce_EvenWhenPaused_DiesAtZero()
    {
        Play.Load(1);
        Play.Do("wait 1", "press Pause");
        var m = Play.Get<Monster>("Monster");
        // Damage runs on its own thread, so a call that blocks on the pause fails after 5 s
        // instead of hanging the test run.
        var hit = new System.Threading.Thread(() => m.Damage(30)) { IsBackground = true };
        hit.Start();
        Assert.True(hit.Join(5000), "hangs while paused");
        Assert.Equal(70, m.current_health);
        Assert.True(m.GetComponent<Animation>().IsPlaying("red_flash"));
        Play.Do("press Pause", "wait 2"); // the push lands after resuming
        // The push shows on player 1 as an x speed near 150 × 0.02 = 3.
        Near(150 * 0.02f, V(Play.P1).x, 0.5f);
        // 70 − 80 would go below zero, so health stops at 0, and the further 5 leaves it there.
        m.Damage(80);
        m.Damage(5);
        Assert.Equal(0, m.current_health);
        Play.Do("wait 1");
        // One frame later the dead monster is destroyed, which Unity's equality reports as null.
        Assert.True(m == null);
    }
}
