/*
 * Fires and releases the player's rope with the Z key. Update calls checkButton, which ignores Z
 * while a bullet is in flight. Once the bullet is gone, Z destroys an attached rope if bindObject
 * is set, and otherwise fires a new bullet. The bullet's AimChecker fills rope and bindObject when
 * it hits, using ropeLength and ropeSample.
 */
using UnityEngine;


public class RopeController : MonoBehaviour
{
    private const string HORIZONTAL = "Horizontal";  // 子弹速度水平分量
    private const string VERTICAL = "Vertical";   // 子弹速度垂直分量
    /// <summary>
    /// Speed in every direction; the diagonal case below is scaled to keep this magnitude.
    /// </summary>
    private const float shootSpeed = 15.0f;    // 子弹发射速度
    /// <summary>
    /// Handed to each bullet's AimChecker as its maxDistance.
    /// </summary>
    private const float maxShootDistance = 5.0f;  //子弹最大射程

    public GameObject[] rope
    {
        get;set;
    }

    public GameObject bulletSample;
    private GameObject bullet;
    public int ropeLength;
    public GameObject ropeSample;
    public GameObject bindObject
    {
        get;set;
    }


    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // The bullet field reads as null once AimChecker destroys the bullet, which re-enables the
        // Z key.
        checkButton();
    }

    // 检查按键相应，这里是绳子的发射和取消
    void checkButton()
    {
        //没有绳子时的按键响应
        if (bullet == null)
        {
            //按下 Z 键
            if (Input.GetKeyDown(KeyCode.Z))
            {
                if(bindObject!=null)    //如果已经有绳子，则销毁绳子
                {
                    destroyRope();
                }
                else
                {
                    shoot();
                }
            }
        }
        //已有绳子时的按键响应
        else
        {
            return;
        }
    }

    // 功能： 销毁绑定点以及绳子
    void destroyRope()
    {
        // Removes the node objects; clearing bindObject afterwards makes the next Z press shoot
        // again.
        for (int i = 0; i < rope.Length; i++)
        {
            Destroy(rope[i]);
        }
        rope = null;
        bindObject = null;
    }


    // 功能： 发射子弹
    void shoot()
    {
        float xAxis = Input.GetAxis(RopeController.HORIZONTAL);  // 获取键盘值
        float yAxis = Input.GetAxis(RopeController.VERTICAL);
        // The template is moved before Instantiate so the clone starts at the player.
        bulletSample.transform.position = this.gameObject.transform.position;  // 在人物周围生成子弹
        bullet = Instantiate(bulletSample);    // 实例化、
        bullet.GetComponent<AimChecker>().player = this.gameObject;
        bullet.GetComponent<AimChecker>().maxDistance = maxShootDistance;

        // 设置子弹的速度与方向
        if (xAxis == 0 && yAxis == 0)  // 不进行键盘操纵，速度默认，沿水平方向
        {
            bullet.GetComponent<Rigidbody2D>().velocity = new Vector2(RopeController.shootSpeed, 0);
        }
        else if (xAxis == 0)  // 只进行垂直方向的操纵，速度规定
        {
            bullet.GetComponent<Rigidbody2D>().velocity = new Vector2(0, yAxis >= 0 ? shootSpeed : -shootSpeed);
        }
        else if (yAxis == 0)  // 只进行水平方向的操纵，速度规定
        {
            bullet.GetComponent<Rigidbody2D>().velocity = new Vector2(xAxis >= 0 ? shootSpeed : -shootSpeed, 0);
        }
        else   // 进行双方向的操纵，三角几何
        {
            // Each component is sqrt(90*5/4) = sqrt(112.5), about 10.61, so the speed is
            // sqrt(2*112.5) = 15, equal to shootSpeed, at 45 degrees into the quadrant given by
            // the axis signs.
            bullet.GetComponent<Rigidbody2D>().velocity = new Vector2(xAxis >= 0 ? Mathf.Pow(90 * (5f / 4), 1.0f / 2) : -Mathf.Pow(90 * (5f / 4), 1.0f / 2), yAxis >= 0 ? Mathf.Pow(90 * (5f / 4), 1.0f / 2) : -Mathf.Pow(90 * (5f / 4), 1.0f / 2));
        }
    }


}
