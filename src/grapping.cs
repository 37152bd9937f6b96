/*
 * Fires a grappling line along an aimed crosshair. When its ray hits a body with a Rigidbody2D, a
 * SpringJoint2D is attached at the hit point. In Update, Z fires a shot, cancels a shot in flight,
 * or releases an attached rope; X reels in; the arrow keys turn the aim by 5 degrees per frame.
 * FixedUpdate advances a shot in flight, casts its ray, and redraws the crosshair and the line.
 */
using UnityEngine;

public class grapping : MonoBehaviour
{
    public LineRenderer line;

    private DistanceJoint2D joint;
    private SpringJoint2D Sjoint;
    private Vector3 targetPos;

    private RaycastHit2D hit;
    public LayerMask mask;

    public float max_distance=10f;
    public float distance = 0f;


    bool grapping_start;

    public float step = 0.5f;

    Vector2 grapping_direction;
    Vector2 grapping_position;

    public float shooting_speed=5f;


    public GameObject crosshair;

    /// <summary>
    /// Recorded when firing; the ray starts here, so the shot ignores the player's later movement.
    /// </summary>
    Vector3 grapping_start_position;
    Vector3 mouse_position;
    Vector2 mouse_direction;
    Vector2 crosshair_direction;
    float crosshair_angle;

    void Start()
    {
        joint = GetComponent<DistanceJoint2D>();
        Sjoint = GetComponent<SpringJoint2D>();
        line.enabled = false;
        grapping_start = false;
        distance = 0f;
        crosshair_angle = 90f;
        // Angles run clockwise from straight up, with x as the sine and y as the cosine, so 90
        // gives (1, 0), pointing right.
        crosshair_direction =new Vector2(Mathf.Sin(crosshair_angle * Mathf.Deg2Rad), Mathf.Cos(crosshair_angle * Mathf.Deg2Rad));
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Z))
        {

            crosshair_direction = new Vector2(Mathf.Sin(crosshair_angle * Mathf.Deg2Rad), Mathf.Cos(crosshair_angle * Mathf.Deg2Rad));
            // A point one unit along the aim; only its direction from the firing position is used.
            targetPos = new Vector3(transform.position.x + crosshair_direction.x, transform.position.y + crosshair_direction.y, transform.position.z);
            if (Sjoint.enabled)
            {
                Sjoint.enabled = false;
                grapping_start = false;
                line.enabled = false;
                distance = 0;
            }
            else
            {
                if (!grapping_start)
                {
                    Sjoint.enabled = false;
                    grapping_start_position = transform.position;
                    grapping_start = true;
                    grapping_direction = crosshair_direction;
                    grapping_position = new Vector2(transform.position.x, transform.position.y) + shooting_speed * grapping_direction;
                    distance += shooting_speed;
                    line.enabled = true;
                    line.SetPosition(0, transform.position);
                    line.SetPosition(1, grapping_position);

                }
                else
                {
                    grapping_start = false;
                    line.enabled = false;
                    distance = 0;

                }
            }
        }

        if (Input.GetKey(KeyCode.X))
        {

            // Reels in by step only while the rope is longer than 0.5, so it can end up to one
            // step below that: 0.8 becomes 0.3.
            if (Sjoint.distance > 0.5f)
            {
                Sjoint.distance -= step;
            }
        }

        if (Input.GetKey(KeyCode.UpArrow))
        {
            // Up moves the aim toward 0, straight up, from either side: facing right, 90 becomes
            // 85; facing left, 270 becomes 275.
            if (transform.localScale.x < 0)
            {
                crosshair_angle += 5f;
            }
            else
            {
                crosshair_angle -= 5f;
            }
            if (crosshair_angle > 360)
            {
                crosshair_angle -= 360;
            }

        }
        if (Input.GetKey(KeyCode.DownArrow))
        {
            if (transform.localScale.x > 0)
            {
                crosshair_angle += 5f;
            }
            else
            {
                crosshair_angle -= 5f;
            }
            if (crosshair_angle > 360)
            {
                crosshair_angle -= 360;
            }
        }
    }

    void FixedUpdate()
    {

        crosshair_direction = new Vector2(Mathf.Sin(crosshair_angle * Mathf.Deg2Rad), Mathf.Cos(crosshair_angle * Mathf.Deg2Rad));
        // Keeps the crosshair 3 units from the player along the aim.
        crosshair.gameObject.transform.position = transform.position + 3 * new Vector3(crosshair_direction.x, crosshair_direction.y, transform.position.z);

        if (grapping_start)
        {
            grapping_position += shooting_speed * grapping_direction;
            // With the defaults (shooting_speed 5, max_distance 10), the first step raises
            // distance from 5 to 10 and casts once; the next step reaches 15 and drops the shot.
            distance += shooting_speed;
            if (distance > max_distance)
            {
                grapping_start = false;
                line.enabled = false;
                distance = 0;

            }
            else
            {
                // The ray lengthens from the firing point each step instead of moving forward, so
                // a hit anywhere along its whole length counts.
                hit = Physics2D.Raycast(grapping_start_position, targetPos - grapping_start_position, distance, mask);
                // Colliders without a Rigidbody2D are ignored, and the shot keeps flying.
                if (hit.collider != null && hit.collider.gameObject.GetComponent<Rigidbody2D>() != null)
                {

                    grapping_start = false;
                    distance = 0;
                    Sjoint.enabled = true;

                    // connectedAnchor is in the connected body's local space, so the world hit
                    // point becomes an offset from the object's position, divided by its scale.
                    Vector2 anchor = hit.point - new Vector2(hit.collider.transform.position.x, hit.collider.transform.position.y);

                    anchor.x /= hit.collider.transform.localScale.x;
                    anchor.y /= hit.collider.transform.localScale.y;

                    Sjoint.connectedAnchor = anchor;
                    Sjoint.connectedBody = hit.collider.gameObject.GetComponent<Rigidbody2D>();
                    // The rope starts at the current distance to the hit point, so attaching does
                    // not yank the player.
                    Sjoint.distance = Vector2.Distance(transform.position, hit.point);
                    grapping_position = hit.point;

                }

            }

        }

        line.SetPosition(0, transform.position);
        line.SetPosition(1, grapping_position);
    }

}
