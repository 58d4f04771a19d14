// Stand-in for UnityEngine.EventSystems: UIBehaviour, EventSystem with its input modules, pointer event data and handler interfaces.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() => enabled && gameObject.activeInHierarchy;
	}

	public abstract class BaseInputModule : UIBehaviour { }

	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> systems = new List<EventSystem>();
		public static EventSystem current { get { systems.RemoveAll(s => s == null); return systems.Count > 0 ? systems[0] : null; } }

		/// <summary>The first enabled input module found on this object by the last UpdateModules.</summary>
		public BaseInputModule currentInputModule { get; private set; }

		public void UpdateModules()
		{
			currentInputModule = null;
			foreach (var m in GetComponents<BaseInputModule>())
				if (m.IsActive()) { currentInputModule = m; break; }
		}

		protected virtual void OnEnable() { systems.Remove(this); systems.Add(this); }
		protected virtual void OnDisable() => systems.Remove(this);
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public Vector2 position, delta;
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}
