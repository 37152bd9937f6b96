/*
 * Launches a colliding Player upward, then plays the second child AudioSource under sound_effects.
 */
using UnityEngine;

public class Spring : MonoBehaviour {
    public GameObject sound_effects;


    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.CompareTag("Player"))
        {
            // Vertical velocity is zeroed first, so every bounce gets the same 13-unit impulse
            // however fast the player fell.
            collision.rigidbody.velocity = new Vector2(collision.rigidbody.velocity.x, 0);
            collision.rigidbody.AddForce(new Vector2(0, 13), ForceMode2D.Impulse);
            sound_effects.GetComponentsInChildren<AudioSource>()[1].Play();

        }
    }
}
