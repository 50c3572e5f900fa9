// Stand-in for the Unity engine: UnityEngine.UI widgets and the EventSystem (state only, nothing drawn)
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
		public Font font;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public void SetNativeSize() { }
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class Selectable : MonoBehaviour { }

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEngine.Events.UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent(); // listeners added in code; a clone starts with none
	}

	public class Slider : Selectable
	{
		public float value;
	}

	public class Toggle : Selectable
	{
		public bool isOn;
	}

	public class CanvasScaler : MonoBehaviour { }
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		internal static readonly List<EventSystem> enabledSystems = new List<EventSystem>();
		// The last enabled EventSystem.
		public static EventSystem current { get { return enabledSystems.Count > 0 ? enabledSystems[enabledSystems.Count - 1] : null; } }

		void OnEnable() { enabledSystems.Add(this); }
		void OnDisable() { enabledSystems.Remove(this); }
	}
}
