/*
 * Marks a Player-tagged object that stays in this trigger as having completed the level and clears
 * its fallen_hole flag. It also turns off collisions between objects that are both on layer 11.
 */
using UnityEngine;

public class Exit : MonoBehaviour
{
    private Player player;
    private rope node;
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            player = collision.gameObject.GetComponent<Player>();
            player.levelcompelete = true;
            player.fallen_hole = false;
            Physics2D.IgnoreLayerCollision(11,11);
        }
    }
}
