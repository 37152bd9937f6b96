using UnityEngine;

/// <summary>
/// Both callbacks are empty; this behaviour has no logic.
/// </summary>
public class Camera_Bound : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
