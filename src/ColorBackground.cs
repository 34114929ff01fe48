using System;
using UnityEngine;

/// <summary>
/// Colours an inspector field's background by its kind. It does nothing at run time.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
public class ColorBackground : PropertyAttribute
{
	public enum ColorType
	{
		DebugOnly,
		GUI,
		ModelDependent
	}

	public ColorType type;

	public ColorBackground(ColorType type)
	{
		this.type = type;
	}
}
