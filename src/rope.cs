/*
 * Builds and keeps a physics rope between two players: a chain of instantiated node bodies linked
 * by HingeJoint2D, with the first node hinged to player1 and the last to player2. Nodes sit in a
 * fixed array, and two counters mark how many were trimmed from each end. rope_shrink and
 * rope_extend move those bounds and re-hinge the new ends. Each frame the line renderer is redrawn
 * from the active nodes, and once both players complete the level, both ends are hooked to
 * rope_exit. rope_can_not_extend checks a proposed player move against a maximum separation.
 */
using UnityEngine;

public class rope : MonoBehaviour {


    public GameObject node;
    public Player player1;
    public Player player2;
    public GameObject rope_exit;
    private Rigidbody2D rb2d;
    private HingeJoint2D joint;
    private DistanceJoint2D Djoint;
    public LineRenderer line_renderer;
    /// <summary>
    /// Holds up to rope_max_length nodes; the live ones run from index rope_node_current_left to
    /// rope_length - 1 - rope_node_current_right.
    /// </summary>
    GameObject[] RopeNode{ get; set;}
    private int rope_node_get;
    /// <summary>
    /// Nodes trimmed from the right of the original chain. Extending lowers it, so it goes negative
    /// when the rope grows past rope_length on the right.
    /// </summary>
    private int rope_node_current_right;
    /// <summary>
    /// Nodes trimmed from the left; extending on the left is clamped to this count, so it never
    /// goes below zero.
    /// </summary>
    private int rope_node_current_left;
    public bool get_rope;
    private bool fly;
    private float fly_poi;
    /// <summary>
    /// Set in rope_generate to half the built rope's length: 20 nodes × 0.2 / 2 = 2; shrink and
    /// extend leave it unchanged.
    /// </summary>
    public float max_distance;
    /// <summary>
    /// Shrinking stops at rope_min_length active nodes and extending at rope_max_length, which is
    /// also the RopeNode array size.
    /// </summary>
    public int rope_max_length = 20;
    public int rope_min_length = 10;
    /// <summary>
    /// Node count built at start; the right-hand indexes are measured from it, and it does not
    /// change afterwards.
    /// </summary>
    public int rope_length = 20;
    /// <summary>
    /// Hinge offset between neighbouring nodes and the length unit for max_distance.
    /// </summary>
    public float rope_node_length = 0.2f;





    // Use this for initialization
    void Start () {

        rope_generate();

        
    }
	
	// Update is called once per frame
	void Update () {

        line_renderer_update();


    }

    /// <summary>
    /// Each node spawns at this object's position as its child. Node 0 hinges to player1 at its
    /// origin, and each later node hinges to its predecessor at offset rope_node_length. The last
    /// node gets a second hinge to player2, which is the one later code reaches as
    /// GetComponents&lt;HingeJoint2D&gt;()[1].
    /// </summary>
    void rope_generate()
    {
        rope_node_get = 0;
        rope_node_current_right = 0;
        rope_node_current_left = 0;
        max_distance = rope_length * rope_node_length / 2;
        // Sized to the maximum so that rope_extend can fill slots past rope_length; rope_length
        // above rope_max_length would overrun the loop.
        RopeNode = new GameObject[rope_max_length];
        line_renderer.enabled = true;
        // The vertex count starts at rope_length; line_renderer_update keeps it at the active node
        // count.
        line_renderer.SetVertexCount(rope_length);
        for (int i = 0; i < rope_length; i++)
        {
            RopeNode[i] = Instantiate(node, transform.position, Quaternion.identity);
            RopeNode[i].transform.SetParent(gameObject.transform);
            if(i>0)
            {
                joint = RopeNode[i].AddComponent<HingeJoint2D>();
                joint.connectedBody = RopeNode[i - 1].GetComponent<Rigidbody2D>();
                // With auto-configuration off, connectedAnchor is used as given, so each node
                // pivots rope_node_length along the previous node's local x axis.
                joint.autoConfigureConnectedAnchor = false;
                joint.enableCollision = true;
                joint.connectedAnchor = new Vector2(rope_node_length, 0);


            }
            else
            {
                joint = RopeNode[i].AddComponent<HingeJoint2D>();
                joint.connectedBody = player1.GetComponent<Rigidbody2D>();
                joint.autoConfigureConnectedAnchor = false;
                joint.enableCollision = true;
                joint.connectedAnchor = new Vector2(0, 0);


            }
        }
        // Only the end node holds two hinges: the first links it to its predecessor (or to player1
        // when rope_length is 1), and the second to player2.
        joint = RopeNode[rope_length-1].AddComponent<HingeJoint2D>();
        joint.connectedBody = player2.GetComponent<Rigidbody2D>();
        joint.autoConfigureConnectedAnchor = false;
        joint.enableCollision = true;
        joint.connectedAnchor = new Vector2(0, 0);

        get_rope = true;
    }

    /// <summary>
    /// Removes up to node_number nodes from one end without leaving fewer than rope_min_length
    /// active, and does nothing at or below the minimum. With 12 active, a minimum of 10 and a
    /// request for 5, the count is clamped to 2.
    /// </summary>
    void rope_shrink(bool isright,int node_number)
    {
        if((rope_length - rope_node_current_right - rope_node_current_left)>rope_min_length)
        {
            if((rope_length - rope_node_current_right - rope_node_current_left-node_number) < rope_min_length)
            {
                node_number = rope_length - rope_node_current_right - rope_node_current_left - rope_min_length;
            }
            if(isright)
            {
                // Right side: the node that becomes the new end gets a second hinge to player2,
                // and the nodes past it are destroyed. With rope_length 20, right 0 and 2 nodes,
                // node 17 hinges to player2 and nodes 19 and 18 go.
                joint = RopeNode[rope_length - 1 - (rope_node_current_right + node_number)].AddComponent<HingeJoint2D>();
                joint.connectedBody = player2.GetComponent<Rigidbody2D>();
                joint.autoConfigureConnectedAnchor = false;
                joint.enableCollision = true;
                joint.connectedAnchor = new Vector2(0, 0);
                
                for(int i=0;i<node_number;i++)
                {
                    // Destroyed slots keep stale references, and the updated counter keeps them
                    // outside the range the other methods read.
                    Destroy(RopeNode[rope_length - 1 - (rope_node_current_right + i)]);
                }
                rope_node_current_right += node_number;
            }
            else
            {
                // Left side: the new first node's existing hinge, which pointed at the node before
                // it, is repointed to player1 with a zero anchor, so no joint is added.
                joint = RopeNode[rope_node_current_left +node_number].GetComponent<HingeJoint2D>();
                joint.connectedBody = player1.GetComponent<Rigidbody2D>();
                joint.autoConfigureConnectedAnchor = false;
                joint.enableCollision = true;
                joint.connectedAnchor = new Vector2(0, 0);
                for (int i = 0; i < node_number; i++)
                {
                    Destroy(RopeNode[rope_node_current_left + i]);
                }
                rope_node_current_left += node_number;
            }
        }

    }

    /// <summary>
    /// Mirrors rope_shrink and adds nodes up to rope_max_length. With 18 active and a maximum of
    /// 20, a request for 5 is clamped to 2, and on each side to the free slots there.
    /// </summary>
    void rope_extend(bool isright,int node_number)
    {
        if ((rope_length - rope_node_current_right - rope_node_current_left) < rope_max_length)
        {
            if ((rope_length - rope_node_current_right - rope_node_current_left + node_number) > rope_max_length)
            {
                node_number = rope_max_length-(rope_length - rope_node_current_right - rope_node_current_left);
            }
            if (isright)
            {
                // Only the slots past the right end are free on this side.
                node_number = Mathf.Min(node_number, rope_max_length - rope_length + rope_node_current_right);
                // With rope_length 15, a maximum of 20 and right 0, up to 5 nodes fit, and right
                // ends at -5. New nodes fill the indexes after the current end, rope_length - 1 -
                // rope_node_current_right.
                for(int j=1;j<=node_number;j++)
                {
                    RopeNode[rope_length - 1 - rope_node_current_right + j] = Instantiate(node, player2.transform.position, Quaternion.identity);
                    if (j == 1)
                    {
                        // Removes the old end's player2 hinge (its second one), so only the newest
                        // end is tied to player2.
                        Destroy(RopeNode[rope_length - 1 - rope_node_current_right + j - 1].GetComponents<HingeJoint2D>()[1]);
                    }
                    joint = RopeNode[rope_length - 1 - rope_node_current_right + j].AddComponent<HingeJoint2D>();
                    joint.autoConfigureConnectedAnchor = false;
                    joint.enableCollision = true;
                    joint.connectedBody = RopeNode[rope_length - 1 - rope_node_current_right + j - 1].GetComponent<Rigidbody2D>();
                    joint.connectedAnchor = new Vector2(rope_node_length, 0);
                    if(j==node_number)
                    {
                        // The new end gets its second hinge, to player2, so index [1] on the end
                        // node is still the player hinge.
                        joint = RopeNode[rope_length - 1 - rope_node_current_right + node_number].AddComponent<HingeJoint2D>();
                        joint.connectedBody = player2.GetComponent<Rigidbody2D>();
                        joint.connectedAnchor = new Vector2(0, 0);
                        if(player2.isright)
                        {
                            // A push of 30 toward player2's facing side and 10 upward goes to the
                            // node just before the old end.
                            RopeNode[rope_length - 1 - rope_node_current_right - 1].GetComponent<Rigidbody2D>().AddForce(new Vector2(30.0f, 10f));
                        }
                        else
                        {
                            RopeNode[rope_length - 1 - rope_node_current_right - 1].GetComponent<Rigidbody2D>().AddForce(new Vector2(-30.0f, 10f));
                        }

                    }
                }
                // Lowering the right counter widens the active range by node_number.
                rope_node_current_right -= node_number;
            }
            else
            {
                // Each new node gets an empty hinge, and the node ahead of it has its hinge
                // repointed at the new node. Only the slots trimmed from the left are free.
                node_number = Mathf.Min(node_number, rope_node_current_left);
                for (int j = 1; j <= node_number; j++)
                {
                    // New nodes spawn at player1's position and fill the indexes from left - 1
                    // down to left - node_number.
                    RopeNode[rope_node_current_left - j] = Instantiate(node, player1.transform.position, Quaternion.identity);
                    joint = RopeNode[rope_node_current_left - j].AddComponent<HingeJoint2D>();
                    joint.autoConfigureConnectedAnchor = false;
                    joint.enableCollision = true;
                    joint = RopeNode[rope_node_current_left - j + 1].GetComponent<HingeJoint2D>();
                    joint.connectedBody = RopeNode[rope_node_current_left - j].GetComponent<Rigidbody2D>();
           
                    joint.connectedAnchor = new Vector2(rope_node_length, 0);
                    if (j == node_number)
                    {
                        // The outermost new node's hinge, created empty in the loop, is tied to
                        // player1.
                        joint = RopeNode[rope_node_current_left - node_number].GetComponent<HingeJoint2D>();
                        joint.connectedBody = player1.GetComponent<Rigidbody2D>();
                        joint.connectedAnchor = new Vector2(0, 0);
                        if (player1.isright)
                        {
                            // Index left + 1 is still inside the old active range, because left
                            // has not yet been lowered.
                            RopeNode[rope_node_current_left + 1].GetComponent<Rigidbody2D>().AddForce(new Vector2(30.0f, 10f));
                        }
                        else
                        {
                            RopeNode[rope_node_current_left + 1].GetComponent<Rigidbody2D>().AddForce(new Vector2(-30.0f, 10f));
                        }

                    }
                }
                rope_node_current_left -= node_number;
            }
        }

        

    }

    /// <summary>
    /// While both players are complete, every physics step ties both rope ends to rope_exit: the
    /// first hinge of the first node and the second hinge of the end node.
    /// </summary>
    private void FixedUpdate()
    {
        if(player1.levelcompelete&&player2.levelcompelete)
        {
            rope_exit.SetActive(true);
            joint = RopeNode[rope_node_current_left].GetComponent<HingeJoint2D>();
            joint.connectedBody = rope_exit.GetComponent<Rigidbody2D>();

            joint = RopeNode[rope_length - 1 - rope_node_current_right].GetComponents<HingeJoint2D>()[1];
            joint.connectedBody = rope_exit.GetComponent<Rigidbody2D>();
        }
    }
    /// <summary>
    /// Returns true when moving one player by change would put the players more than max_distance
    /// apart; which_player 0 moves player1, and any other value moves player2. With a maximum of 2,
    /// players 1.9 apart and a change adding 0.2 along their line, 2.1 &gt; 2 gives true.
    /// </summary>
    public bool rope_can_not_extend(int which_player,Vector2 change)
    {
        if(which_player==0)
        {
            // Only x and y count; z is dropped before the distance is taken.
            if (Vector2.Distance(new Vector2(player1.transform.position.x, player1.transform.position.y)+change, new Vector2(player2.transform.position.x, player2.transform.position.y)) > max_distance)
            {
                return true;
            }
            else
            {
                return false;
            }

        }
        else
        {
            if(Vector2.Distance(new Vector2(player1.transform.position.x, player1.transform.position.y), new Vector2(player2.transform.position.x, player2.transform.position.y)+change)>max_distance)
            {
                return true;
            }
            else
            {
                return false;
            }

        }
       
    }

    /// <summary>
    /// Rebuilds the line each frame from the active nodes only, left to right, so its vertex count
    /// follows shrink and extend.
    /// </summary>
    void line_renderer_update()
    {
        Vector3[] list = new Vector3[rope_length - rope_node_current_right - rope_node_current_left];
        line_renderer.SetVertexCount(list.Length);
        for(int i=0;i<list.Length;i++)
        {
            list[i] = RopeNode[rope_node_current_left + i].transform.position;
        }
        line_renderer.SetPositions(list);
    }
}
