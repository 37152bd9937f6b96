/*
 * Builds each tween sample of the example through Program.Start and checks positions and scales at
 * set step counts. Test parallelization is turned off for the whole assembly, because Engine, Time
 * and the game data are static state that every test shares.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SampleTests
{
    // Builds the sample's scene as `dotnet run --project example -- NAME` does.
    static Transform Start(string sample, string name)
    {
        // Time.timeScale is shared by all tests, so it is reset before each sample is built.
        Time.timeScale = 1;
        Program.Start(sample);
        return Play.Obj(name).transform;
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 0.01f, $"expected {expected}, got {actual}");
    }

    [Fact] // J34
    public void Basics_BothCubesMoveByRelativeOffsetAndYoyoBack()
    {
        Transform a = Start("Basics", "cubeA"), b = Play.Obj("cubeB").transform;
        Play.Do("wait 25");
        Vector3 da = a.position - new Vector3(1, 0, 0), db = b.position - new Vector3(0, 1, 0);
        // Both cubes have moved by the same offset from their starts.
        Near(da, db);
        Assert.True(da.y > 0.5f && da.y < 2f);
        // An x equal to -y means the path runs up and to the left.
        Assert.Equal(-da.y, da.x, 3);
        Play.Do("wait 25");
        // 50 steps is the tween's end, where cube A has moved (-2, 2) from (1, 0, 0).
        Near(new Vector3(-1, 2, 0), a.position);
        Near(new Vector3(-2, 3, 0), b.position);
        Play.Do("wait 50");
        // A further 50 steps yoyo the cubes back to their starts.
        Near(new Vector3(1, 0, 0), a.position);
        Near(new Vector3(0, 1, 0), b.position);
    }

    [Fact] // J35
    public void Sequences_MovesUpAndRightThenScalesYThenYoyosBack()
    {
        var target = Start("Sequences", "target");
        Play.Do("wait 25");
        Assert.InRange(target.position.y, 0.5f, 1.99f);
        Assert.InRange(target.position.x, 0.1f, 3.9f);
        Assert.Equal(1f, target.localScale.y, 3);
        Play.Do("wait 25");
        Assert.Equal(2f, target.position.y, 2);
        Play.Do("wait 50");
        Near(new Vector3(4, 2, 0), target.position);
        // After the move up and right, y is scaled down to 0.2.
        Assert.Equal(0.2f, target.localScale.y, 2);
        Play.Do("wait 100");
        Near(Vector3.zero, target.position);
        Assert.Equal(1f, target.localScale.y, 2);
    }

    [Fact] // J36
    public void Dt_LocalXReachesZeroInOneSecondAndStays()
    {
        var go = Start("dt", "dt");
        Play.Do("wait 25");
        Assert.InRange(go.localPosition.x, 0.1f, 2.9f);
        Play.Do("wait 25");
        Assert.Equal(0f, go.localPosition.x, 2);
        Play.Do("wait 25");
        Near(new Vector3(0, 1, 0), go.localPosition);
        // The local x reaches 0 and stays there, while the world x of 5 comes from the parent.
        Assert.Equal(5f, go.position.x, 2);
    }
}
