/*
 * Runs the main menu: a chain of DOTween intro sequences, opening and closing of the options and
 * level-select panels, and a two-way binding between the option widgets and GameData. Start writes
 * GameData into the widgets and starts the intro. Update reads the widgets back into GameData and
 * the music source every frame. The widget order must therefore stay fixed: scrollbar 0 is music
 * volume and scrollbar 1 is sound effects; toggles 0, 1 and 2 are music mute, sound-effect mute
 * and input support.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

public class Main_Menu : MonoBehaviour
{
    public RectTransform mirira;
    public RectTransform main_screen;
    public RectTransform logo;
    public RectTransform menu;
    public RectTransform option;
    public RectTransform levelselect;

    private bool cancel = false;
    private Sequence sequence;
    void Start()
    {
        // Tweens run on scaled time by default, so a time scale of 0 would freeze the intro.
        Time.timeScale = 1;
        Seq_Start();
        GetComponent<AudioSource>().volume = GameData.music_volume;
        GetComponent<AudioSource>().mute = GameData.music_volume_mute;
        // Passing true includes inactive children, which is needed while the options panel is
        // hidden.
        option.GetComponentsInChildren<Scrollbar>(true)[0].value = GameData.music_volume;
        option.GetComponentsInChildren<Scrollbar>(true)[1].value = GameData.sound_effect_volume;
        option.GetComponentsInChildren<Toggle>(true)[0].isOn= GameData.music_volume_mute;
        option.GetComponentsInChildren<Toggle>(true)[1].isOn= GameData.sound_effect_volume_mute;
        option.GetComponentsInChildren<Toggle>(true)[2].isOn = GameData.input_support;
    }

    /// <summary>
    /// Fades the mirira image in over 2 s and out over 2 s, then starts Seq_main.
    /// </summary>
    Sequence Seq_Start()
    {
        Sequence MySequence = DOTween.Sequence();
        return MySequence
                .Append(mirira.GetComponent<Image>().DOFade(1f, 2.0f))
                .Append(mirira.GetComponent<Image>().DOFade(0f, 2.0f).SetEase(Ease.OutSine))
                .OnComplete(() => Seq_main());
    }

    /// <summary>
    /// Fades in the main screen, starts the music when the sequence begins, moves the logo to local
    /// x -100, and then chains into Seq_menu.
    /// </summary>
    Sequence Seq_main()
    {
        Sequence MySequence = DOTween.Sequence();
        return MySequence
                .Append(main_screen.GetComponent<SpriteRenderer>().DOFade(1f,1f).SetEase(Ease.OutSine))
                .OnPlay(()=> GetComponent<AudioSource>().Play())
                .Append(logo.DOLocalMoveX(-100,1f))
                .OnComplete(()=> Seq_menu());
    }

    /// <summary>
    /// Activates the menu as the sequence starts, then fades its first three Text children in
    /// together over 1 s.
    /// </summary>
    Sequence Seq_menu()
    {
        Sequence MySequence = DOTween.Sequence();
        return MySequence
                .Append(menu.GetComponentsInChildren<Text>(true)[0].DOFade(1f, 1f).SetEase(Ease.OutSine))
                .OnPlay(()=>menu.gameObject.SetActive(true))
                .Join(menu.GetComponentsInChildren<Text>(true)[1].DOFade(1f, 1f).SetEase(Ease.OutSine))
                .Join(menu.GetComponentsInChildren<Text>(true)[2].DOFade(1f, 1f).SetEase(Ease.OutSine));
    }

    public void Start_Game()
    {
        levelselect.gameObject.SetActive(true);

    }

    public void Option()
    {
        option.gameObject.SetActive(true);
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void OptionCancel()
    {
        option.gameObject.SetActive(false);
    }

    public void LevelSelectCancel()
    {
        levelselect.gameObject.SetActive(false);
    }

    private void Update()
    {
      

        if (Input.GetButtonDown("Pause"))
        {
            cancel = !cancel;
        }

        // Turning cancel back off after closing level select keeps the same press from also
        // closing the options panel.
        if (cancel&&levelselect.gameObject.activeSelf)
        {
            LevelSelectCancel();
            cancel = !cancel;
        }
        if (cancel && option.gameObject.activeSelf)
        {
            OptionCancel();
            cancel = !cancel;
        }
        // With no panel open the request is dropped, so it cannot close a panel opened later.
        cancel = false;

        GameData.music_volume = option.GetComponentsInChildren<Scrollbar>(true)[0].value;
        GameData.sound_effect_volume = option.GetComponentsInChildren<Scrollbar>(true)[1].value;
        GameData.music_volume_mute = option.GetComponentsInChildren<Toggle>(true)[0].isOn;
        GameData.sound_effect_volume_mute= option.GetComponentsInChildren<Toggle>(true)[1].isOn;
        GameData.input_support = option.GetComponentsInChildren<Toggle>(true)[2].isOn;
        GetComponent<AudioSource>().volume = GameData.music_volume;
        GetComponent<AudioSource>().mute = GameData.music_volume_mute;


    }
}
