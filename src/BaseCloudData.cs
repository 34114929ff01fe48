/*
 * Serializable pair of a name and an integer value that Unity can store.
 */
using System;
using UnityEngine;

[Serializable]
public class BaseCloudData {
	public string name;
	public int value;
}
