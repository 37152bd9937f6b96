/*
 * Turns the parent monster toward the side this trigger faces when a Player-tagged object enters
 * it. isright follows each sprite flip through its copy of Change_Direction, the same way
 * Monster_AttackCone does.
 */
using UnityEngine;

public class Monster_PlayerDetect : MonoBehaviour
{
    public Monster monster;
    public bool Change_Direction;
    public bool isright=true;
    private void Awake()
    {
        monster = this.gameObject.GetComponentInParent<Monster>();

    }
    void FixedUpdate()
    {
        if (monster.Change_Direction != Change_Direction)
        {
            Change_Direction= monster.Change_Direction;
            isright = !isright;
        }
        
      
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
          if (isright != monster.MoveToRight)
            {
                monster.Monster_ChangeDirection();
            }

        }
    }
}
