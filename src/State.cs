/*
 * Runs one level's flow. It fades in from black, shows the level title, and then each frame syncs
 * the music volume, ends the game when either player dies, and opens the completion screen once
 * both players finish. A death starts a once-per-second countdown from reset_time that reloads the
 * active scene at zero. After completion, a Submit press caught in Update is consumed in
 * FixedUpdate, which fades to black and loads the next build scene, or scene 0 after the last. The
 * DOTween sequences use SetUpdate(true), so they ignore Time.timeScale.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class State : MonoBehaviour {


    public GameObject GameOverScreen;
    public GameObject LevelStartScreen;
    public GameObject LevelCompleteScreen;
    public GameObject BlackScreen;
    public Text ResetTime;
    public Player player1;
    public Player player2;

    /// <summary>
    /// Seconds left on the game-over countdown; reset_timer lowers it by one each second, so it
    /// also sets how long the game-over screen shows.
    /// </summary>
    public int reset_time = 3;

    int level_now;  // first scene is 0, second is 1

    public bool gameover;
    bool levelcompelete;
    bool levelstart;
    bool nextlevel;
    bool submit;    // Submit went down since the last physics step

    Sequence sequence;

    // Use this for initialization
    void Start()
    {
        ResetTime.text = reset_time + "";
        GameOverScreen.SetActive(false);
        LevelCompleteScreen.SetActive(false);
        BlackScreen.SetActive(true);
        LevelStartScreen.SetActive(true);
        // Time.timeScale is global and survives scene loads, so it is put back to 1 when each
        // level starts.
        Time.timeScale = 1;
        Seq_LevelStart();

        level_now = SceneManager.GetActiveScene().buildIndex;
        // The title uses the build index, so scene 1 reads "Level 1"; the first Text under the
        // start screen is the title.
        LevelStartScreen.GetComponentsInChildren<Text>()[0].text = "Level " + level_now;


    }

    // Update is called once per frame
    void Update()
    {
        GetComponent<AudioSource>().volume = GameData.music_volume;
        GetComponent<AudioSource>().mute = GameData.music_volume_mute;   

        // Once the game is over or complete, the music is stopped on every frame.
        if (gameover||levelcompelete)
        {
            GetComponent<AudioSource>().Stop();
        }

        // One player's death kills both, and the gameover flag keeps the countdown from starting
        // twice, which would stack InvokeRepeating calls.
        if (player1.dead||player2.dead)
        {   
            if(!gameover)
            {
                //end game
                player1.dead = true;
                player2.dead = true;
                GameOver(reset_time); //restart in 3 seconds
                gameover = true;

            }

        }

        // The levelcompelete flag makes the completion screen and its fade sequence start only
        // once.
        if (player1.levelcompelete && player2.levelcompelete&&!levelcompelete)
        {
            LevelCompelete();
            levelcompelete = true;

        }

        // A frame may run no physics step, so the press is kept for the next one; not while paused.
        if (Input.GetButtonDown("Submit") && Time.timeScale > 0)
            submit = true;

    }

    private void FixedUpdate()
    {

        // Before completion, both players in holes kill both; after completion, only the
        // next-level input is handled.
        if(!levelcompelete)
        {
            if(player1.fallen_hole&&player2.fallen_hole) //双双掉落洞中，同时死亡
            {
                player1.Die();
                player2.Die();
            }

        }
        else
        {
            // Submit counts only after the first completion text has begun to appear (alpha above
            // zero), and nextlevel stops a second press from starting another fade.
            if (LevelCompleteScreen.GetComponentsInChildren<Text>()[0].color.a > 0 && submit&&!nextlevel)
            {
                nextlevel = true;
                // With 5 build scenes and level_now 4, this is the last scene, so the fade ends by
                // loading scene 0.
                if (SceneManager.sceneCountInBuildSettings == level_now + 1)
                {
                    BlackScreen.SetActive(true);
                    // The zero-length fade first makes the black screen fully transparent, and the
                    // one-second fade then takes it to opaque.
                    BlackScreen.GetComponent<Image>().DOFade(0, 0).SetEase(Ease.OutSine);
                    BlackScreen.GetComponent<Image>().DOFade(1, 1).SetEase(Ease.OutSine).OnComplete(() => SceneManager.LoadScene(0));
                }
                else
                {
                    BlackScreen.SetActive(true);
                    BlackScreen.GetComponent<Image>().DOFade(0, 0).SetEase(Ease.OutSine);
                    BlackScreen.GetComponent<Image>().DOFade(1, 1).SetEase(Ease.OutSine).OnComplete(() => SceneManager.LoadScene(level_now + 1));
                }

            }
        }
        // Cleared after every physics step, so a press is acted on in at most one step and is
        // dropped if it can't be used then.
        submit = false;
    }

    public void GameOver(float screen_time)
    {
        GameOverScreen.SetActive(true);

        // reset_timer first runs one second after the game ends and then each second, so with
        // reset_time 3 the scene reloads about three seconds later.
        InvokeRepeating("reset_timer", 1f, 1f);
    }

    public void LevelCompelete()
    {
        LevelCompleteScreen.SetActive(true);
        Seq_LevelCompelete();

    }



    /// <summary>
    /// Fades the black screen out, raises the music from zero to the GameData volume, then fades
    /// the title in over one second and out over three; levelstart is set when every step has
    /// finished.
    /// </summary>
    Sequence Seq_LevelStart()
    {
        Sequence seq = DOTween.Sequence();
        seq.SetUpdate(true);
        GetComponent<AudioSource>().volume = 0;
        return seq
            .Append(BlackScreen.GetComponent<Image>().DOFade(0, 1).SetEase(Ease.OutSine))
            .Append(GetComponent<AudioSource>().DOFade(GameData.music_volume, 1))
            .Append(LevelStartScreen.GetComponentsInChildren<Text>()[0].DOFade(1, 1).SetEase(Ease.OutSine))
            .Append(LevelStartScreen.GetComponentsInChildren<Text>()[0].DOFade(0, 3).SetEase(Ease.OutSine))
            .OnComplete(() => levelstart = true);
    }

    /// <summary>
    /// Fades the completion title and its Outline in together, then the second Text; FixedUpdate
    /// waits on the first Text's alpha.
    /// </summary>
    Sequence Seq_LevelCompelete()
    {
        Sequence seq = DOTween.Sequence();
        seq.SetUpdate(true);
        return seq
            .Append(
            LevelCompleteScreen.GetComponentsInChildren<Text>()[0].DOFade(1, 1).SetEase(Ease.OutSine))
            .Join(
            LevelCompleteScreen.GetComponentsInChildren<Outline>()[0].DOFade(1, 1).SetEase(Ease.OutSine))
            .Append(
            LevelCompleteScreen.GetComponentsInChildren<Text>()[1].DOFade(1, 1).SetEase(Ease.OutSine))
            ;
    }

    /// <summary>
    /// Called each second by GameOver. Reloading the active scene by name restarts the level, and
    /// this component comes back with its serialized reset_time.
    /// </summary>
    void reset_timer()
    {
        reset_time--;
        ResetTime.text = reset_time + "";
        if (reset_time <= 0)
        {
            // CancelInvoke stops every invoke on this component, so the reload is requested only
            // once.
            CancelInvoke();
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }
}
