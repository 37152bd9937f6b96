/*
 * Moves the camera each physics step toward the player along x and y with separate SmoothDamp
 * smoothing times, keeping its own z. When bounds is set, it then clamps the position into the box
 * between minCameraPos and maxCameraPos.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    /// <summary>
    /// Per-axis velocities that SmoothDamp reads and updates between calls.
    /// </summary>
    Vector2 velocity;
    public float smoothtimeX;
    public float smoothtimeY;
    public GameObject player;
    public bool bounds;
    public Vector3 minCameraPos;
    public Vector3 maxCameraPos;

    void Start()
    {
        // Replaces any inspector value with the first object tagged Player.
        player = GameObject.FindGameObjectWithTag("Player");
    }

    void FixedUpdate()
    {
        float posx = Mathf.SmoothDamp(this.transform.position.x, player.transform.position.x, ref velocity.x, smoothtimeX);
        float posy = Mathf.SmoothDamp(this.transform.position.y, player.transform.position.y, ref velocity.y, smoothtimeY);
        this.transform.position = new Vector3(posx, posy, this.transform.position.z);

        if (bounds)
        {
            this.transform.position = new Vector3(Mathf.Clamp(this.transform.position.x, minCameraPos.x, maxCameraPos.x),
                 Mathf.Clamp(this.transform.position.y, minCameraPos.y, maxCameraPos.y),
                 Mathf.Clamp(this.transform.position.z, minCameraPos.z, maxCameraPos.z)
                 );
        }
    }

    /// <summary>
    /// Records the camera's current position as the lower clamp corner.
    /// </summary>
    public void SetMinCameraPostion()
    {
        this.minCameraPos = this.gameObject.transform.position;
    }

    /// <summary>
    /// Records the camera's current position as the upper clamp corner.
    /// </summary>
    public void SetMaxCameraPostion()
    {
        this.maxCameraPos = this.gameObject.transform.position;
    }

}
