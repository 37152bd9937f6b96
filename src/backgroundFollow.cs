/*
 * Scrolls a background texture with the player's horizontal movement and keeps the background
 * object level with the camera on x.
 */
using UnityEngine;

public class backgroundFollow : MonoBehaviour
{

    public GameObject camera;
    public GameObject player;
    public float speed = 0.01f;
    float player_posx;
    float bg_offset;

    // Start is called before the first frame update
    void Start()
    {
        player_posx = player.transform.position.x;
        bg_offset = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (this.transform.position.x != camera.transform.position.x)
        {
            // For example, the player moving 2 units with speed 0.01 shifts the texture offset by
            // 0.02.
            bg_offset += player.transform.position.x - player_posx;
            this.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(bg_offset * speed, 0);
            this.transform.position = new Vector2(camera.transform.position.x, this.transform.position.y);
        }
        // Updated every frame, so player motion in frames where the x positions already match is
        // not added to the offset.
        player_posx = player.transform.position.x;
    }
}
