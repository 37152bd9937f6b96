/*
 * Applies 1000 damage to a Player-tagged object on every physics step it stays inside this
 * trigger. The player found in Start is replaced by the one touching the trigger.
 */
using UnityEngine;

public class Hole : MonoBehaviour
{
    Player player;
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            player = collision.GetComponent<Player>();
            player.Damage(1000);
            
        }
    }
    private void FixedUpdate()
    {
      
    }
}
