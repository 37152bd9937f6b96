using UnityEngine;
using DG.Tweening;

public class dt : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Tweens local X to 0 over one second, once.
        transform.DOLocalMoveX(0, 1);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
