/*
 * Drives a fired rope bullet. It removes itself once it strays past maxDistance from where it
 * spawned. On its first qualifying trigger contact it destroys itself and builds a chain of rope
 * nodes from the player to the hit. A hit on a Rigidbody2D body outside layer 9 ties the rope to
 * that body, and a hit on layer 9 ties it to a new pinned anchor at the bullet's position. Both
 * paths fill the player's RopeController.rope array and set its bindObject, which RopeController
 * later checks to decide whether Z releases the rope.
 */
using UnityEngine;

public class AimChecker : MonoBehaviour
{

    /// <summary>
    /// The shooter, assigned by RopeController right after instantiation; triggers from it are
    /// ignored.
    /// </summary>
    public GameObject player
    {
        get;set;
    }
    /// <summary>
    /// Range limit in world units, also assigned by the shooter before the first Update runs.
    /// </summary>
    public float maxDistance
    {
        get;set;
    }
    /// <summary>
    /// Spawn point captured in Start and used as the origin for the range check.
    /// </summary>
    private Vector3 createPosition;


    // Start is called before the first frame update
    void Start()
    {
        createPosition = this.gameObject.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // Straight-line distance, so with maxDistance 5 the bullet is removed in the first frame
        // it is more than 5 units from its spawn point in any direction.
        if((createPosition - this.gameObject.transform.position).magnitude >maxDistance)
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Latches on the first tie, so later trigger events that arrive before the deferred Destroy
    /// takes effect cannot build a second rope.
    /// </summary>
    private bool isTrigger;
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject != player && isTrigger == false)
        {
            // 判断是否是物体
            // An object is a body off the ground layer, which the rope can be tied to; anything
            // else that is not ground lets the bullet fly on.
            if (other.gameObject.layer != 9 && other.GetComponent<Rigidbody2D>() != null)
            {
                isTrigger = true;
                // Destroy takes effect at the end of the frame, so tieObject below still runs
                // normally.
                Destroy(this.gameObject);
                tieObject(other.gameObject);
            }
            else if (other.gameObject.layer == 9)
            {
                isTrigger = true;
                // The hit point is copied first because tieGround anchors the rope there.
                Vector3 position = this.gameObject.transform.position;
                Destroy(this.gameObject);
                tieGround(position);
            }
        }
    }


    private void tieObject(GameObject triggerObject)
    {
        RopeController ropeController = player.GetComponent<RopeController>();
        // Nodes sit evenly spaced strictly between the two ends; for example, player at (0,0),
        // target at (6,0) and ropeLength 5 give a gap of (1,0) and nodes at x = 1 to 5.
        Vector3 gap = (triggerObject.transform.position - player.transform.position) / (ropeController.ropeLength + 1);
        ropeController.rope = new GameObject[ropeController.ropeLength];
        for (int i = 0; i < ropeController.ropeLength; i++)
        {
            // The template is moved before each Instantiate so that the clone spawns at this
            // point.
            ropeController.ropeSample.transform.position = player.transform.position + gap * (i + 1);
            ropeController.rope[i] = Instantiate(ropeController.ropeSample);
        }
        // Neighbouring nodes get joints that only cap their separation at 0.1, so the chain can go
        // slack but not stretch; the end links below need ropeLength of at least 1.
        for (int i = 0; i < ropeController.ropeLength - 1; i++)
        {
            DistanceJoint2D jointSelf = ropeController.rope[i].AddComponent<DistanceJoint2D>();
            jointSelf.connectedBody = ropeController.rope[i + 1].GetComponent<Rigidbody2D>();
            jointSelf.autoConfigureDistance = false;
            jointSelf.distance = 0.1f;
            jointSelf.maxDistanceOnly = true;
        }
        // First node hangs from the player and last node from the hit body, each capped at 0.05.
        DistanceJoint2D jointPlayer = ropeController.rope[0].AddComponent<DistanceJoint2D>();
        jointPlayer.connectedBody = player.GetComponent<Rigidbody2D>();
        jointPlayer.autoConfigureDistance = false;
        jointPlayer.distance = 0.05f;
        jointPlayer.maxDistanceOnly = true;
        DistanceJoint2D jointObject = ropeController.rope[ropeController.ropeLength - 1].AddComponent<DistanceJoint2D>();
        jointObject.connectedBody = triggerObject.GetComponent<Rigidbody2D>();
        jointObject.autoConfigureDistance = false;
        jointObject.distance = 0.05f;
        jointObject.maxDistanceOnly = true;
        ropeController.bindObject = triggerObject;
    }


    private void tieGround(Vector3 position)
    {
        // A FixedJoint2D with no connected body holds to a fixed point in the world, so this
        // anchor stays where the bullet hit while the rope pulls on it.
        GameObject bindObject = new GameObject();
        bindObject.transform.position = position;
        bindObject.AddComponent<Rigidbody2D>();
        bindObject.AddComponent<FixedJoint2D>();
        RopeController ropeController = player.GetComponent<RopeController>();
        // Same spacing rule as tieObject, measured to the new anchor instead of a hit body.
        Vector3 gap = (bindObject.transform.position - player.transform.position) / (ropeController.ropeLength + 1);
        ropeController.rope = new GameObject[ropeController.ropeLength];
        for (int i = 0; i < ropeController.ropeLength; i++)
        {
            ropeController.ropeSample.transform.position = player.transform.position + gap * (i + 1);
            ropeController.rope[i] = Instantiate(ropeController.ropeSample);
        }
        for (int i = 0; i < ropeController.ropeLength - 1; i++)
        {
            DistanceJoint2D jointSelf = ropeController.rope[i].AddComponent<DistanceJoint2D>();
            jointSelf.connectedBody = ropeController.rope[i + 1].GetComponent<Rigidbody2D>();
            jointSelf.autoConfigureDistance = false;
            jointSelf.distance = 0.1f;
            jointSelf.maxDistanceOnly = true;
        }
        DistanceJoint2D jointPlayer = ropeController.rope[0].AddComponent<DistanceJoint2D>();
        jointPlayer.connectedBody = player.GetComponent<Rigidbody2D>();
        jointPlayer.autoConfigureDistance = false;
        jointPlayer.distance = 0.05f;
        jointPlayer.maxDistanceOnly = true;
        DistanceJoint2D jointObject = ropeController.rope[ropeController.ropeLength - 1].AddComponent<DistanceJoint2D>();
        jointObject.connectedBody = bindObject.GetComponent<Rigidbody2D>();
        jointObject.autoConfigureDistance = false;
        jointObject.distance = 0.05f;
        jointObject.maxDistanceOnly = true;
        // Setting bindObject last marks the rope as attached, so the next Z press in
        // RopeController destroys it.
        ropeController.bindObject = bindObject;
    }
}
