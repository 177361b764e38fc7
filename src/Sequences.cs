/*
 * Over one second the target rises to y 2 while rotating, then spends one second flattening its Y
 * scale. A relative X move of 4 spans the full two seconds, and the sequence plays forward and
 * back four times.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// This script shows how to use a Sequence to control other tweens which move the target
/// </summary>
public class Sequences : MonoBehaviour
{
	public Transform target;

	void Start()
	{
		Sequence s = DOTween.Sequence();
		s.Append(target.DOMoveY(2, 1));
		s.Join(target.DORotate(new Vector3(0, 135, 0), 1));
		s.Append(target.DOScaleY(0.2f, 1));
		s.Insert(0, target.DOMoveX(4, s.Duration()).SetRelative());
		s.SetLoops(4, LoopType.Yoyo);
	}
}
