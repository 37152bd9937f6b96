/*
 * Controls one of two local players. Update reads the input axes chosen by Which_Player to turn
 * the sprite, jump, crouch and tint the input sign, then enforces the health limit and death.
 * FixedUpdate first probes for ground with three raycasts, then applies horizontal force, the
 * speed limit and ground friction. The two loops share grounded and the Rigidbody2D constraints:
 * Update rewrites the constraints every frame, and FixedUpdate reapplies rope constraints each
 * physics step. Damage starts a red_flash animation, and FixedUpdate adds no input force while it
 * plays, so a KnockBack push is not countered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour {

    Rigidbody2D rb2d;
    public float max_Speed = 5f;    // 最大移動速度
    public float speed = 30.0f;     // 移動速度
    public bool grounded;
    public float jumppower = 500.0f;
    public bool canDoubleJump;

    public float climb_speed = 10.0f;

    //プレイヤーのアニメーション
    Animator anim;

    public LayerMask mask;           //ヒットする対象のレイヤーを選択する

    DistanceJoint2D joint;           //スプリング

    public GameObject rope;          //縄

    public GameObject player_input_sign;

    public int current_health;       //現在の体力
    public int max_health = 3;       //最大の体力
    public bool dead;

    public bool initialRight = true;
    /// <summary>
    /// Set to +1 or -1 from initialRight; localScale.x times this is positive while facing right,
    /// e.g. initialRight true and scale.x 1 gives 1, which counts as facing right.
    /// </summary>
    public int turned_parameter;
    public bool isright = true;

    public bool crouch;              //かがんでいるか

    /// <summary>
    /// 0 reads the _P1 axes and buttons, any other value the _P2 ones.
    /// </summary>
    public int Which_Player;
    public bool fly;                        //ヒレで浮遊しているか
    public bool grab;                       //ロープを掴んでいるか
    public bool pendulum;                   //振り子状態か
    public bool pendulum_isright;           //振り子が右方向か左方向か   
    /// <summary>
    /// Starts at 1 and rises or falls by one as Player-tagged colliders enter or leave contact, in
    /// any direction, so 2 means one other player is touching.
    /// </summary>
    public int player_weight = 1;           //2Pの上に乗ってるか
    //地面の有無
    protected ContactFilter2D contactFilter;
    /// <summary>
    /// Reused by every ground raycast, so Check_Grounded allocates no arrays; at most 16 hits are
    /// stored per ray.
    /// </summary>
    protected RaycastHit2D[] hitbuffer = new RaycastHit2D[16];
    protected List<RaycastHit2D> hitBufferList = new List<RaycastHit2D>(16);
    protected const float minMoveDistance = 0.001f;
    protected const float shellRadius = 0.01f;
    /// <summary>
    /// Check_Grounded uses twice this value as the ray length beyond half the capsule width.
    /// </summary>
    public float groundedRaycastDistance = 0.1f;
    /// <summary>
    /// The three ray origins, refilled on every Check_Grounded call.
    /// </summary>
    Vector2[] m_RaycastPositions = new Vector2[3];

    CapsuleCollider2D Capsule;

    public bool input_support = true;

    public bool fallen_hole;

    public bool levelcompelete;

    public GameObject sound_effects;

    // Use this for initialization
    void Start()
    {
        rb2d = gameObject.GetComponent<Rigidbody2D>();
        anim = gameObject.GetComponent<Animator>();
        joint = GetComponent<DistanceJoint2D>();

        Capsule = GetComponent<CapsuleCollider2D>();

        // Taken from GameData at start; the options panel can change it again while playing.
        input_support = GameData.input_support;

        if (initialRight)
            turned_parameter = 1;
        else
            turned_parameter = -1;

        // Turns collisions among layer 11 objects back on; this is a global physics setting, not
        // one per player.
        Physics2D.IgnoreLayerCollision(11, 11, false);

        current_health = max_health;
        contactFilter.useTriggers = false;
        // Ground rays hit only layers that this object's layer collides with in the Physics2D
        // matrix, and triggers are excluded.
        contactFilter.SetLayerMask(Physics2D.GetLayerCollisionMask(gameObject.layer));
        contactFilter.useLayerMask = true;

    }

    // Update is called once per frame
    void Update()
    {
        anim.SetBool("Grounded", grounded);
        anim.SetFloat("Speed", Mathf.Abs(rb2d.velocity.x));        //どちらに移動しても、移動速度は加算されるように絶対値で指定
        anim.SetBool("Grab", grab);
        anim.SetBool("Crouch", crouch);

        if(levelcompelete || dead)                                  //死んだり、レベルがクリアされたら、行動できない
        {
            // Only X and rotation are frozen, so a dead or finished player still falls; since this
            // runs every frame it also overrides crouch and rope constraints.
            rb2d.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
        }
        else
        {
            if (input_support)                                              //サポート機能をオン
            {
                if (!player_input_sign.activeSelf)
                    player_input_sign.SetActive(true);
            }
            else if (player_input_sign.activeSelf)                          //オフ、サインを非表示
                player_input_sign.SetActive(false);


            if (Which_Player == 0)
            {
                if (input_support)
                {
                    // The sign's child SpriteRenderers are used by index: 0 lights for positive
                    // vertical input, 2 for negative, 1 for negative horizontal and 3 for
                    // positive. A held axis with a raw value of exactly 0 lights both arrows of
                    // that axis, because the tests use <= and >=. Player 1 uses a reddish tint,
                    // player 2 a bluish one, and released axes return to translucent white.
                    if (Input.GetButton("Vertical_P1"))
                    {
                        if (Input.GetAxisRaw("Vertical_P1") <= 0)
                            player_input_sign.GetComponentsInChildren<SpriteRenderer>()[2].color = new Color(1f, 0.5f, 0.5f, 0.5f);
                        else
                            player_input_sign.GetComponentsInChildren<SpriteRenderer>()[2].color = new Color(1f, 1f, 1f, 0.5f);

                        if (Input.GetAxisRaw("Vertical_P1") >= 0)
                            player_input_sign.GetComponentsInChildren<SpriteRenderer>()[0].color = new Color(1f, 0.5f, 0.5f, 0.5f);
                        else
                            player_input_sign.GetComponentsInChildren<SpriteRenderer>()[0].color = new Color(1f, 1f, 1f, 0.5f);
                    }
                    else
                    {
                        player_input_sign.GetComponentsInChildren<SpriteRenderer>()[0].color = new Color(1f, 1f, 1f, 0.5f);
                        player_input_sign.GetComponentsInChildren<SpriteRenderer>()[2].color = new Color(1f, 1f, 1f, 0.5f);
                    }

                    if (Input.GetButton("Horizontal_P1"))
                    {
                        if (Input.GetAxisRaw("Horizontal_P1") <= 0)
                            player_input_sign.GetComponentsInChildren<SpriteRenderer>()[1].color = new Color(1f, 0.5f, 0.5f, 0.5f);
                        else
                            player_input_sign.GetComponentsInChildren<SpriteRenderer>()[1].color = new Color(1f, 1f, 1f, 0.5f);

                        if (Input.GetAxisRaw("Horizontal_P1") >= 0)
                            player_input_sign.GetComponentsInChildren<SpriteRenderer>()[3].color = new Color(1f, 0.5f, 0.5f, 0.5f);
                        else
                            player_input_sign.GetComponentsInChildren<SpriteRenderer>()[3].color = new Color(1f, 1f, 1f, 0.5f);
                    }
                    else
                    {
                        player_input_sign.GetComponentsInChildren<SpriteRenderer>()[1].color = new Color(1f, 1f, 1f, 0.5f);
                        player_input_sign.GetComponentsInChildren<SpriteRenderer>()[3].color = new Color(1f, 1f, 1f, 0.5f);
                    }
                }

                // Flips only when the facing disagrees with the input, and the 0.1 dead zone
                // ignores small stick drift. Example with turned_parameter 1 and scale.x 1: left
                // input gives 1*1 > 0, so scale.x becomes -1; on the next left frame -1 < 0, so
                // nothing changes.
                if (Input.GetAxis("Horizontal_P1") < -0.1f)                  //左方向へ移動
                {
                    if (transform.localScale.x * turned_parameter > 0)
                    {
                        // The sign's x scale is negated in the same step, and isright records the
                        // new facing.
                        transform.localScale = new Vector3(-1 * transform.localScale.x, transform.localScale.y, 1);
                        player_input_sign.transform.localScale = new Vector3(-1*player_input_sign.transform.localScale.x, player_input_sign.transform.localScale.y, player_input_sign.transform.localScale.z);
                        isright = false;
                    }
                }

                if (Input.GetAxis("Horizontal_P1") > 0.1f)                   //右方向へ移動
                {
                    if (transform.localScale.x * turned_parameter < 0)
                    {
                        transform.localScale = new Vector3(-1 * transform.localScale.x, transform.localScale.y, 1);
                        player_input_sign.transform.localScale = new Vector3(-1 * player_input_sign.transform.localScale.x, player_input_sign.transform.localScale.y, player_input_sign.transform.localScale.z);
                        isright = true;
                    }
                }

                // grounded comes from the last physics step's Check_Grounded. Each ground jump
                // plays effect 0 and sets canDoubleJump again.
                if (Input.GetButtonDown("Jump_P1") && grounded == true)      //通常のジャンプ
                    {
                        rb2d.AddForce(Vector2.up * jumppower);

                        sound_effects.GetComponentsInChildren<AudioSource>()[0].Play();

                        canDoubleJump = true;
                    }
                //移動
                if (Input.GetAxisRaw("Vertical_P1") < 0)
                { //下に入力?
                    // Crouching only starts on the ground. Holding down in the air changes
                    // nothing, so a crouch begun earlier lasts until down is released.
                    if (grounded == true)
                    {
                        crouch = true;
                        // FreezeAll is set only once horizontal speed is below 0.5 (player 2 uses
                        // 0.1). A crouch started while sliding keeps moving until friction slows
                        // it, and then pins the player in place.
                        if (Mathf.Abs(rb2d.velocity.x) < 0.5)
                            rb2d.constraints = RigidbodyConstraints2D.FreezeAll;

                        // Box collider 1 is the crouching shape and 0 the standing one; which is
                        // which depends on the order GetComponents returns them.
                        gameObject.GetComponents<BoxCollider2D>()[1].enabled = true;
                        gameObject.GetComponents<BoxCollider2D>()[0].enabled = false;
                    }
                }
                else                                         //下に入力されてない
                {
                    crouch = false;
                    // Setting only FreezeRotation also clears FreezeAll and FreezePositionY. This
                    // runs every frame without down input, so FixedUpdate must reapply rope
                    // constraints each step.
                    rb2d.constraints = RigidbodyConstraints2D.FreezeRotation;               //通常状態か、落下状態に上記の処理でかがんでいた場合の状態を戻す

                    gameObject.GetComponents<BoxCollider2D>()[0].enabled = true;
                    gameObject.GetComponents<BoxCollider2D>()[1].enabled = false;
                }
            }
            else
            {
                if (input_support)
                {
                        if (Input.GetButton("Vertical_P2"))
                        {
                            if (Input.GetAxisRaw("Vertical_P2") <= 0)
                                player_input_sign.GetComponentsInChildren<SpriteRenderer>()[2].color = new Color(0.5f, 0.5f, 1f, 0.5f);
                            else
                                player_input_sign.GetComponentsInChildren<SpriteRenderer>()[2].color = new Color(1f, 1f, 1f, 0.5f);

                            if (Input.GetAxisRaw("Vertical_P2") >= 0)
                                player_input_sign.GetComponentsInChildren<SpriteRenderer>()[0].color = new Color(0.5f, 0.5f, 1f, 0.5f);
                            else
                                player_input_sign.GetComponentsInChildren<SpriteRenderer>()[0].color = new Color(1f, 1f, 1f, 0.5f);
                        }
                        else
                        {
                            player_input_sign.GetComponentsInChildren<SpriteRenderer>()[0].color = new Color(1f, 1f, 1f, 0.5f);
                            player_input_sign.GetComponentsInChildren<SpriteRenderer>()[2].color = new Color(1f, 1f, 1f, 0.5f);
                        }

                        if (Input.GetButton("Horizontal_P2"))
                        {
                            if (Input.GetAxisRaw("Horizontal_P2") <= 0)
                                player_input_sign.GetComponentsInChildren<SpriteRenderer>()[1].color = new Color(0.5f, 0.5f, 1f, 0.5f);
                            else
                                player_input_sign.GetComponentsInChildren<SpriteRenderer>()[1].color = new Color(1f, 1f, 1f, 0.5f);

                            if (Input.GetAxisRaw("Horizontal_P2") >= 0)
                                player_input_sign.GetComponentsInChildren<SpriteRenderer>()[3].color = new Color(0.5f, 0.5f, 1f, 0.5f);
                            else
                                player_input_sign.GetComponentsInChildren<SpriteRenderer>()[3].color = new Color(1f, 1f, 1f, 0.5f);
                        }
                        else
                        {
                            player_input_sign.GetComponentsInChildren<SpriteRenderer>()[1].color = new Color(1f, 1f, 1f, 0.5f);
                            player_input_sign.GetComponentsInChildren<SpriteRenderer>()[3].color = new Color(1f, 1f, 1f, 0.5f);
                        }
                    }


                    //特定のボタンが押されたら横に移動
                    if (Input.GetAxis("Horizontal_P2") < -0.1f)                 //左移動
                    {
                        if (transform.localScale.x * turned_parameter > 0)
                        {
                            transform.localScale = new Vector3(-1 * transform.localScale.x, transform.localScale.y, 1);
                            player_input_sign.transform.localScale = new Vector3(-1 * player_input_sign.transform.localScale.x, player_input_sign.transform.localScale.y, player_input_sign.transform.localScale.z);
                            isright = false;
                        }
                    }

                    if (Input.GetAxis("Horizontal_P2") > 0.1f)                 //右移動
                    {
                        if (transform.localScale.x * turned_parameter < 0)
                        {
                            transform.localScale = new Vector3(-1 * transform.localScale.x, transform.localScale.y, 1);
                            player_input_sign.transform.localScale = new Vector3(-1 * player_input_sign.transform.localScale.x, player_input_sign.transform.localScale.y, player_input_sign.transform.localScale.z);
                            isright = true;
                        }
                    }

                    if (Input.GetButtonDown("Jump_P2") && grounded == true)    //通常のジャンプ
                    {
                        sound_effects.GetComponentsInChildren<AudioSource>()[0].Play();

                        rb2d.AddForce(Vector2.up * jumppower);

                        canDoubleJump = true;
                    }
                    //移動
                    if (Input.GetAxisRaw("Vertical_P2") < 0)//下に入力input.GetaxisRawはGetAxisのStickBackと
                    {
                        if (grounded == true)               //同様の処理ですが、キーとかボタンを放
                        {                                   //した瞬間に値が増減し、という処理がよ
                            crouch = true;                  //り明確です。つまり0ｰ1入力で使わない。
                            // Same crouch rule as player 1, but FreezeAll needs horizontal speed
                            // below 0.1.
                            if (Mathf.Abs(rb2d.velocity.x) < 0.1)
                                rb2d.constraints = RigidbodyConstraints2D.FreezeAll;

                            gameObject.GetComponents<BoxCollider2D>()[1].enabled = true;
                            gameObject.GetComponents<BoxCollider2D>()[0].enabled = false;
                        }
                    }
                    else
                    {
                        crouch = false;
                        rb2d.constraints = RigidbodyConstraints2D.FreezeRotation;

                        gameObject.GetComponents<BoxCollider2D>()[0].enabled = true;
                        gameObject.GetComponents<BoxCollider2D>()[1].enabled = false;
                    }
            }
                // These checks run only in the live branch, so they stop once dead or
                // levelcompelete is set.
                if (current_health > max_health)                        //体力が最大体力を超えた場合、最大体力に下げる
                    current_health = max_health;

                // Damage never leaves health below 0, so a lethal hit lands exactly here: health 1
                // and Damage(3) gives -2, clamped to 0, then Die on the next frame.
                if (current_health == 0)                                //体力が0になったら死ぬ
                {
                    Die();
                }
            }
    }

    private void FixedUpdate()
    {
        // Runs before movement so that this step's friction, and the next Update's jump and crouch
        // tests, use the current ground probe.
        Check_Grounded();

        //座標変更
        float h = 0;
        float v = 0;

        if (Which_Player == 0)
        {
            //横方向の入力検知
            h = Input.GetAxis("Horizontal_P1");
            v = Input.GetAxis("Vertical_P1");
        }
        else
        {
            //横方向の入力検知
            h = Input.GetAxis("Horizontal_P2");
            v = Input.GetAxis("Vertical_P2");   
        }

        //移動制御
        if (levelcompelete == false)
        {
            // While red_flash (started by Damage) plays, input adds no force, so knockback is not
            // fought. The speed clamp and friction below still apply.
            if (gameObject.GetComponent<Animation>().IsPlaying("red_flash") == false)          //赤点滅中じゃない時          赤点滅中にふっとばされない
            {

                if (grab == true)
                {       //ロープに掴まって、横移動をするとき
                    // On the rope, Y is locked so input only moves the player sideways; with no
                    // input everything freezes and the player hangs still.
                    rb2d.constraints = RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;

                    if (h == 0)
                        rb2d.constraints = RigidbodyConstraints2D.FreezeAll;
                    else
                    {
                        rb2d.AddForce(Vector2.right * speed * h);
                    }
                }
                else if (pendulum == true)
                {
                    // On the pendulum, force is added only when input matches the current swing
                    // direction, which pumps the swing; input against the motion is ignored.
                    // Example: velocity.x 2 and h 1 pushes 30 to the right, while h -1 adds
                    // nothing.
                    if (rb2d.velocity.x > 0 && h > 0)
                    {
                        rb2d.AddForce(Vector2.right * speed * h);
                    }
                    else if (rb2d.velocity.x < 0 && h < 0)
                    {
                        rb2d.AddForce(Vector2.right * speed * h);
                    }
                }
                else
                {
                    // Example: speed 30 and h 0.5 give a force of 15 to the right; the clamp below
                    // bounds the resulting speed.
                    if (h != 0)
                        rb2d.AddForce(Vector2.right * speed * h);
                }
            }

            // Example with max_Speed 5: velocity.x 6.2 becomes 5 and -7 becomes -5, and y is kept.
            // When fly is set, horizontal speed has no limit.
            if (fly == false)           //飛んでない場合に速度を最大速度に近づける。  
            {
                if (rb2d.velocity.x > max_Speed)    //AddForceで加速する力が加わった為、最大速度の箇所で、maxspeedに戻す                    
                {
                    rb2d.velocity = new Vector2(max_Speed, rb2d.velocity.y);    // 最大スピード遅番out preventer
                }

                if (rb2d.velocity.x < -max_Speed)                           // min speed          -はmin以上
                {
                    rb2d.velocity = new Vector2(-max_Speed, rb2d.velocity.y);  // 最小スピードを抜けないように
                }
            }
                

            if (grounded == true)   // ground check
            {
                // Friction on the ground: each physics step keeps 90% of x speed, 5 → 4.5 → 4.05.
                // It also applies while input is held, so top speed is where force and this loss
                // balance, unless the clamp is hit first.
                rb2d.velocity = new Vector2(rb2d.velocity.x * 0.9f, rb2d.velocity.y);
            }
        }

    }

    void OnCollisionEnter2D(Collision2D collision)           //player weight 乗ってる時
    {
        if(collision.gameObject.CompareTag("Player"))
        player_weight += 1;
    }
    
    void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
            player_weight -= 1;
    }

    public void Die()           //死ぬ。
    {
        dead = true;
    }

    /// <summary>
    /// Skipped once dead or already at 0 health, so the flash and sound (effect 2) do not replay.
    /// An overshoot is clamped to 0 so Update's death check, which needs exactly 0, fires.
    /// </summary>
    public void Damage(int dmg)                       //ダメージを受けた場合の受ける時の処理
    {
        if (dead == false && current_health != 0)
        {
            current_health -= dmg;

            if (current_health < 0)
                current_health = 0;

            gameObject.GetComponent<Animation>().Play("red_flash");     //赤点滅

            sound_effects.GetComponentsInChildren<AudioSource>()[2].Play();
        }
    }

    //ノックバック準備
    public IEnumerator KnockBack(float KnockDur, float KnockBackPwr, Vector3 KnockBackDir)                   //ボスと激突した時に、今のプレイヤーの速度×0にして、その後ノックバック。
    {
        // Must run via StartCoroutine. For KnockDur seconds of accumulated Time.deltaTime, each
        // physics step zeroes velocity before adding the push, so the speed comes from that step's
        // force alone and does not build up. The Vector3 is converted to Vector2, which drops its
        // z.
        float timer = 0;
        while (KnockDur > timer)
        {
            timer += Time.deltaTime;
            rb2d.velocity = new Vector2(0, 0);
            rb2d.AddForce(new Vector3(KnockBackDir.x * KnockBackPwr, KnockBackDir.y * KnockBackPwr, transform.position.z));
            yield return new WaitForFixedUpdate();
        }
    }


    public void Check_Grounded()//２人プレイしたので、コインの時と同様に地面の判定もここのスクリプトの方がいいかなと思い、ここに記入しました
    {
        Vector2 checkDirection;
        //レイの方向
        Vector2 m_PlayerCenterPosition;
        // raycast distance from the player center
        float raycastDistance;
        int numGroundHitCount = 0;
        //algorithm
        m_PlayerCenterPosition = rb2d.position + Capsule.offset * transform.localScale.y;
            // Ray length is half the scaled capsule width plus twice groundedRaycastDistance.
            raycastDistance = Capsule.size.x * transform.localScale.y * 0.5f + groundedRaycastDistance * 2;


        checkDirection = Vector2.down;
            // The origin sits half the height minus half the width below the centre, at the middle
            // of the capsule's lower rounded end. Example: size (1,2), scale.y 1, offset 0 and
            // groundedRaycastDistance 0.1 give an origin 0.5 below the centre and rays at x -0.25,
            // 0 and 0.25 with length 0.7, reaching 0.2 below the capsule's lowest point.
            Vector2 raycastPos = m_PlayerCenterPosition + Vector2.down * ((Capsule.size.y * transform.localScale.y) * 0.5f - Capsule.size.x * transform.localScale.y * 0.5f);
            m_RaycastPositions[0] = raycastPos + Vector2.left * Capsule.size.x * transform.localScale.y * 0.25f;
            m_RaycastPositions[1] = raycastPos;
            m_RaycastPositions[2] = raycastPos + Vector2.right * Capsule.size.x * transform.localScale.y * 0.25f;

            for (int i = 0; i < m_RaycastPositions.Length; i++)
            {
                // Hits are stored in hitbuffer sorted by distance, and numHits is how many were
                // stored.
                int numHits = Physics2D.Raycast(m_RaycastPositions[i], checkDirection, contactFilter, hitbuffer, raycastDistance);
                // A ray counts only with two or more hits and is judged by its second-nearest hit;
                // hitbuffer[0] is never examined. A second hit tagged Spring does not count as
                // ground.
                if (numHits > 1 && hitbuffer[1].collider.gameObject.tag != "Spring")
                {
                    numGroundHitCount++;
                }
            }

            // One ray out of three is enough to be grounded.
            if (numGroundHitCount > 0)
            {
                grounded = true;
            }
            else
            {
                grounded = false;
            }


    }
}
