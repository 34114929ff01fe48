// Stand-in for Unity's UnityEngine.EventSystems: pointer handler interfaces and their event data (engine stand-in, see README). Nothing raycasts: the host calls the handlers itself.
namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { }
	public interface IPointerUpHandler : IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { }
	public interface IDragHandler : IEventSystemHandler { }

	public class EventSystem : MonoBehaviour { }

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	/// <summary>Screen position of the pointer and its move since the last event.</summary>
	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public Vector2 delta { get; set; }
	}
}
