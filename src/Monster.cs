/*
 * Drives a ground enemy that walks by force in the direction of MoveToRight, mirrors its sprite to
 * match, leaps at the player, and hurts the player on contact. Child trigger components change
 * MoveToRight and Attack_Start. FixedUpdate then flips localScale and toggles Change_Direction so
 * those children can track the facing. An attack starts a recovery countdown, and walking is
 * suspended until the countdown ends and also whenever grounded is false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Monster : MonoBehaviour
{
    public float max_Speed = 2f;
    public float speed = 10f;
    public float jumppower = 5f;
    /// <summary>
    /// Sign that makes localScale.x * turned_parameter positive while the monster faces right.
    /// </summary>
    public int turned_parameter;
    public bool initialRight = true;

    public int max_health = 100;

    Rigidbody2D rb2d;


    /*Jumping*/
   
    public bool grounded;
    public bool canDoubleJump;
    /*Jumping*/
    Animator anim;

    [Header("Mask")]
    public LayerMask mask;

    DistanceJoint2D joint;
    public GameObject monster_move_check;
    public bool MoveToRight=true;
    public int current_health;

    /// <summary>
    /// Toggled on every sprite flip; the detector children compare it with their own copy to notice
    /// each flip.
    /// </summary>
    public bool Change_Direction;

    public bool aggro;
    public bool boss;
    public bool Attack_Start;
    bool Attacking;
    public float recovery_time = 1.5f;
    float time;
    bool recovery;

    Player player;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
        rb2d = gameObject.GetComponent<Rigidbody2D>();
        anim= gameObject.GetComponent<Animator>();
        if (initialRight)
        {
            turned_parameter = 1;
        }
        else
        {
            turned_parameter = -1;
        }
        current_health = max_health;
    }


    void Update()
    {
        anim.SetBool("Grounded",grounded);
        anim.SetFloat("Speed",Mathf.Abs(rb2d.velocity.x));
    }

    void FixedUpdate()
    {
       // For example, with initialRight true, scale x 1 and MoveToRight false, the product is 1,
       // which is positive, so scale x flips to -1.
       if((MoveToRight&&transform.localScale.x * turned_parameter < 0) ||( !MoveToRight &&transform.localScale.x * turned_parameter > 0))
        {
            transform.localScale = new Vector3(-1 * transform.localScale.x, transform.localScale.y, 1);
            Change_Direction = !Change_Direction;
            if (!boss&&aggro)
            {
                // For aggro non-bosses, this brings back the edge checker that Monster_BlockDetect
                // can switch off.
                monster_move_check.gameObject.SetActive(true);
            }
           
        }

        if (grounded&&!recovery  )
        {

            Monster_Move();
        }
    }


    public void Monster_Move()
    {
        if (Attack_Start&&aggro)
        {
            if (!Attacking)
            {
                attack(MoveToRight);
            }

        }
        else
        {
            if (MoveToRight)
            {
                // Force is added every step, and the stored x velocity is then clamped to plus or
                // minus max_Speed (2 with the defaults).
                rb2d.AddForce(Vector2.right * speed * 1f);
            }
            else
            {
                rb2d.AddForce(Vector2.right * speed * -1f);
            }

            if (rb2d.velocity.x > max_Speed)
            {
                rb2d.velocity = new Vector2(max_Speed, rb2d.velocity.y);
            }

            if (rb2d.velocity.x < -max_Speed)
            {
                rb2d.velocity = new Vector2(-max_Speed, rb2d.velocity.y);
            }
        }
    }



    public void Monster_ChangeDirection()
    {
        MoveToRight = !MoveToRight;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            player = collision.gameObject.GetComponent<Player>();
            // A playing red_flash animation marks the player as just hit, so contact during it
            // neither damages nor knocks back.
            if (!player.gameObject.GetComponent<Animation>().IsPlaying("red_flash"))
            {
                StartCoroutine(player.KnockBack(0.02f, 150, (player.transform.position - transform.position).normalized));
                StartCoroutine(this.KnockBack(0.02f, 150, (transform.position - player.transform.position).normalized));
                player.Damage(1);
            }

        }
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            player = collision.gameObject.GetComponent<Player>();
            if (!player.gameObject.GetComponent<Animation>().IsPlaying("red_flash"))
            {
                StartCoroutine(player.KnockBack(0.02f, 150, (player.transform.position - transform.position).normalized));
                StartCoroutine(this.KnockBack(0.02f, 150, (transform.position - player.transform.position).normalized));
                player.Damage(1);
            }

        }
    }



    void Die()
    {
        Destroy(this.gameObject);
    }

    public void Damage(int dmg)
    {
        // No effect at 0 health; health is clamped at 0, where the monster dies.
        if(current_health != 0)
        {
            current_health -= dmg;
            // With 100 health, a hit of 30 leaves 70; a hit of 1000 clamps health to 0 and calls
            // Die.
            if (current_health <= 0)
            {
                current_health = 0;
                Die();
            }
            this.gameObject.GetComponent<Animation>().Play("red_flash");
            // Uses the player field set in Start or by the latest contact, and pushes that player
            // away from the monster.
            StartCoroutine(player.KnockBack(0.02f, 150, (player.transform.position - transform.position).normalized));
        }
       
    }

    public IEnumerator KnockBack(float KnockDur, float KnockBackPwr, Vector3 KnockBackDir)
    {
        float timer = 0;
        // One force a physics step until the duration has passed.
        while (KnockDur > timer)
        {
            timer += Time.deltaTime;
            // Velocity is zeroed before each push, so every step applies the knockback from rest.
            rb2d.velocity = new Vector2(0f, 0f);
            // The z component is dropped when the vector converts to Vector2.
            rb2d.AddForce(new Vector3(KnockBackDir.x * KnockBackPwr, KnockBackDir.y * KnockBackPwr, transform.position.z));
            yield return new WaitForFixedUpdate();
        }
    }

    public void attack(bool attackingright)
    {
        Attacking = true;
        if (attackingright)
        {
            // With jumppower 5 the impulse is (7.5, 5), a forward and upward leap.
            rb2d.AddForce(new Vector2(1.5f, 1) * jumppower, ForceMode2D.Impulse);
        }
        else
        {
            rb2d.AddForce(new Vector2(-1.5f, 1) * jumppower, ForceMode2D.Impulse);
        }
        // recovery blocks Monster_Move until recovery_timer counts recovery_time down; 1.5 s is 15
        // ticks of 0.1 s.
        time = recovery_time;
        recovery = true;
        InvokeRepeating("recovery_timer", 0.1f, 0.1f);
    }

    private void recovery_timer()
    {
        time -= 0.1f;
        if (time <= 0)
        {
            CancelInvoke();
            // Clearing Attack_Start and Attacking lets the next cone contact start a new leap.
            Attack_Start = false;
            Attacking = false;
            recovery = false;
        }
    }
}
