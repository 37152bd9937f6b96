/*
 * While a Player-tagged object is inside this trigger and the monster is aggro, turns the parent
 * monster toward the cone's side and starts an attack. When the object leaves, Attack_Start is
 * cleared.
 */
using UnityEngine;

public class Monster_AttackCone : MonoBehaviour
{
    public Monster monster;
    public bool Change_Direction;
    public bool isright = true;
    private void Awake()
    {
        monster = this.gameObject.GetComponentInParent<Monster>();



    }
    void FixedUpdate()
    {
        // isright flips with each sprite flip, noticed by comparing Change_Direction copies, so it
        // follows the monster's facing.
        if (monster.Change_Direction != Change_Direction)
        {
            Change_Direction = monster.Change_Direction;
            isright = !isright;
        }


    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.CompareTag("Player") && monster.aggro)
        {
            if (isright != monster.MoveToRight)
            {
                // Toggling only when the two differ leaves MoveToRight equal to isright.
                monster.Monster_ChangeDirection();
            }
            monster.Attack_Start = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            monster.Attack_Start = false;

        }
    }
}
