/*
 * Holds a Player-tagged object at a snapped height while it stays in this trigger and damps its
 * horizontal speed, until that player's jump button releases it. A release blocks re-grabbing
 * until a countdown of fall_time seconds ends. The fall flag and the timer belong to this
 * component, so while they run neither player can be held here. Leaving the trigger clears the
 * player's grab flag and leaves only rotation frozen.
 */
using UnityEngine;

public class Grab : MonoBehaviour
{
    public float cell_size = 0.5f;
    public float fall_time = 3f;
    /// <summary>
    /// Seconds left before a hold is allowed again, counted down by recovery_timer in steps of 0.1.
    /// </summary>
    private float time;
    /// <summary>
    /// Set by a jump release and cleared when the countdown ends; while it is set, OnTriggerStay2D
    /// does not hold the player.
    /// </summary>
    private bool fall;
    private void Awake()
    {
        time = fall_time;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
           
            Rigidbody2D rb2d = collision.GetComponent<Player>().GetComponent<Rigidbody2D>();
            // Which_Player picks the button: 0 reads Jump_P1 and 1 reads Jump_P2; any other value
            // is not handled.
            if (collision.GetComponent<Player>().Which_Player == 0)
            {
                if (Input.GetButtonDown("Jump_P1"))
                {
                    collision.GetComponent<Player>().grab = false;
                    time = fall_time;
                    fall = true;
                    // Ticks every 0.1 s, so with fall_time 3 the hold stays blocked for about 30
                    // ticks.
                    InvokeRepeating("recovery_timer", 0.1f, 0.1f);
                    // Assigning constraints replaces the whole flag set and leaves only rotation
                    // frozen.
                    rb2d.constraints = RigidbodyConstraints2D.FreezeRotation;
                }

                if (!fall)
                {
                    // Snaps the height to the nearest cell multiple plus 0.2: at y 1.37 with cell
                    // 0.5, 2.74 rounds to 3, which gives 1.5 + 0.2 = 1.7.
                    collision.GetComponent<Player>().transform.position = new Vector3(collision.GetComponent<Player>().transform.position.x, Value_to_Cell_Size(collision.transform.position.y, cell_size) + 0.2f, collision.GetComponent<Player>().transform.position.z);                  
                    collision.GetComponent<Player>().grab = true;
                    // Each physics step of the hold keeps 80% of horizontal speed, so any sideways
                    // slide dies out.
                    rb2d.velocity = new Vector2(rb2d.velocity.x*0.8f, rb2d.velocity.y);
                }
            }
            else if (collision.GetComponent<Player>().Which_Player == 1)
            {
                if (Input.GetButtonDown("Jump_P2"))
                {
                    collision.GetComponent<Player>().grab = false;
                    time = fall_time;
                    fall = true;
                    InvokeRepeating("recovery_timer", 0.1f, 0.1f);
                    rb2d.constraints = RigidbodyConstraints2D.FreezeRotation;
                }

                if (!fall)
                {
                    collision.GetComponent<Player>().transform.position = new Vector3(collision.GetComponent<Player>().transform.position.x, Value_to_Cell_Size(collision.transform.position.y, cell_size) + 0.2f, collision.GetComponent<Player>().transform.position.z);
                    collision.GetComponent<Player>().grab = true;
                    rb2d.velocity = new Vector2(rb2d.velocity.x*0.8f, rb2d.velocity.y);
                }
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            Player player = collision.GetComponent<Player>();
            Rigidbody2D rb2d = player.GetComponent<Rigidbody2D>();
            rb2d.constraints = RigidbodyConstraints2D.FreezeRotation;
            player.grab = false;
        }
    }

    private float Value_to_Cell_Size(float value, float cell_size)
    {
        return Mathf.Round(value / cell_size) * cell_size;
    }

    /// <summary>
    /// Driven by InvokeRepeating. Once the countdown reaches zero, CancelInvoke stops every pending
    /// invoke on this component.
    /// </summary>
    private void recovery_timer()
    {
        time -= 0.1f;
        if (time <= 0)
        {
            CancelInvoke();
            fall = false;
        }

    }
}
