/*
 * Moves two cubes by the same relative offset of (-2, 2, 0) over one second, forward and back
 * forever: cubeA with a shortcut tween, cubeB with a getter/setter tween.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// This script shows the difference between a shortcut tween and a generic DOTween.To tween
/// </summary>
public class Basics : MonoBehaviour
{
	public Transform cubeA, cubeB;

	void Start()
	{
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

		cubeA.DOMove(new Vector3(-2, 2, 0), 1)
			.SetRelative().SetLoops(-1, LoopType.Yoyo);

		DOTween.To(()=> cubeB.position, x=> cubeB.position = x, new Vector3(-2, 2, 0), 1)
			.SetRelative().SetLoops(-1, LoopType.Yoyo);
	}
}
