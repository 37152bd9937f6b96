/*
 * Damages a colliding Player by one point and starts a knockback on it along the unit direction
 * from the spikes to the player.
 */
using UnityEngine;

public class Spikes : MonoBehaviour {
    // Use this for initialization
    Player player;

    void Start() {
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
    }

    // Update is called once per frame
    void Update() {
    
    }

	void OnCollisionEnter2D (Collision2D collision) {
        if(collision.gameObject.CompareTag ("Player"))
        {
            // The colliding object's Player replaces the one found by tag, so the damage and
            // knockback go to whichever player touched.
            player = collision.gameObject.GetComponent<Player>();
            player.Damage(1);
            Debug.Log("1 damage");
            StartCoroutine(player.KnockBack(0.02f, 150f, (player.transform.position - transform.position).normalized));
        }
    }
}
