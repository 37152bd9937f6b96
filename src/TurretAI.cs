using UnityEngine;

/// <summary>
/// Fires a bullet toward a player in its cone, then reloads before the next shot.
/// </summary>
public class TurretAI : MonoBehaviour
{
    public GameObject bullet;
    public float bullet_speed = 5f;
    public float reload_time = 1f;
    float time;
    bool reloading;

    public void attack(bool attackingright)
    {
        // The cone calls this every physics step; only the first call per reload fires.
        if (reloading)
        {
            return;
        }
        reloading = true;
        GameObject shot = Instantiate(bullet, transform.position, Quaternion.identity);
        if (attackingright)
        {
            shot.GetComponent<Rigidbody2D>().velocity = new Vector2(bullet_speed, 0f);
        }
        else
        {
            shot.GetComponent<Rigidbody2D>().velocity = new Vector2(-bullet_speed, 0f);
        }
        time = reload_time;
        // Reload at 0.1 s ticks; a reload_time of 1 takes about 10 ticks.
        InvokeRepeating("recovery_timer", 0.1f, 0.1f);
    }

    private void recovery_timer()
    {
        time -= 0.1f;
        if (time <= 0)
        {
            CancelInvoke();
            reloading = false;
        }
    }
}
