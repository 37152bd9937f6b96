/*
 * Turns the parent monster around when this trigger leaves Ground while the monster is grounded.
 * The monster therefore reverses at a ledge but not when it leaves the ground by jumping.
 */
using UnityEngine;

public class Monster_MoveCheck : MonoBehaviour
{
    public Monster monster;
    public bool isright = true;
    private void Awake()
    {
        monster = this.gameObject.GetComponentInParent<Monster>();

    }
    void FixedUpdate()
    {


    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Ground") && monster.grounded 
         )
        {
            monster.Monster_ChangeDirection();
        }
    }
}
