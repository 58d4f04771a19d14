// Stand-in for UnityEngine.EventSystems: UIBehaviour, EventSystem with its input modules, pointer event data and handler interfaces.

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() => enabled && gameObject.activeInHierarchy;
	}

	public abstract class BaseInputModule : UIBehaviour { }

	public class EventSystem : UIBehaviour
	{
		/// <summary>The first enabled input module found on this object by the last UpdateModules.</summary>
		public BaseInputModule currentInputModule { get; private set; }

		public void UpdateModules()
		{
			currentInputModule = null;
			foreach (var m in GetComponents<BaseInputModule>())
				if (m.IsActive()) { currentInputModule = m; break; }
		}
	}

	public class PointerEventData
	{
	}

	public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}
