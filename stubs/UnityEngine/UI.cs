// Stand-in for Unity's RectTransform and UnityEngine.UI: Graphic, Text, Image, RawImage, Selectable, Button, Slider, LayoutGroup (engine stand-in, see README). Nothing is laid out or drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	/// <summary>A Transform with a size. Its anchored position is its local x and y.</summary>
	public class RectTransform : Transform
	{
		[SerializeField] Vector2 m_SizeDelta = new Vector2(100, 100);

		public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		[SerializeField] Color m_Color = Color.white;

		public Color color { get => m_Color; set => m_Color = value; }

		/// <summary>The object's RectTransform; a plain Transform is replaced by one first.</summary>
		public RectTransform rectTransform =>
			transform as RectTransform ?? gameObject.AddComponent<RectTransform>();
	}

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";

		public string text { get => m_Text; set => m_Text = value ?? ""; }
	}

	public class Image : MaskableGraphic
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1;

		public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }

		/// <summary>Kept in 0..1.</summary>
		public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;

		public Texture texture { get => m_Texture; set => m_Texture = value; }
	}

	public class Selectable : MonoBehaviour
	{
		[SerializeField] bool m_Interactable = true;

		public bool interactable { get => m_Interactable; set => m_Interactable = value; }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
	}

	/// <summary>Value kept in its default range 0..1.</summary>
	public class Slider : Selectable
	{
		[SerializeField] float m_Value;

		public float value { get => m_Value; set => m_Value = Mathf.Clamp01(value); }
	}

	public abstract class LayoutGroup : MonoBehaviour { }

	public class HorizontalOrVerticalLayoutGroup : LayoutGroup { }

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
}
