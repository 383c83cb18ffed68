using DG.Tweening;
using UnityEngine;

public class Basics : MonoBehaviour
{
    public Transform cubeA, cubeB;

    void Start()
    {
        // Turns off recycling and turns on safe mode, logging errors only.
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

        // 1) Tween the Transform.position property of cubeA
        cubeA.DOMove(new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);

        // 2) Use DOTween's To() to tween cubeB's position
        DOTween.To(() => cubeB.position, x => cubeB.position = x, new Vector3(-2, 2, 0), 1)
            .SetRelative().SetLoops(-1, LoopType.Yoyo);
    }
}
