/*
 * Builds one level button for every scene in build settings except build index 0. It numbers each
 * label and wires the button's click to load its scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Levellist : MonoBehaviour
{
    private int level_count;
    private GameObject[] LevelButton
    {
        get;
        set;
    }
    public GameObject level_button;

    void Start()
    {
       
        // With 4 scenes in build settings, this makes 3 buttons that load scenes 1, 2 and 3.
        level_count = SceneManager.sceneCountInBuildSettings - 1;
        LevelButton = new GameObject[level_count];
        for (int i = 0; i < level_count; i++)
        {
            LevelButton[i] = Instantiate(level_button);
            LevelButton[i].transform.SetParent(this.gameObject.transform);
            Text text = LevelButton[i].GetComponentInChildren<Text>();
            // Appends the number to the template's existing text, so a template reading Level
            // becomes Level 1.
            text.text = text.text+ " " + (i + 1).ToString();
            LevelButton[i].GetComponent<LevelButton>().level = i + 1;
            LevelButton[i].GetComponent<Button>().onClick.AddListener(LevelButton[i].GetComponent<LevelButton>().Go_to_the_level);
        }
    }

    
    void Update()
    {
        
    }
}
