/*
 * A trigger area that, on each physics step a Player stays inside it, asks the parent TurretAI to
 * attack, passing isright to choose the side.
 */
using UnityEngine;

public class Turret_AttackCone : MonoBehaviour {
    public TurretAI turretAI;
    public bool isright = true;
	// Use this for initialization
	void Awake () {
        turretAI = gameObject.GetComponentInParent<TurretAI>();
	}
    //检测到碰撞体
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            if(isright)
            {
                turretAI.attack(true);
            }
            else
            {
                turretAI.attack(false);
                
            }
        }
    }
}
