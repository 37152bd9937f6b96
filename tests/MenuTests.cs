/*
 * Drives scene 0, the main menu, through typed commands and checks its intro timing, panels,
 * option controls and level list. Timings count frames of 0.02 s. Tests that need the menu first
 * wait AfterIntro, so every intro fade has finished. Panels are read by name with Play.Obj, and
 * Dispose resets the quit flag and time scale.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// J1-J4: the main menu (scene 0) played through typed commands.
public class MenuTests : System.IDisposable
{
    // Quit and pause outlast a test: leave them off for tests that do not start with Play.Load.
    public void Dispose() { Engine.quitRequested = false; Time.timeScale = 1; }

    // The intro takes 2 + 2 s (splash), 1 + 1 s (title, logo) and 1 s (labels): 350 frames.
    const string AfterIntro = "wait 360";

    /// <summary>
    /// These are the three menu labels that fade in last during the intro.
    /// </summary>
    static readonly string[] Labels = { "Start", "Option", "Quit" };
    static bool Active(string name) => Play.Obj(name).activeSelf;

    [Fact] // J1
    public void Intro_SplashFadesInAndOut_ThenTitleWithMusic_LogoSlides_MenuLabelsFadeIn()
    {
        Play.Load(0);
        var splash = Play.Get<Image>("mirira");
        var title = Play.Get<SpriteRenderer>("main_screen");
        var music = Play.Get<AudioSource>("MainMenu");
        var logo = Play.Obj("logo").transform;
        // At 100 frames (2 s) the splash is fully in. At 200 frames it has faded out, and the
        // music has not started.
        Play.Do("wait 100");
        Assert.Equal(1, splash.color.a, 0.01);
        Play.Do("wait 100");
        Assert.Equal(0, splash.color.a, 0.01);
        Assert.False(music.isPlaying);
        // At 210 frames the title is mid-fade and the music has begun.
        Play.Do("wait 10");
        Assert.InRange(title.color.a, 0.1, 0.9);
        Assert.True(music.isPlaying);
        // At 275 frames the logo is still sliding, with x between −99 and 299, short of its end at
        // −100, and the menu is still hidden.
        Play.Do("wait 65");
        Assert.InRange(logo.localPosition.x, -99, 299);
        Assert.False(Active("menu"));
        // At 305 frames the logo rests at −100, the menu shows, and the labels are partway in. By
        // 355 frames all of them are opaque.
        Play.Do("wait 30");
        Assert.Equal(-100, logo.localPosition.x, 0.01);
        Assert.True(Active("menu"));
        Assert.All(Labels, n => Assert.InRange(Play.Get<Text>(n).color.a, 0.01, 0.99));
        Play.Do("wait 50");
        Assert.Equal(1, title.color.a, 0.01);
        Assert.All(Labels, n => Assert.Equal(1, Play.Get<Text>(n).color.a, 0.01));
    }

    [Fact] // J2
    public void MenuButtons_OpenAndClosePanels_PauseClosesOnePanelPerPress_LevelSelectFirst_QuitEnds()
    {
        Play.Load(0);
        Play.Do(AfterIntro, "click Option");
        Assert.True(Active("option"));
        Play.Do("click OptionCancel", "click Start");
        Assert.False(Active("option"));
        Assert.True(Active("levelselect"));
        Play.Do("click LevelSelectCancel");
        Assert.False(Active("levelselect"));

        // With both panels open, the first Pause closes the level select and the second closes the
        // options panel.
        Play.Do("click Start", "click Option", "press Pause");
        Assert.False(Active("levelselect"));
        Assert.True(Active("option"));
        Play.Do("press Pause");
        Assert.False(Active("option"));

        Play.Do("click Quit");
        Assert.True(Engine.quitRequested);
    }

    [Fact] // J2 rule: a Pause with no panel open is dropped, not kept for the next panel opened.
    public void PauseWithNoPanelOpen_LeavesTheNextPanelOpened()
    {
        Play.Load(0);
        Play.Do(AfterIntro, "press Pause", "wait 10", "click Option", "wait 1");
        Assert.True(Active("option"));
    }

    [Fact] // J3
    public void OptionControls_StartFromGameData_ThenAreCopiedIntoGameDataAndTheMenuMusic()
    {
        Play.Load(0);
        // One frame after loading, the scrollbar already shows GameData's music volume of 0.5.
        Play.Do("wait 1");
        Assert.Equal(0.5, Play.Get<Scrollbar>("MusicVolume").value, 0.001);
        Assert.Equal(0.5, GameData.music_volume, 0.001);
        Assert.Equal(1, GameData.sound_effect_volume, 0.001);
        Assert.True(GameData.input_support);

        Play.Do(AfterIntro, "click Option", "set MusicVolume 0.3", "set EffectVolume 0.6",
            "set MusicMute true", "set EffectMute true", "set InputSupport false", "wait 1");
        Assert.Equal(0.3, GameData.music_volume, 0.001);
        Assert.Equal(0.6, GameData.sound_effect_volume, 0.001);
        Assert.True(GameData.music_volume_mute);
        Assert.True(GameData.sound_effect_volume_mute);
        Assert.False(GameData.input_support);
        // The menu's own music source takes the new volume and mute.
        var music = Play.Get<AudioSource>("MainMenu");
        Assert.Equal(0.3, music.volume, 0.001);
        Assert.True(music.mute);
    }

    [Fact] // J4
    public void LevelSelect_ListsOneButtonPerLevel_ScrollbarMovesList_ButtonLoadsItsLevel()
    {
        Play.Load(0);
        Play.Do(AfterIntro, "click Start", "wait 1");
        var list = Play.Obj("LevelList").transform;
        var labels = list.GetComponentsInChildren<Text>().Select(t => t.text);
        Assert.Equal(new[] { "Level 1", "Level 2" }, labels);

        Play.Do("set ListScrollbar 0.4");
        // Traced: 0.4 × (2 − 5) × 15 = −18, where 2 is the number of levels listed above.
        Assert.Equal(0.4 * (2 - 5) * 15, list.localPosition.y, 0.001);

        // This clicks the button labelled Level 2, which must load build index 2.
        Play.Do("click Level 2", "wait 1");
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
    }
}
