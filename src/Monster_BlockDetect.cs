/*
 * Turns the parent monster around when this trigger touches Ground or another Monster. For aggro
 * non-bosses it also switches off the Monster_MoveCheck child, which stays off until the monster's
 * next sprite flip turns it back on.
 */
using UnityEngine;

public class Monster_BlockDetect : MonoBehaviour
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

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Ground")||collision.CompareTag("Monster") )
        {

            if ( !monster.boss&&monster.aggro&&monster.gameObject.GetComponentInChildren<Monster_MoveCheck>().gameObject.activeSelf)
            {
                monster.gameObject.GetComponentInChildren<Monster_MoveCheck>().gameObject.SetActive(false);
            }
            monster.Monster_ChangeDirection();
        }
    }
}
