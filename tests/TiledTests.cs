/*
 * Exercises the Tiled2Unity parts of the program: tile layer opacity, an animated tile's timer,
 * the error an import component logs each frame, the logger's begin and end lines, and
 * GetOrAddComponent. Errors and output are captured by swapping the console writers, which are
 * restored in finally blocks so later tests still print normally.
 */
using System;
using System.IO;
using Tiled2Unity;
using UnityEngine;
using Xunit;

public class TiledTests
{
    /// <summary>
    /// The caller must hand the old writer back to Console.SetError when done.
    /// </summary>
    static StringWriter CaptureError(out TextWriter old)
    {
        old = Console.Error;
        var w = new StringWriter();
        Console.SetError(w);
        return w;
    }

    [Fact] // J37
    public void GPUInstancing_SetsOpacityInPropertyBlock()
    {
        Play.Load(1);
        var err = CaptureError(out var old);
        try { Engine.Step(); } finally { Console.SetError(old); }

        // After one step, the tile layer's property block holds a colour with an alpha of 0.8.
        Assert.Contains("propertyBlock={_Color:RGBA(1.000, 1.000, 1.000, 0.800)}", Program.Run("show TileLayer"));
        Assert.Equal("", err.ToString());
    }

    [Fact] // J38
    public void TileAnimator_ShowsMeshOnlyInItsSlotOfTheCycle()
    {
        Play.Load(1);
        var r = Play.Get<MeshRenderer>("AnimatedTile"); // slot 0.1 to 0.2 of a 0.4 cycle

        // timer = 0.02 * frames, wrapped at 0.4; frames chosen away from the slot edges.
        int done = 0;
        // For example, frame 27 gives 0.54, which wraps to 0.14 and falls in the slot, while frame
        // 12 gives 0.24, which is past it.
        foreach (var (frame, shown) in new[] { (3, false), (7, true), (12, false), (19, false), (27, true), (33, false), (47, true) })
        {
            // Waiting only the difference keeps the total number of steps equal to the frame.
            Play.Do("wait " + (frame - done)); done = frame;
            Assert.True(r.enabled == shown, $"frame {frame}: expected enabled={shown}");
        }
    }

    [Fact] // J39
    public void ImportBehaviour_LeftInSceneLogsErrorEveryFrame()
    {
        Engine.Clear(); Time.timeScale = 1;
        new GameObject("MapPrefab").AddComponent<ImportBehaviour>().Tiled2UnityXmlPath = "maps/level1.tiled2unity.xml";

        var err = CaptureError(out var old);
        try { Engine.Run(2); } finally { Console.SetError(old); }

        var lines = err.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
        // Two frames give exactly two error lines.
        Assert.Equal(2, lines.Length);
        Assert.All(lines, l => { Assert.Contains("'maps/level1.tiled2unity.xml'", l); Assert.Contains("MapPrefab", l); });
    }

    [Fact] // J40
    public void Logger_WritesBeginAndEndAroundUsingBlock_AndBadFormatThrowsBeforeWriting()
    {
        var old = Console.Out;
        var w = new StringWriter();
        Console.SetOut(w);
        try
        {
            using (new Tiled2Unity.Logger("x {0}", 1))
                Console.WriteLine("work");
            Assert.Equal("[Tiled2Unity]Begin: x 1\nwork\n[Tiled2Unity]End: x 1\n", w.ToString().Replace("\r", ""));

            w.GetStringBuilder().Clear();
            // The bad format throws before anything is written.
            Assert.Throws<FormatException>(() => Log.Report("bad {0", 1));
            Assert.Equal("", w.ToString());
        }
        finally { Console.SetOut(old); }
    }

    [Fact] // J41
    public void GetOrAddComponent_ReturnsExistingOrAddsMissing()
    {
        Engine.Clear();
        var go = new GameObject("o");
        var existing = go.AddComponent<MeshRenderer>();

        // When the component already exists, the call returns it and adds no second copy.
        Assert.Same(existing, go.GetOrAddComponent<MeshRenderer>());
        Assert.Single(go.GetComponents<MeshRenderer>());
        var added = go.GetOrAddComponent<BoxCollider2D>();
        Assert.NotNull(added);
        Assert.Same(added, go.GetComponent<BoxCollider2D>());
    }
}
