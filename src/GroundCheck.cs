/*
 * Sets grounded on the Player found in this object's parents, or on the Monster when there is no
 * Player, from trigger contacts with Ground- or Player-tagged objects. Standing on the other
 * player therefore counts as ground. Entering a collider sets the flag and leaving one clears it.
 */
using UnityEngine;

public class GroundCheck : MonoBehaviour
{
    Player player;
    Monster monster;
    bool isplayer;
    void Start()
    {
        player = this.gameObject.GetComponentInParent<Player>();
        monster = this.gameObject.GetComponentInParent<Monster>();
    }


    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.CompareTag("Ground")|| col.gameObject.CompareTag("Player"))
        {
            if (player)
            {
                player.grounded = true;
               
            }
            else
            {
                monster.grounded = true;
            }
        }

    }

    private void OnTriggerStay2D(Collider2D col)
    {
        if (col.gameObject.CompareTag("Ground")|| col.gameObject.CompareTag("Player"))
        {
            if (player)
            {
                // While contact lasts, grounded is set again only when vertical speed is exactly
                // zero. This re-grounds a body after leaving a neighbouring collider cleared the
                // flag while the body still stands on this one.
                if (player.GetComponent<Rigidbody2D>().velocity.y == 0)
                {
                    player.grounded = true;
                }
                
            }
            else
            {
                if (monster.GetComponent<Rigidbody2D>().velocity.y == 0)
                {
                    monster.grounded = true;
                }
            }
        }

    }




    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.CompareTag("Ground")|| col.gameObject.CompareTag("Player"))
        {
            if (player)
            {
                player.grounded = false;
            }
            else
            {
                monster.grounded = false;
            }

        }
    }


}
