/*
 * Flags the player as fallen while this renderer is outside every camera's view.
 */
using UnityEngine;

public class Detect_fallen_hole : MonoBehaviour
{
    public Player player;
    private void OnBecameInvisible()
    {
        player.fallen_hole = true;
    }
    private void OnBecameVisible()
    {
        player.fallen_hole = false;
    }
}
