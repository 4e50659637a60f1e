// Stand-in for the engine's UI types and UnityEvent: plain data with the members the game uses.
// Nothing is drawn; the player's `show` command prints the texts.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class UnityEvent
	{
		private readonly List<UnityAction> m_Calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { m_Calls.Add(call); }
		public void RemoveListener(UnityAction call) { m_Calls.Remove(call); }
		public void RemoveAllListeners() { m_Calls.Clear(); }
		public void Invoke() { foreach (UnityAction call in m_Calls.ToArray()) call(); }
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		private readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
		public void RemoveAllListeners() { m_Calls.Clear(); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in m_Calls.ToArray()) call(arg0); }
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;
	}

	public class Text : Graphic
	{
		private string m_Text = string.Empty;
		public string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
		public int fontSize { get; set; } = 14;
		public Font font { get; set; }
	}

	public class Image : Graphic
	{
		private Material m_Material;
		public Sprite sprite { get; set; }
		public bool preserveAspect { get; set; }
		public float fillAmount { get; set; } = 1f;
		public Material material { get { return m_Material ?? (m_Material = new Material { name = "Default UI Material" }); } set { m_Material = value; } }
	}

	public class Selectable : Behaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		/// <summary>
		/// Setting isOn here only stores the value, unlike Unity's Toggle, which also invokes
		/// onValueChanged when the value changes.
		/// </summary>
		public bool isOn { get; set; }
		public Events.UnityEvent<bool> onValueChanged { get; set; } = new Events.UnityEvent<bool>();
	}

	public class Slider : Selectable
	{
		/// <summary>
		/// The value is stored as given, unlike Unity's Slider, which clamps it to
		/// minValue..maxValue and raises its change event.
		/// </summary>
		public float value { get; set; }
		public float minValue { get; set; }
		public float maxValue { get; set; } = 1f;
	}

	public class ScrollRect : Behaviour
	{
		private RectTransform m_Content;

		/// <summary>The scene's content object; a placeholder child when none was set.</summary>
		public RectTransform content
		{
			get
			{
				if (m_Content == null && gameObject != null)
				{
					var go = new GameObject("Content", gameObject.m_Live) { m_IsPlaceholder = true };
					go.transform.SetParent(transform, false);
					m_Content = (RectTransform)go.transform;
				}
				return m_Content;
			}
			set { m_Content = value; }
		}
		public float horizontalNormalizedPosition { get; set; }
		public float verticalNormalizedPosition { get; set; } = 1f;
	}

	public class InputField : Selectable
	{
		private string m_Text = string.Empty;
		public string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
		/// <summary>Called with the text when the player finishes typing (the player's `type` command).</summary>
		public Events.UnityEvent<string> onEndEdit { get; set; } = new Events.UnityEvent<string>();
	}
}
