// Stand-in for UnityEngine.UI: graphics, text, image, button, slider and scroll rect that keep their state (no rendering).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Graphic : UIBehaviour
	{
		[SerializeField] private Color m_Color = Color.white;
		[SerializeField] private Material m_Material;
		public virtual Color color { get => m_Color; set => m_Color = value; }
		public virtual Material material { get => m_Material; set => m_Material = value; }
	}

	public class Image : Graphic
	{
	}

	public class Text : Graphic
	{
		[SerializeField] private string m_Text = "";
		public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
	}

	public class Selectable : UIBehaviour
	{
		[SerializeField] private bool m_Interactable = true;
		public bool interactable { get => m_Interactable; set => m_Interactable = value; }
		public virtual bool IsInteractable() => m_Interactable;
	}

	public class Button : Selectable
	{
		[System.Serializable] public class ButtonClickedEvent : UnityEvent { }
		[SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

		/// <summary>A click invokes onClick only while the button is active and interactable.</summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable()) m_OnClick.Invoke();
		}
	}

	public class Slider : Selectable
	{
		[System.Serializable] public class SliderEvent : UnityEvent<float> { }
		[SerializeField] private float m_MaxValue = 1, m_Value;
		[SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();
		public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
		public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value); } }
		/// <summary>Clamped to 0..maxValue; a change invokes onValueChanged.</summary>
		public virtual float value { get => m_Value; set => Set(value); }

		protected virtual void Set(float input, bool sendCallback = true)
		{
			var v = Mathf.Clamp(input, 0, m_MaxValue);
			if (v == m_Value) return;
			m_Value = v;
			if (sendCallback) m_OnValueChanged.Invoke(v);
		}
	}

	/// <summary>
	/// Normalized positions place the content (pivot and anchor at the view's top left) within the scrollable
	/// range: content size minus the view's size. While not dragged, velocity moves the content and decays
	/// by decelerationRate per second of unscaled time.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		[SerializeField] private RectTransform m_Content;
		public RectTransform content { get => m_Content; set => m_Content = value; }
		public bool inertia = true;
		public float decelerationRate = 0.135f;
		public Vector2 velocity { get; set; }

		Vector2 Hidden()
		{
			var view = transform as RectTransform;
			var c = m_Content.rect.size;
			return view == null ? c : c - view.rect.size;
		}

		public float verticalNormalizedPosition
		{
			get { var h = Hidden().y; return h == 0 ? 0 : 1 - m_Content.anchoredPosition.y / h; }
			set { var p = m_Content.anchoredPosition; p.y = (1 - value) * Hidden().y; m_Content.anchoredPosition = p; }
		}

		protected virtual void LateUpdate()
		{
			if (m_Content == null) return;
			if (!inertia) { velocity = Vector2.zero; return; }
			float dt = Time.unscaledDeltaTime;
			var v = velocity;
			if (v.x == 0 && v.y == 0) return;
			var p = m_Content.anchoredPosition;
			for (int i = 0; i < 2; i++)
			{
				v[i] *= (float)System.Math.Pow(decelerationRate, dt);
				if (System.Math.Abs(v[i]) < 1) v[i] = 0;
				p[i] += v[i] * dt;
			}
			velocity = v;
			m_Content.anchoredPosition = p;
		}
	}
}
