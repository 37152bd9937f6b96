/*
 * Runs the in-game pause screen: Update flips a paused flag on the Pause button, then reapplies it
 * every frame by showing or hiding the pause panel, setting Time.timeScale to 0 or 1 and pausing
 * or resuming this object's AudioSource. The public methods are UI callbacks. Restart and MainMenu
 * fade the State's black screen and then load a scene, and their fade flag stops Update from
 * touching the pause state meanwhile. While options are open, the Pause button only closes them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class PauseMenu : MonoBehaviour
{
    public GameObject PauseUI;
    public GameObject option_menu;

    private bool paused;                     //ポーズしているか
    private bool option;                     //オプションしているか

    public State state;

    private bool fade;                       //切替中か

    void Start()
    {
        PauseUI.SetActive(false);

        state = gameObject.GetComponent<State>();
    }

    // Update is called once per frame
    void Update()
    {
        // The state is applied every frame, not only on the press, so Resume just clears the flag
        // and this block does the rest.
        if (option == false && fade == false && state.gameover == false)     //シーン切替中・オプション・ゲームオーバーになったらポーズしない
        {
            //Escキー(Pause)が押されるとポーズ
            if (Input.GetButtonDown("Pause"))
            {
               paused = !paused;
            }

            if (paused)
            {
                PauseUI.SetActive(true);
                Time.timeScale = 0f;
                if (GetComponent<AudioSource>().isPlaying) GetComponent<AudioSource>().Pause();
            }

            if (paused == false)
            {
                PauseUI.SetActive(false);
                Time.timeScale = 1f;
                if (!GetComponent<AudioSource>().isPlaying) GetComponent<AudioSource>().UnPause();
            }
        }
        else if(option == true)
        {
            if (Input.GetButtonDown("Pause"))
                OptionCancel();
        }
    }

    public void Resume()
    {
        paused = false;
    }

    public void Restart()                         //リスタート
    {
        fade = true;
        PauseUI.SetActive(false);
        Image black_screen = state.BlackScreen.GetComponent<Image>();
        // SetUpdate(true) runs the tween on unscaled time; without it the fade would never advance
        // while timeScale is 0 from the pause.
        black_screen.DOFade(1f, 1f).OnComplete(() =>
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);　//ロードしたステージの名前を代入して再読み込み 
        }).SetUpdate(true);
    }

    public void OptionMenu()                      //オプション   Pauseシーン
    {
        option_menu.SetActive(true);              //メニュー再度インスペクターでオフにしてあります
        option = true;
    }

    public void MainMenu()                        //ステージセレクトに戻る
    {
        fade = true;
        PauseUI.SetActive(false);
        Image black_screen = state.BlackScreen.GetComponent<Image>();
        black_screen.DOFade(1f, 1f).OnComplete(() =>
        {
            SceneManager.LoadScene(0);
        }).SetUpdate(true);
    }

    public void Quit()
    {
        Application.Quit();                       //ゲームをやめる
    }
    
    public void OptionCancel()                    //オプションを閉じる
    {
        // paused is still true here, so the next Update shows the pause panel again.
        option = !option;
        option_menu.SetActive(false);
    }
}
