using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Vector3 helpers: the axes named are kept, the others take the arguments or zero.
/// </summary>
public static class VectorExtensions
{
	public static Vector3 XZ(this Vector3 v)
	{
		return new Vector3(v.x, 0, v.z);
	}

	public static Vector3 XZ(this Vector3 v, float y)
	{
		return new Vector3(v.x, y, v.z);
	}

	/// <summary>
	/// x and z of this vector, y of the other.
	/// </summary>
	public static Vector3 XZ(this Vector3 v, Vector3 other)
	{
		return new Vector3(v.x, other.y, v.z);
	}

	public static Vector3 Y(this Vector3 v)
	{
		return new Vector3(0, v.y, 0);
	}

	public static Vector3 Y(this Vector3 v, float x, float z)
	{
		return new Vector3(x, v.y, z);
	}

	public static Vector3 YZ(this Vector3 v)
	{
		return new Vector3(0, v.y, v.z);
	}

	public static Vector3 YZ(this Vector3 v, float x)
	{
		return new Vector3(x, v.y, v.z);
	}

	public static Vector3 XY(this Vector3 v)
	{
		return new Vector3(v.x, v.y, 0);
	}

	public static Vector3 XY(this Vector3 v, float z)
	{
		return new Vector3(v.x, v.y, z);
	}

	/// <summary>
	/// A random point within radius of this one on x and z; y is kept.
	/// </summary>
	public static Vector3 RandomizeXZ(this Vector3 v, float radius)
	{
		float x, z;
		do
		{
			x = Random.Range(-1f, 1f);
			z = Random.Range(-1f, 1f);
		}
		while (x * x + z * z > 1f);
		return new Vector3(v.x + x * radius, v.y, v.z + z * radius);
	}
}

public static class TransformExtensions
{
	/// <summary>
	/// The direct children.
	/// </summary>
	public static Transform[] Childs(this Transform transform)
	{
		Transform[] childs = new Transform[transform.childCount];
		for (int i = 0; i < childs.Length; i++)
		{
			childs[i] = transform.GetChild(i);
		}
		return childs;
	}

	/// <summary>
	/// Takes the target's position and rotation (the local ones when local) and, when parent,
	/// becomes the target's child.
	/// </summary>
	public static void Set(this Transform transform, Transform target, bool local, bool parent = false)
	{
		if (local)
		{
			transform.localPosition = target.localPosition;
			transform.localRotation = target.localRotation;
		}
		else
		{
			transform.position = target.position;
			transform.rotation = target.rotation;
		}
		if (parent)
		{
			transform.SetParent(target, true);
		}
	}
}

public static class CollectionExtensions
{
	/// <summary>
	/// A random item, or the default when there is none.
	/// </summary>
	public static T RandomItem<T>(this IList<T> list)
	{
		if (list == null || list.Count == 0)
		{
			return default(T);
		}
		return list[Random.Range(0, list.Count)];
	}
}

namespace LANRIDOR.Extensions
{
}
