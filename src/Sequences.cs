/*
 * Builds a DOTween sequence that rises and turns, then squashes, while sliding right across its
 * whole length, and plays it four times yoyo.
 */
using UnityEngine;
using DG.Tweening;

public class Sequences : MonoBehaviour
{
    public Transform target;
    void Start()
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(target.DOMoveY(2, 1));
        seq.Join(target.DORotate(new Vector3(0, 135, 0), 1));
        seq.Append(target.DOScaleY(0.2f, 1));
        // Uses the duration built so far, 2 seconds, so the slide spans both steps.
        seq.Insert(0, target.DOMoveX(4f, seq.Duration()).SetRelative());
        seq.SetLoops(4, LoopType.Yoyo);

    }
}
