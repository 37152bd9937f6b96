/*
 * Places this target midway between two players each physics step, lowered by a look-down offset
 * that grows while both crouch and shrinks otherwise.
 */
using UnityEngine;

public class Camera_target : MonoBehaviour
{
    float look_down_distance = 0.0f;
    float look_down_max_distance = 3.0f;
    float look_down_distance_per_times = 0.1f;
    public Player player1;
    public Player player2;

    private void FixedUpdate()
    {
        if (player1.crouch && player2.crouch)
        {
            if (look_down_distance < look_down_max_distance)
            {
                // At 0.1 per step, the offset reaches its 3-unit limit after about 30 steps.
                look_down_distance += look_down_distance_per_times;
            }
        }
        else
        {
            if (look_down_distance > 0)
            {
                look_down_distance -= look_down_distance_per_times;
            }
        }
        this.transform.position = new Vector3((player1.transform.position.x + player2.transform.position.x) / 2, (player1.transform.position.y + player2.transform.position.y) / 2 - look_down_distance, this.transform.position.z);
    }
}
