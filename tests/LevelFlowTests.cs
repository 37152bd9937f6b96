/*
 * Drives scenes 1 and 2 through the Play helper's typed commands and asserts on fades, deaths,
 * scene changes, pause, options and audio. Each "wait n" runs n frames, and the tests' own timings
 * put 50 frames in a second. Every test starts with Play.Load, and Dispose resets the quit flag
 * and the time scale. Objects are read by name through Play.Obj and Play.Get, so renaming one in
 * the scene breaks these checks.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// J5-J12: the level (scenes 1 and 2) played through typed commands.
public class LevelFlowTests : System.IDisposable
{
    // Quit and pause outlast a test: leave them off for tests that do not start with Play.Load.
    public void Dispose() { Engine.quitRequested = false; Time.timeScale = 1; }

    static int Scene => SceneManager.GetActiveScene().buildIndex;
    static bool Active(string name) => Play.Obj(name).activeSelf;
    /// <summary>
    /// Reads the alpha of a Text's colour, which is what the label fades change.
    /// </summary>
    static float Alpha(string name) => Play.Get<Text>(name).color.a;

    // Player 2 stands in the Exit (x 28.5..29.5); player 1 walks in.
    static void PlaceInExit(string first = "wait 1")
    {
        // x 29.5 is the Exit's right end. The first command runs before player 1 walks right for
        // 20 frames into the Exit.
        Play.Place(Play.P2, 29.5f);
        Play.Do(first, "hold Horizontal_P1", "wait 20", "release Horizontal_P1");
    }

    [Fact] // J5
    public void LevelStart_BlackFadesOut_ThenLabelWithBuildIndexFadesInAndOut_MusicPlays()
    {
        Play.Load(1);
        var black = Play.Get<Image>("BlackScreen");
        // At 25 frames (0.5 s) the black screen is mid-fade, and by 55 frames (1.1 s) it is gone.
        Play.Do("wait 25");
        Assert.InRange(black.color.a, 0.05, 0.95);
        Play.Do("wait 30");
        Assert.Equal(0, black.color.a, 0.01);
        Assert.Equal("Level 1", Play.Get<Text>("LevelLabel").text);
        Assert.Equal(0, Alpha("LevelLabel"), 0.01);
        var music = Play.Get<AudioSource>("GameManager");
        Assert.True(music.isPlaying);
        Assert.Equal(GameData.music_volume, music.volume, 0.001);
        Play.Do("wait 95"); // 3 s: the label has faded in (2..3 s)
        Assert.Equal(1, Alpha("LevelLabel"), 0.01);
        // At 225 frames (4.5 s) the label is partway through its fade-out.
        Play.Do("wait 75");
        Assert.InRange(Alpha("LevelLabel"), 0.1, 0.9);
        Play.Do("wait 80"); // 6 s: faded out (3..6 s)
        Assert.Equal(0, Alpha("LevelLabel"), 0.01);
    }

    [Fact] // J6
    public void PlayerFallsInHole_GameOverCountsDownOncePerSecond_ThenSceneReloads()
    {
        Play.Load(1);
        Play.Place(Play.P1, 19); // above the hole
        Play.Do("wait 20");
        // Only player 1 was placed over the hole, yet both players must be dead.
        Assert.True(Play.P1.dead && Play.P2.dead && Active("GameOverScreen"));
        Play.Do("press Pause"); // no pausing once the game is over
        Assert.False(Active("PauseUI"));
        var state = Play.Get<State>("GameManager");
        // The countdown shows 3, 2 and then 1, each for 50 frames (1 s). Ten frames after the last
        // one, the reload has happened.
        foreach (var shown in new[] { "3", "2", "1" })
        {
            Assert.Equal(shown, Play.Get<Text>("ResetTime").text);
            Play.Do("wait 50");
        }
        Play.Do("wait 10");
        // Unity's equality makes a destroyed component compare equal to null, so this holds once
        // the old GameManager is gone.
        Assert.True(state == null); // the scene was built again
        Assert.Equal(1, Scene);
        Assert.False(Play.P1.dead || Active("GameOverScreen"));
    }

    [Fact] // J7
    public void BothPlayersOffScreen_Die_OnePlayerAloneOffScreen_DoesNot()
    {
        Play.Load(1);
        Play.Do("wait 5");
        Play.Place(Play.P2, -8.5f); // player 1, 1.6 to the left, is off-screen a moment
        Play.Do("wait 2");
        // Two frames later only player 1 is flagged as fallen. After ten more the flag has cleared
        // and nobody has died, so a brief moment off-screen is forgiven.
        Assert.True(Play.P1.fallen_hole && !Play.P2.fallen_hole);
        Play.Do("wait 10");
        Assert.False(Play.P1.fallen_hole || Play.P1.dead || Play.P2.dead);

        Play.Load(1);
        // Both players walk left for 170 frames (3.4 s) until both are off-screen.
        Play.Do("hold Horizontal_P1 -1", "hold Horizontal_P2 -1", "wait 170");
        Assert.True(Play.P1.dead && Play.P2.dead && Active("GameOverScreen"));
        Assert.True(Play.P1.current_health > 0 && Play.P2.current_health > 0); // not from damage
    }

    [Fact] // J8
    public void BothInExit_CompleteScreenFadesIn_SubmitFadesToNextScene_LastSceneBackToMenu()
    {
        Play.Load(1);
        PlaceInExit("press Submit"); // pressed before the screen shows: ignored
        Assert.True(Active("LevelCompleteScreen") && Play.Get<AudioSource>("LevelCompleteScreen").isPlaying);
        var exitBody = Play.Get<Rigidbody2D>("RopeExit");
        Assert.True(exitBody.gameObject.activeSelf);
        // The rope is expected to have 20 nodes, with indexes 0 and 19 as its ends.
        var nodes = Play.Obj("Rope").GetComponentsInChildren<Rigidbody2D>();
        foreach (var end in new[] { nodes[0], nodes[19] }) // tied to RopeExit, not players
            Assert.Same(exitBody, end.GetComponents<HingeJoint2D>().Last().connectedBody);
        Play.Do("wait 100");
        for (int i = 0; i < 20; i++) // the ends held at it, the rest hanging from them
            Assert.True(Vector2.Distance(nodes[i].position, exitBody.position) <= Mathf.Min(i, 19 - i) * 0.2f + 0.01f);
        Assert.Equal(1, Alpha("CompleteTitle"), 0.01);
        Assert.Equal(1, Play.Get<Outline>("CompleteTitle").effectColor.a, 0.01);
        Assert.Equal(1, Alpha("CompleteHint"), 0.01);
        Assert.Equal(1, Scene);

        Play.Do("press Submit", "wait 25");
        Assert.InRange(Play.Get<Image>("BlackScreen").color.a, 0.2, 0.95);
        Assert.Equal(1, Scene);
        Play.Do("wait 26"); // a step, then 1 s: the next scene is built, not yet run
        Assert.Equal(2, Scene);
        PlaceInExit();
        Assert.Equal("Level 2", Play.Get<Text>("LevelLabel").text);
        // Level 2 is the last scene, so Submit there returns to scene 0 within 55 frames.
        Play.Do("press Submit", "wait 55");
        Assert.Equal(0, Scene);
    }

    [Fact] // J9
    public void PauseMenu_PauseResumeOptionsRestartMainMenuQuit()
    {
        Play.Load(1);
        var music = Play.Get<AudioSource>("GameManager");
        Play.Do("wait 5", "press Pause");
        // Pausing sets the time scale to 0 and stops the music, and a second Pause undoes both.
        Assert.Equal(0, Time.timeScale);
        Assert.True(Active("PauseUI") && !music.isPlaying);
        Play.Do("press Pause");
        Assert.Equal(1, Time.timeScale);
        Assert.True(!Active("PauseUI") && music.isPlaying);
        Play.Do("press Pause", "click Resume", "wait 1");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Active("PauseUI"));

        Play.Do("press Pause", "click Options");
        Assert.True(Active("OptionPanel"));
        Play.Do("click OptionClose", "wait 1");
        Assert.False(Active("OptionPanel"));
        Assert.True(Active("PauseUI"));

        var state = Play.Get<State>("GameManager");
        Play.Do("click Restart", "wait 25"); // the fade runs while time stands still
        Assert.Equal(0, Time.timeScale);
        Assert.InRange(Play.Get<Image>("BlackScreen").color.a, 0.2, 0.95);
        // Fifty-five frames after the click the scene has been rebuilt and time runs again.
        Play.Do("wait 30");
        Assert.True(state == null);
        Assert.Equal(1, Scene);
        Assert.Equal(1, Time.timeScale);

        Play.Do("press Pause", "click MainMenu", "wait 55");
        Assert.Equal(0, Scene);
        Assert.Equal(1, Time.timeScale);

        Play.Load(1);
        Play.Do("wait 5", "press Pause", "click QuitGame");
        // Quitting only raises Engine.quitRequested, which Dispose clears.
        Assert.True(Engine.quitRequested);
    }

    [Fact] // J10
    public void InLevelOptions_WriteGameData_TurnBothInputHintsOff_PauseClosesPanel()
    {
        Play.Load(1);
        Play.Do("wait 5", "press Pause", "click Options", "wait 1");
        Assert.Equal(0.5, GameData.music_volume, 0.001); // the panel starts from GameData

        // Each setting is written to GameData and also reaches both players, whose input signs
        // turn off.
        Play.Do("set InputSupport false", "set MusicVolume 0.2", "wait 1");
        Assert.False(GameData.input_support);
        Assert.Equal(0.2, GameData.music_volume, 0.001);
        foreach (var p in new[] { Play.P1, Play.P2 })
        {
            Assert.False(p.input_support);
            Assert.False(p.player_input_sign.activeSelf);
        }
        Play.Do("set InputSupport true", "wait 1");
        Assert.True(Play.P1.player_input_sign.activeSelf && Play.P2.player_input_sign.activeSelf);

        // Pause with the options panel open closes only the panel and leaves the pause menu
        // showing.
        Play.Do("press Pause");
        Assert.False(Active("OptionPanel"));
        Assert.True(Active("PauseUI"));
    }

    [Fact] // J11
    public void Hud_HeartsFollowEachPlayersHealth()
    {
        Play.Load(1);
        Play.Place(Play.P1, 12); // player 2 at 14, in the turret's cone
        Play.Do("hold Horizontal_P1 -1", "wait 50"); // player 1 walks onto the spikes (10..11)
        Assert.InRange(Play.P1.current_health, 0, 2);
        Assert.InRange(Play.P2.current_health, 0, 2);
        // The heart sprite's name is built from the health, so player 1 with 2 hearts left must
        // show P1_hearts_2.
        Assert.Equal("P1_hearts_" + Play.P1.current_health, Play.Get<Image>("HeartsP1").sprite.name);
        Assert.Equal("P2_hearts_" + Play.P2.current_health, Play.Get<Image>("HeartsP2").sprite.name);
    }

    [Fact] // J12
    public void MusicAndEffectSources_FollowGameDataVolumesAndMutes()
    {
        Play.Load(1);
        PlaceInExit(); // so the completion screen's music plays too
        Play.Do("wait 5", "press Pause", "click Options", "wait 1", "set MusicVolume 0.3", "set EffectVolume 0.6",
            "set MusicMute true", "set EffectMute true", "wait 2"); // the panel writes GameData, then the sources read it
        foreach (var music in new[] { Play.Get<AudioSource>("GameManager"), Play.Get<AudioSource>("LevelCompleteScreen") })
        {
            Assert.Equal(0.3, music.volume, 0.001);
            Assert.True(music.mute);
        }
        var effects = Play.Obj("SoundEffects").GetComponentsInChildren<AudioSource>();
        // Four effect sources sit under SoundEffects, and each must carry the effect volume and
        // mute rather than the music's.
        Assert.Equal(4, effects.Length);
        Assert.All(effects, e => { Assert.Equal(0.6, e.volume, 0.001); Assert.True(e.mute); });
    }
}
