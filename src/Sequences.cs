using DG.Tweening;
using UnityEngine;

public class Sequences : MonoBehaviour
{
    public Transform target;

    void Start()
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(target.DOMoveY(2, 1)); // Raises it up
        seq.Join(target.DORotate(new Vector3(0, 135, 0), 1)); // Rotates it midway
        seq.Append(target.DOScaleY(0.2f, 1)); // Squashes it
        // Importantly, by using the sequence's Duration to calculate,
        // we're sure that it will complete at the same time when tweening backwards
        seq.Insert(0, target.DOMoveX(4, seq.Duration()).SetRelative());
        // Animation will become:
        // A) Raise up at the same time as the X is moved of "4"
        // B) Rotate
        // C) Squash

        seq.SetLoops(4, LoopType.Yoyo);
    }
}
