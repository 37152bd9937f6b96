/*
 * Moves a list's local y in proportion to the scrollbar value, scaled by the number of build
 * scenes beyond the first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ScrollbarControl : MonoBehaviour {
    private Scrollbar scrollbar;
    private int level_count;

	// Use this for initialization
	void Start () {
        scrollbar = gameObject.GetComponent<Scrollbar>();
        level_count = SceneManager.sceneCountInBuildSettings-1;
	}

    public void ListScroll(RectTransform list)
    {
        // With 11 build scenes, level_count is 10, and value 1 gives y = (10 - 5) × 15 = 75.
        list.localPosition = new Vector3(list.localPosition.x, scrollbar.value * (level_count - 5) * 15, list.localPosition.z);
        Debug.Log(list.localPosition.y);
    }
	
}
