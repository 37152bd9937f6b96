/*
 * Holds a block in place until enough load touches it. It then clears its Rigidbody2D constraints
 * so physics moves it freely. Load is the summed player_weight of touching players, released above
 * 1, or the count of touching rope nodes, released above 5. Contacts tagged Ground are ignored,
 * and the constraints are never restored.
 */
using UnityEngine;

public class Broken_Block : MonoBehaviour
{
    int Player_count = 0;
    int rope_node_count = 0;

    private void FixedUpdate()
    {
        // For example, two players of weight 1 standing on the block give 2, which releases it.
        if (Player_count > 1)
        {
            gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
        }
        if (rope_node_count > 5)
        {
            gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {

        if (!collision.gameObject.CompareTag("Ground"))
        {
            if (collision.gameObject.CompareTag("Player"))
            {
                Player_count += collision.gameObject.GetComponent<Player>().player_weight;
            }
            if (collision.gameObject.CompareTag("Rope"))
            {
                rope_node_count += 1;
            }
        }
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        if (!collision.gameObject.CompareTag("Ground"))
        {
            if (collision.gameObject.CompareTag("Player"))
            {
                // With a count of exactly 1, a player now reporting a weight above 1 bumps the
                // count to 2, which trips the release on the next physics step.
                if (Player_count == 1 && collision.gameObject.GetComponent<Player>().player_weight > 1)
                {
                    Player_count += 1;
                }
            }
        }
    }


    private void OnCollisionExit2D(Collision2D collision)
    {

        if (!collision.gameObject.CompareTag("Ground"))
        {
            if (collision.gameObject.CompareTag("Player"))
            {
                // Subtracts the weight at exit time, so the count only returns to zero if each
                // player's weight matches what it was on entry.
                Player_count -= collision.gameObject.GetComponent<Player>().player_weight;
            }
            if (collision.gameObject.CompareTag("Rope"))
            {
                rope_node_count -= 1;
            }
        }
    }
}
