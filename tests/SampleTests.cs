using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SampleTests
{
    static GameObject Make(string name, Vector3 at)
    {
        var go = new GameObject(name);
        go.transform.position = at;
        return go;
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 0.01f, $"expected {expected}, got {actual}");
    }

    [Fact] // J34
    public void Basics_BothCubesMoveByRelativeOffsetAndYoyoBack()
    {
        Engine.Clear(); Time.timeScale = 1;
        var a = Make("cubeA", new Vector3(1, 0, 0)).transform;
        var b = Make("cubeB", new Vector3(0, 1, 0)).transform;
        var basics = new GameObject("basics").AddComponent<Basics>();
        basics.cubeA = a; basics.cubeB = b;

        Engine.Run(25);
        Vector3 da = a.position - new Vector3(1, 0, 0), db = b.position - new Vector3(0, 1, 0);
        Near(da, db);
        Assert.True(da.y > 0.5f && da.y < 2f);
        Assert.Equal(-da.y, da.x, 3);
        Engine.Run(25);
        Near(new Vector3(-1, 2, 0), a.position);
        Near(new Vector3(-2, 3, 0), b.position);
        Engine.Run(50);
        Near(new Vector3(1, 0, 0), a.position);
        Near(new Vector3(0, 1, 0), b.position);
    }

    [Fact] // J35
    public void Sequences_MovesUpAndRightThenScalesYThenYoyosBack()
    {
        Engine.Clear(); Time.timeScale = 1;
        var target = Make("target", Vector3.zero).transform;
        new GameObject("seq").AddComponent<Sequences>().target = target;

        Engine.Run(25);
        Assert.InRange(target.position.y, 0.5f, 1.99f);
        Assert.InRange(target.position.x, 0.1f, 3.9f);
        Assert.Equal(1f, target.localScale.y, 3);
        Engine.Run(25);
        Assert.Equal(2f, target.position.y, 2);
        Engine.Run(50);
        Near(new Vector3(4, 2, 0), target.position);
        Assert.Equal(0.2f, target.localScale.y, 2);
        Engine.Run(100);
        Near(Vector3.zero, target.position);
        Assert.Equal(1f, target.localScale.y, 2);
    }

    [Fact] // J36
    public void Dt_LocalXReachesZeroInOneSecondAndStays()
    {
        Engine.Clear(); Time.timeScale = 1;
        var parent = Make("parent", new Vector3(5, 0, 0));
        var go = new GameObject("dt");
        go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(3, 1, 0);
        go.AddComponent<dt>();

        Engine.Run(25);
        Assert.InRange(go.transform.localPosition.x, 0.1f, 2.9f);
        Engine.Run(25);
        Assert.Equal(0f, go.transform.localPosition.x, 2);
        Engine.Run(25);
        Near(new Vector3(0, 1, 0), go.transform.localPosition);
        Assert.Equal(5f, go.transform.position.x, 2);
    }
}
