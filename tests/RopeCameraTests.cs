using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J29–J33: rope between the players, rope shot, grappling hook, camera, background.</summary>
public class RopeCameraTests
{
    static GameObject[] Live(string name) => Engine.Objects.Where(g => g.name == name && g.activeInHierarchy).ToArray();
    static Rigidbody2D Body(Component c) => c.GetComponent<Rigidbody2D>();
    static Vector3 At(Component c) => c.transform.position;
    static void Near(Vector3 expected, Vector3 actual, float tol = 0.01f) =>
        Assert.True((expected - actual).magnitude <= tol, $"expected {expected}, got {actual}");

    [Fact] // J29
    public void Rope_NodesHingedFromPlayer1ToPlayer2_LineFollowsNodes_ExtendLimit()
    {
        Play.Load(1);
        Play.Do("wait 10");
        var rope = Play.Get<rope>("Rope");
        var nodes = Enumerable.Range(0, rope.transform.childCount).Select(i => rope.transform.GetChild(i).gameObject).ToArray();
        Assert.Equal(20, nodes.Length);
        Assert.Same(Body(Play.P1), nodes[0].GetComponent<HingeJoint2D>().connectedBody);
        for (int i = 1; i < 20; i++)
        {
            var hinge = nodes[i].GetComponent<HingeJoint2D>();
            Assert.Same(Body(nodes[i - 1].transform), hinge.connectedBody);
            Near(new Vector2(0.2f, 0), hinge.connectedAnchor);
        }
        var end = nodes[19].GetComponents<HingeJoint2D>();
        Assert.Equal(2, end.Length);
        Assert.Same(Body(Play.P2), end[1].connectedBody);
        // The nodes are falling and the line is redrawn through them.
        Assert.Equal(20, rope.line_renderer.positionCount);
        Assert.True(nodes[0].transform.position.y < 0.7f);
        for (int i = 0; i < 20; i++) Near(nodes[i].transform.position, rope.line_renderer.GetPosition(i), 1e-4f);
        // The players stand max_distance (2) apart: a step apart is refused, a step together is not.
        Assert.True(rope.rope_can_not_extend(0, new Vector2(0.1f, 0)));
        Assert.False(rope.rope_can_not_extend(0, new Vector2(-0.1f, 0)));
        Assert.True(rope.rope_can_not_extend(1, new Vector2(-0.1f, 0)));
        Assert.False(rope.rope_can_not_extend(1, new Vector2(0.1f, 0)));
    }

    [Fact] // J30
    public void RopeShot_UpTiesFourSegmentsToHookPoint_ZAgainRemovesThem()
    {
        Play.Load(1);
        var rc = Play.P1.GetComponent<RopeController>();
        Play.Do("wait 2", "hold Vertical", "press Z", "release Vertical");
        var bullet = Live("RopeBullet").Single();
        Near(new Vector2(0, 15), Body(bullet.transform).velocity);
        for (int i = 0; i < 20 && rc.bindObject == null; i++) Play.Do("wait 1");
        var anchor = rc.bindObject;
        Assert.True(anchor != null && bullet == null);
        Assert.InRange(anchor.transform.position.y, 3.6f, 3.9f); // at HookPoint's underside
        Assert.Equal(0f, anchor.transform.position.x, 1e-3f);
        Assert.Equal(4, Live("RopeSegment").Length);
        var seg = rc.rope;
        Vector3 p1 = At(Play.P1), gap = (anchor.transform.position - p1) / 5;
        for (int i = 0; i < 4; i++)
        {
            Near(p1 + gap * (i + 1), seg[i].transform.position);
            var link = seg[i].GetComponents<DistanceJoint2D>();
            Assert.Same(i < 3 ? Body(seg[i + 1].transform) : Body(anchor.transform), link[0].connectedBody);
            Assert.Equal(i < 3 ? 0.1f : 0.05f, link[0].distance, 1e-4f);
            Assert.True(link[0].maxDistanceOnly && !link[0].autoConfigureDistance);
        }
        var toPlayer = seg[0].GetComponents<DistanceJoint2D>()[1];
        Assert.Same(Body(Play.P1), toPlayer.connectedBody);
        Assert.Equal(0.05f, toPlayer.distance, 1e-4f);

        Play.Do("press Z");
        Assert.Empty(Live("RopeSegment"));
        Assert.True(rc.bindObject == null);
    }

    [Fact] // J30 rules
    public void RopeShot_DiagonalMissIsDestroyedPastFiveUnits_ZInFlightIgnored()
    {
        Play.Load(1);
        var rc = Play.P1.GetComponent<RopeController>();
        Play.Do("wait 2", "hold Horizontal", "hold Vertical", "press Z", "release Horizontal", "release Vertical", "press Z");
        var bullet = Live("RopeBullet").Single();
        Vector2 v = Body(bullet.transform).velocity;
        Assert.Equal(v.x, v.y, 1e-4f);
        Assert.Equal(15f, v.magnitude, 0.01f);
        Play.Do("wait 15"); // 16 steps of 0.3: 4.8 out
        Assert.True(bullet != null);
        Near(At(Play.P1) + (Vector3)v.normalized * 4.8f, At(bullet.transform));
        Play.Do("wait 1");
        Assert.True(bullet == null && rc.bindObject == null);
        Assert.Empty(Live("RopeSegment"));
        Play.Do("press Z");
        Assert.Single(Live("RopeBullet"));
    }

    [Fact] // J31
    public void Grapple_AimUpFiresAndHooksHookPoint_XReelsIn_ZReleases()
    {
        Play.Load(1);
        var g = Play.P2.GetComponent<grapping>();
        var spring = Play.P2.GetComponent<SpringJoint2D>();
        var cross = g.crosshair.transform;
        Play.Do("wait 2");
        Vector3 p2 = At(Play.P2);
        Near(p2 + new Vector3(3, 0), cross.position);
        Play.Do("hold UpArrow", "wait 12", "release UpArrow", "wait 1"); // 90 - 12 * 5 = 30 degrees from up
        Vector3 aim = new Vector3(0.5f, Mathf.Sqrt(3) / 2);
        Near(p2 + 3 * aim, cross.position);

        Play.Do("press Z");
        Assert.True(g.line.enabled && !spring.enabled);
        Assert.Equal(5f, g.distance, 1e-3f);
        Near(p2 + 5 * aim, g.line.GetPosition(1));
        Play.Do("wait 1");
        float reach = (3.8f - p2.y) / aim.y; // to HookPoint's underside
        Vector3 hit = p2 + reach * aim;
        Assert.True(spring.enabled);
        Assert.Same(Play.Get<Rigidbody2D>("HookPoint"), spring.connectedBody);
        Near(hit - Play.Obj("HookPoint").transform.position, spring.connectedAnchor);
        Assert.Equal(reach, spring.distance, 0.01f);

        Play.Do("hold X", "wait 10", "release X"); // by 0.5 a frame while above 0.5
        Assert.Equal(reach - 3f, spring.distance, 0.01f);
        Play.Do("press Z");
        Assert.False(spring.enabled || g.line.enabled);
        Assert.Equal(0f, g.distance);
    }

    [Fact] // J31 rules
    public void Grapple_MissResetsPastMaxDistance_ZCancels_BodilessGroundNotHooked_UpWhenFacingLeft()
    {
        Play.Load(1);
        var g = Play.P2.GetComponent<grapping>();
        var spring = Play.P2.GetComponent<SpringJoint2D>();
        Play.Do("wait 2");
        Vector3 p2 = At(Play.P2);
        Play.Do("press Z", "wait 1");
        Assert.Equal(10f, g.distance, 1e-3f);
        Near(p2 + new Vector3(10, 0), g.line.GetPosition(1));
        Assert.True(g.line.enabled);
        Play.Do("wait 1"); // 15 > max_distance 10
        Assert.False(g.line.enabled || spring.enabled);
        Assert.Equal(0f, g.distance);

        Play.Do("press Z", "press Z");
        Assert.False(g.line.enabled);
        Assert.Equal(0f, g.distance);

        Play.Do("hold DownArrow", "wait 18", "release DownArrow", "wait 1");
        Near(p2 + new Vector3(0, -3), g.crosshair.transform.position);
        Play.Do("press Z", "wait 1"); // the ray meets the floor, which has no body
        Assert.True(g.line.enabled && !spring.enabled);

        Play.Do("wait 1", "hold DownArrow", "wait 18", "release DownArrow", "press Horizontal_P2 -1", "hold UpArrow", "wait 2", "release UpArrow", "wait 1");
        Assert.True(Play.P2.transform.localScale.x < 0);
        Vector3 d = g.crosshair.transform.position - At(Play.P2); // 270 + 10: up and to the left
        Near(3 * new Vector3(-Mathf.Cos(10 * Mathf.Deg2Rad), Mathf.Sin(10 * Mathf.Deg2Rad)), d);
    }

    [Fact] // J32
    public void Camera_SmoothlyFollowsPlayer1_HeldAtLowerYBound()
    {
        Play.Load(1);
        var cam = Play.Obj("Main Camera").transform;
        Play.Do("wait 2", "hold Horizontal_P1", "wait 15", "release Horizontal_P1");
        Assert.InRange(cam.position.x, 0.1f, At(Play.P1).x - 0.3f); // lags behind player 1, not toward player 2
        Play.Do("wait 100");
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
        Assert.Equal(cam.position.x, bg.transform.position.x, 1e-5f);
        Assert.True(cam.position.x > 0.3f);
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
        Near(new Vector3(22, 2, -10), cam.position, 1e-4f);
        Play.Do("hold Horizontal_P1", "wait 20", "release Horizontal_P1");
        Assert.True(At(Play.P1).x > 25);
        Near(new Vector3(22, 2, -10), cam.position, 1e-4f);
        Assert.Equal(22f, bg.transform.position.x, 1e-4f);
        Assert.Equal(0f, bg.GetComponent<Renderer>().material.mainTextureOffset.x);
    }
}
