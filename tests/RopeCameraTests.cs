/*
 * Loads scene 1 through Play and drives it only with typed commands, checking the rope hinged
 * between the two players, player 1's rope shot, player 2's grappling hook, the main camera and
 * the scrolling background. Every test starts from Play.Load(1), so each one sees the scene
 * freshly built. The helpers below find active objects by name, read bodies and positions, and
 * compare vectors within a tolerance. Many expected numbers are traced from a step of 0.02 seconds
 * and from spots in the level, such as the HookPoint's underside at y 3.8.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J29–J33: rope between the players, rope shot, grappling hook, camera, background.</summary>
public class RopeCameraTests
{
    /// <summary>
    /// Inactive copies are left out, so an empty array means that none of the named objects is in
    /// play.
    /// </summary>
    static GameObject[] Live(string name) => Engine.Objects.Where(g => g.name == name && g.activeInHierarchy).ToArray();
    static Rigidbody2D Body(Component c) => c.GetComponent<Rigidbody2D>();
    static Vector3 At(Component c) => c.transform.position;
    /// <summary>
    /// The whole difference vector is measured against the tolerance, not each axis on its own;
    /// Vector2 arguments widen to Vector3 with z 0.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float tol = 0.01f) =>
        Assert.True((expected - actual).magnitude <= tol, $"expected {expected}, got {actual}");

    [Fact] // J29
    public void Rope_NodesHingedFromPlayer1ToPlayer2_LineFollowsNodes_ExtendLimit()
    {
        Play.Load(1);
        Play.Do("wait 30");
        var rope = Play.Get<rope>("Rope");
        // The loop below relies on these coming back in chain order, with node 0 nearest player 1.
        var nodes = rope.GetComponentsInChildren<Rigidbody2D>().Select(b => b.gameObject).ToArray();
        var line = rope.line_renderer;
        Vector3 p1 = At(Play.P1), p2 = At(Play.P2);
        Assert.True(nodes.Length == 20 && line.positions.Length == 20);
        // Hinged from player 1 on; the line runs through the nodes, between the players.
        for (int i = 0; i < 20; i++)
        {
            var hinge = nodes[i].GetComponent<HingeJoint2D>();
            // Node 0 hangs from player 1 at the player's origin, and each later node hangs 0.2
            // along x from the node before it, which is the length of one link.
            Assert.Same(Body(i > 0 ? nodes[i - 1].transform : Play.P1.transform), hinge.connectedBody);
            Near(new Vector2(i > 0 ? 0.2f : 0, 0), hinge.connectedAnchor);
            Near(nodes[i].transform.position, line.positions[i], 1e-4f);
            // The 0.01 of slack lets the end points sit exactly on the players.
            Assert.InRange(line.positions[i].x, p1.x - 0.01f, p2.x + 0.01f);
        }
        // Only the last node carries a second hinge, and that hinge closes the chain onto player
        // 2.
        var end = nodes[19].GetComponents<HingeJoint2D>();
        Assert.Equal(2, end.Length);
        Assert.Same(Body(Play.P2), end[1].connectedBody);
        Near(p1, line.positions[0]);
        Near(p2, line.positions[19]);
        // 1.6 apart, under max_distance 2: 0.6 more is refused, 0.1 is not.
        foreach (var (who, step) in new[] { (0, -0.1f), (1, 0.1f) })
            Assert.True(rope.rope_can_not_extend(who, new Vector2(6 * step, 0)) && !rope.rope_can_not_extend(who, new Vector2(step, 0)));
        Play.Do("hold Horizontal_P1 -1", "wait 60"); // stops at the reach, 19 links of 0.2, dragging player 2
        // The 19 links of 0.2 give a full reach of 3.8, so the gap settles between 3.7 and 4.
        Assert.InRange(At(Play.P2).x - At(Play.P1).x, 3.7f, 4f);
        Assert.True(At(Play.P2).x < 0.5f);
    }

    [Fact] // J30
    public void RopeShot_UpTiesFourSegmentsToHookPoint_ZAgainRemovesThem()
    {
        Play.Load(1);
        var rc = Play.P1.GetComponent<RopeController>();
        // Holding Vertical aims the shot straight up, which gives the bullet a velocity of (0,
        // 15).
        Play.Do("wait 2", "hold Vertical", "press Z", "release Vertical");
        var bullet = Live("RopeBullet").Single();
        Near(new Vector2(0, 15), Body(bullet.transform).velocity);
        // This polls for up to 20 steps until the bullet has tied on.
        for (int i = 0; i < 20 && rc.bindObject == null; i++) Play.Do("wait 1");
        var anchor = rc.bindObject;
        // A destroyed Unity object compares equal to null, so this checks that the bullet is gone.
        Assert.True(anchor != null && bullet == null);
        // The gap is a fifth of the span from player to anchor, so the four segments split that
        // span into five equal parts.
        Vector3 at = At(anchor.transform), p1 = At(Play.P1), gap = (at - p1) / 5;
        Near(new Vector3(0, 3.8f), at); // at HookPoint's underside
        Assert.Equal(4, Live("RopeSegment").Length);
        var seg = rc.rope;
        for (int i = 0; i < 4; i++)
        {
            Near(p1 + gap * (i + 1), seg[i].transform.position);
            var link = seg[i].GetComponents<DistanceJoint2D>();
            // Each segment links to the next one by a joint of at most 0.1, and the last segment
            // links to the anchor by a joint of at most 0.05; because the joints set only a
            // maximum distance, the rope can go slack.
            Assert.Same(i < 3 ? Body(seg[i + 1].transform) : Body(anchor.transform), link[0].connectedBody);
            Assert.Equal(i < 3 ? 0.1f : 0.05f, link[0].distance, 1e-4f);
            Assert.True(link[0].maxDistanceOnly && !link[0].autoConfigureDistance);
        }
        // The first segment's second joint ties the rope back to player 1, again at a length of
        // 0.05.
        var toPlayer = seg[0].GetComponents<DistanceJoint2D>()[1];
        Assert.Same(Body(Play.P1), toPlayer.connectedBody);
        Assert.Equal(0.05f, toPlayer.distance, 1e-4f);
        Play.Do("wait 40"); // the anchor stays, the 0.4 of rope hangs from it, pulling player 1 up
        Near(at, At(anchor.transform));
        // The links add up to 0.05 + 3 × 0.1 + 0.05 = 0.4, so no segment can hang further than
        // that below the anchor.
        Assert.All(seg, s => Assert.InRange(s.transform.position.y, at.y - 0.4f, at.y));
        Assert.Equal(3f, At(Play.P1).y, 0.01f); // its top at the hook's underside

        Play.Do("press Z");
        Assert.Empty(Live("RopeSegment"));
        Assert.True(rc.bindObject == null);
    }

    [Fact] // J30 rules
    public void RopeShot_DiagonalMissIsDestroyedPastFiveUnits_ZInFlightIgnored()
    {
        Play.Load(1);
        var rc = Play.P1.GetComponent<RopeController>();
        // The second Z comes while the bullet is still in flight, and it must not fire another
        // shot or cut the first one short.
        Play.Do("wait 2", "hold Horizontal -1", "hold Vertical", "press Z", "release Horizontal", "release Vertical", "press Z");
        var bullet = Live("RopeBullet").Single();
        Vector2 v = Body(bullet.transform).velocity; // up-left, past the HookPoint
        // Equal parts of left and up make a 45° shot at the speed of 15.
        Assert.Equal(-v.x, v.y, 1e-4f);
        Assert.Equal(15f, v.magnitude, 0.01f);
        Play.Do("wait 15"); // 16 steps of 0.3: 4.8 out
        Assert.True(bullet != null);
        Near(At(Play.P1) + (Vector3)v.normalized * 4.8f, At(bullet.transform));
        // One more step takes the bullet to 5.1 units out, which is past 5, so it is destroyed
        // without tying on.
        Play.Do("wait 1");
        Assert.True(bullet == null && rc.bindObject == null);
        Assert.Empty(Live("RopeSegment"));
        // Once the first bullet is gone, Z fires a new shot.
        Play.Do("press Z");
        Assert.Single(Live("RopeBullet"));
    }

    [Fact] // J30 rules: a body off the ground layer is tied to itself; zones without a body are passed
    public void RopeShot_PassesTheMonstersZones_TiesToItsBody()
    {
        Play.Load(1);
        // From x -11, a shot to the left reaches the Monster.
        Play.Place(Play.P1, -11);
        var rc = Play.P1.GetComponent<RopeController>();
        Play.Do("wait 2", "hold Horizontal -1", "press Z", "release Horizontal");
        for (int i = 0; i < 16 && rc.bindObject == null; i++) Play.Do("wait 1");
        Assert.Same(Play.Obj("Monster"), rc.bindObject);
        // The fourth and last segment's joint holds the Monster's own body, not a fixed anchor.
        Assert.Same(Play.Get<Rigidbody2D>("Monster"), rc.rope[3].GetComponents<DistanceJoint2D>()[0].connectedBody);
    }

    [Fact] // J31
    public void Grapple_AimUpFiresAndHooksHookPoint_XReelsIn_ZReleases()
    {
        Play.Load(1);
        // At x 0, player 2 stands under the HookPoint.
        Play.Place(Play.P2, 0); // so the shot meets the HookPoint
        var g = Play.P2.GetComponent<grapping>();
        var spring = Play.P2.GetComponent<SpringJoint2D>();
        var cross = g.crosshair.transform;
        Play.Do("wait 2");
        // The aim starts pointing right, with the crosshair 3 units ahead.
        Near(At(Play.P2) + new Vector3(3, 0), cross.position);
        Play.Do("hold UpArrow", "wait 12", "release UpArrow", "wait 1"); // 90 - 12 * 5 = 30 degrees from up
        // 30 degrees from up gives (sin 30°, cos 30°).
        Vector3 aim = new Vector3(0.5f, Mathf.Sqrt(3) / 2);
        Near(At(Play.P2) + 3 * aim, cross.position);

        Play.Do("press Z");
        // Firing shows the line, but the spring stays off until a hit.
        Assert.True(g.line.enabled && !spring.enabled);
        Assert.Equal(5f, g.distance, 1e-3f);
        Vector3 p2 = g.line.positions[0];
        Near(p2 + 5 * aim, g.line.positions[1]);
        Play.Do("wait 1");
        // The ray's length at the point where it crosses y 3.8.
        float reach = (3.8f - p2.y) / aim.y; // to HookPoint's underside
        Vector3 hit = p2 + reach * aim;
        var hook = Play.Get<Rigidbody2D>("HookPoint");
        Assert.True(spring.enabled);
        Assert.Same(hook, spring.connectedBody);
        // The anchor is stored as an offset from the hook's position.
        Near(hit - At(hook), spring.connectedAnchor);
        Near(hit, g.line.positions[1]); // the line ends there
        Assert.Equal(reach, spring.distance, 0.01f);

        Play.Do("hold X", "wait 10", "release X"); // by 0.5 a frame while above 0.5
        Assert.Equal(reach - 3f, spring.distance, 0.01f);
        Assert.Equal(3f, At(Play.P2).y, 0.01f); // lifted: its top at the hook's underside
        Play.Do("press Z");
        // Z releases the hook, turning the spring and the line off and resetting the distance.
        Assert.False(spring.enabled || g.line.enabled);
        Assert.Equal(0f, g.distance);
    }

    [Fact] // J31 rules
    public void Grapple_MissResetsPastMaxDistance_ZCancels_BodilessGroundNotHooked_UpWhenFacingLeft()
    {
        Play.Load(1);
        var g = Play.P2.GetComponent<grapping>();
        var spring = Play.P2.GetComponent<SpringJoint2D>();
        Play.Do("wait 2", "press Z", "wait 1");
        // A shot that hits nothing travels 10 in its first step, along the default aim to the
        // right.
        Assert.Equal(10f, g.distance, 1e-3f);
        Near(g.line.positions[0] + new Vector3(10, 0), g.line.positions[1]);
        Assert.True(g.line.enabled);
        Play.Do("wait 1"); // 15 > max_distance 10
        Assert.False(g.line.enabled || spring.enabled);
        Assert.Equal(0f, g.distance);

        // Two presses of Z in one go fire and then cancel, which leaves nothing shown.
        Play.Do("press Z", "press Z");
        Assert.False(g.line.enabled);
        Assert.Equal(0f, g.distance);

        Play.Do("hold DownArrow", "wait 18", "release DownArrow", "wait 1");
        // 18 steps of 5 degrees turn the aim a full 90 degrees, down from the right.
        Near(At(Play.P2) + new Vector3(0, -3), g.crosshair.transform.position);
        Play.Do("press Z", "wait 1"); // the ray meets the floor, which has no body
        // The line reaches the floor, but with no body to join, the spring stays off.
        Assert.True(g.line.enabled && !spring.enabled);

        Play.Do("wait 1", "hold DownArrow", "wait 18", "release DownArrow", "press Horizontal_P2 -1", "hold UpArrow", "wait 2", "release UpArrow", "wait 1");
        Assert.True(Play.P2.transform.localScale.x < 0);
        Vector3 d = g.crosshair.transform.position - At(Play.P2); // 270 + 10: up and to the left
        // Facing left mirrors the aim, so 10 degrees above horizontal points to the left.
        Near(3 * new Vector3(-Mathf.Cos(10 * Mathf.Deg2Rad), Mathf.Sin(10 * Mathf.Deg2Rad)), d);
    }

    [Fact] // J32
    public void Camera_SmoothlyFollowsPlayer1_HeldAtLowerYBound()
    {
        Play.Load(1);
        var cam = Play.Obj("Main Camera").transform;
        Play.Do("wait 2", "hold Horizontal_P1", "wait 15", "release Horizontal_P1");
        // Smoothing keeps the camera behind player 1, and it does not move toward player 2.
        Assert.InRange(cam.position.x, 0.1f, At(Play.P1).x - 0.3f); // lags behind player 1, not toward player 2
        Play.Do("wait 100");
        // The camera's y is held at the lower bound of 2, and its z stays at -10.
        Near(new Vector3(At(Play.P1).x, 2, -10), cam.position); // player 1 stands at y 0.8, below minCameraPos.y 2
    }

    [Fact] // J33
    public void Background_ScrollsByPlayerMoveTimesSpeed_AndKeepsCameraX()
    {
        Play.Load(1);
        var cam = Play.Obj("Main Camera").transform;
        var bg = Play.Obj("Background");
        Play.Do("wait 2", "hold Horizontal_P1", "wait 1");
        float from = At(Play.P1).x; // the camera first moves a frame after the player
        Play.Do("wait 14", "release Horizontal_P1", "wait 5");
        // The background's x copies the camera's x.
        Assert.Equal(cam.position.x, bg.transform.position.x, 1e-5f);
        Assert.True(cam.position.x > 0.3f);
        // The texture offset scrolls by player 1's movement times 0.01, counted from the step in
        // which the camera began to follow.
        Assert.Equal((At(Play.P1).x - from) * 0.01f, bg.GetComponent<Renderer>().material.mainTextureOffset.x, 1e-5f);
    }

    [Fact] // J32/J33 rules: with the camera held at a bound the background does not scroll
    public void AtRightBound_CameraStopsAt22_BackgroundStopsScrolling()
    {
        Play.Load(1);
        Play.Place(Play.P1, 24);
        var cam = Play.Obj("Main Camera").transform;
        var bg = Play.Obj("Background");
        Play.Do("wait 100");
        // With player 1 at x 24, the camera clamps at its right bound of x 22.
        Near(new Vector3(22, 2, -10), cam.position, 1e-4f);
        Play.Do("hold Horizontal_P1", "hold Horizontal_P2", "wait 20");
        Assert.True(At(Play.P1).x > 25);
        Near(new Vector3(22, 2, -10), cam.position, 1e-4f);
        Assert.Equal(22f, bg.transform.position.x, 1e-4f);
        // While the camera is held at the bound, the offset stays at 0 even though player 1 moves
        // past x 25.
        Assert.Equal(0f, bg.GetComponent<Renderer>().material.mainTextureOffset.x);
    }
}
