/*
 * Value struct holding an Animator, a name, and a bool, int and float value together.
 */
using UnityEngine;

struct AnimToSet
{
	public Animator animator;
	public string name;
	public bool boolValue;
	public int intValue;
	public float floatValue;
}
