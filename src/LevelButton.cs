/*
 * Loads the scene whose build index is stored in level.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelButton : MonoBehaviour
{
   public int level;

    public void Go_to_the_level()
    {
        SceneManager.LoadScene(level);
    }

}
