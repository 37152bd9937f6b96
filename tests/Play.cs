using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs the example's scenes with typed commands, as a player of the start would.
/// </summary>
static class Play
{
    public static void Load(int scene)
    {
        Input.ResetInputAxes();
        Time.timeScale = 1;
        Engine.quitRequested = false;
        GameData.music_volume = 0.5f;
        GameData.music_volume_mute = false;
        GameData.sound_effect_volume = 1;
        GameData.sound_effect_volume_mute = false;
        GameData.input_support = true;
        Scenes.Register();
        Engine.LoadSceneNow(scene);
    }

    public static void Do(params string[] lines)
    {
        foreach (var line in lines) Assert.DoesNotContain("usage", Program.Run(line));
    }

    public static GameObject Obj(string name) => Engine.Objects.First(g => g.name == name);
    public static T Get<T>(string name) => Obj(name).GetComponent<T>();
    public static Player P1 => Get<Player>("Player1");
    public static Player P2 => Get<Player>("Player2");

    // Puts a player at a spot of the level before the typed part of a test; the other player and
    // the rope between them move with it.
    public static void Place(Player p, float x, float y = 0.8f)
    {
        Vector3 by = new Vector3(x, y, 0) - p.transform.position;
        foreach (var name in new[] { "Player1", "Player2", "Rope" }) Obj(name).transform.position += by;
    }
}
