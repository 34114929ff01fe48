// Stand-in for Unity's rendering types: Renderer, MeshRenderer, Material, Shader, Texture, Texture2D, RenderTexture, Sprite, Camera (engine stand-in, see README). Nothing is drawn.
using System;

namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		[SerializeField] Color m_Color = Color.white;

		public Material(Shader shader) { name = shader != null ? shader.name : ""; }

		/// <summary>A copy of the source's settings.</summary>
		public Material(Material source)
		{
			m_Color = source.m_Color;
			name = source.name;
		}

		public Color color { get => m_Color; set => m_Color = value; }
	}

	public class Renderer : Component
	{
		[SerializeField] Material[] m_Materials = new Material[0];
		// The copies this renderer made for itself; a copy of the renderer makes its own again.
		[NonSerialized] Material[] ownMaterials;

		/// <summary>A box at the transform's position, sized by its world scale.</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		public Material sharedMaterial
		{
			get => m_Materials.Length > 0 ? m_Materials[0] : null;
			set
			{
				if (m_Materials.Length == 0) m_Materials = new Material[1];
				m_Materials[0] = value;
			}
		}

		/// <summary>A copy of the array; assign it back to change the slots.</summary>
		public Material[] sharedMaterials
		{
			get => (Material[])m_Materials.Clone();
			set => m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
		}

		/// <summary>The first material, as this renderer's own copy (made on first access).</summary>
		public Material material
		{
			get => m_Materials.Length > 0 ? OwnMaterial(0) : null;
			set => sharedMaterial = value;
		}

		/// <summary>All materials, each as this renderer's own copy.</summary>
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < m_Materials.Length; i++) OwnMaterial(i);
				return (Material[])m_Materials.Clone();
			}
			set => sharedMaterials = value;
		}

		Material OwnMaterial(int i)
		{
			if (ownMaterials == null || ownMaterials.Length != m_Materials.Length)
				ownMaterials = new Material[m_Materials.Length];
			Material m = m_Materials[i];
			if (m == null || (object)m == ownMaterials[i]) return m;
			Material copy = new Material(m) { name = m.name + " (Instance)" };
			m_Materials[i] = ownMaterials[i] = copy;
			return copy;
		}
	}

	public class MeshRenderer : Renderer { }

	public class Texture : Object
	{
		[SerializeField] int m_Width, m_Height;

		public int width { get => m_Width; set => m_Width = value; }
		public int height { get => m_Height; set => m_Height = value; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
			new Sprite();
	}

	/// <summary>Holds its settings; renders nothing.</summary>
	public class Camera : Behaviour
	{
		[SerializeField] RenderTexture m_TargetTexture;
		[SerializeField] bool m_Orthographic;
		[SerializeField] float m_OrthographicSize = 5;

		public RenderTexture targetTexture { get => m_TargetTexture; set => m_TargetTexture = value; }
		public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
		public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
	}
}
