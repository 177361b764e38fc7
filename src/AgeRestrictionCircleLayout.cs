/*
 * Holds the circle labels of one age-circle prefab, which DateOfBirthViewController fills by
 * index.
 */
using UnityEngine;

public class AgeRestrictionCircleLayout : MonoBehaviour {

	public UILabel[] circleLabels;

}
