/*
 * Slows any body touching this collider by scaling its horizontal velocity by 0.7 on first contact
 * and on every physics step of contact, so 10 becomes 7 and then 4.9.
 */
using UnityEngine;

public class Ground : MonoBehaviour
{
     private void OnCollisionEnter2D(Collision2D collision)
     {
        
             collision.rigidbody.velocity = new Vector2(collision.rigidbody.velocity.x*0.7f,collision.rigidbody.velocity.y);
        
     }
    private void OnCollisionStay2D(Collision2D collision)
    {
        
        collision.rigidbody.velocity = new Vector2(collision.rigidbody.velocity.x*0.7f, collision.rigidbody.velocity.y);

    }
}
