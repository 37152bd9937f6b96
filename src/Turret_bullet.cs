/*
 * The bullet is destroyed on hitting any non-trigger collider, and it first damages a Player by
 * one; triggers don't stop it.
 */
using UnityEngine;

public class Turret_bullet : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.isTrigger == false)
        {
            Debug.Log(collision.tag);
            if (collision.CompareTag("Player"))
            {
                collision.GetComponent<Player>().Damage(1);
            }
            Destroy(this.gameObject);
        }
    }
}
